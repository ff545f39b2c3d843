/*
 * Combines two or more selected checklists that share one hostname into a new checklist and then
 * offers to unload or delete the originals. The click handler checks the selection, gets the
 * combine service and an output folder, and snapshots that folder. It then runs the combine, finds
 * the new files by comparing the folder against the snapshot, loads them and confirms they appear
 * in the grid. Only after that check does it ask for the post-operation choices and act on the
 * originals. The choice prompt is an overlay added to the page's root Grid, or two plain alerts
 * when the page content is not a Grid.
 */
using Microsoft.Extensions.DependencyInjection;
using Telerik.Maui.Controls;
using STIGreviewerMAUI.Services;
using VelriLio.Core.Services;
using VelriLio.Maui.DragDrop;

namespace STIGreviewerMAUI.Views;

public partial class ChecklistsPage : ContentPage
{
    /// <summary>
    /// Returns (unloadOld, deleteFromDisk), and a delete choice always implies unload in both
    /// paths. For example, with only the delete box checked, Apply yields (true, true). Skip always
    /// yields (false, false), whatever the boxes show.
    /// </summary>
    private async Task<(bool unloadOld, bool deleteFromDisk)> ShowPostOperationChoicesAsync(int oldFileCount)
    {
        // Stored preferences set the initial checkbox states and default to true when nothing has
        // been stored yet.
        bool savedUnload = Microsoft.Maui.Storage.Preferences.Get(PrefKeyUnloadOld, true);
        bool savedDelete = Microsoft.Maui.Storage.Preferences.Get(PrefKeyDeleteOld, true);

        // A count of 1 gives "file"; 0 or 2 and up give "files".
        string fileWord = oldFileCount == 1 ? "file" : "files";

        // The overlay can only be layered over the page when the root content is a Grid, so other
        // layouts fall back to sequential Yes/No alerts.
        if (Content is not Grid currentGrid)
        {
            bool unload = await DisplayAlertAsync("Original Files", $"Unload {oldFileCount} original {fileWord} from the application?", "Yes", "No");
            bool delete = await DisplayAlertAsync("Original Files", $"Delete {oldFileCount} original {fileWord} from disk?", "Yes", "No");
            // A file deleted from disk must not keep its row, so deleting forces unload.
            if (delete) unload = true;
            // Only this fallback path writes the answers back to preferences.
            Microsoft.Maui.Storage.Preferences.Set(PrefKeyUnloadOld, unload);
            Microsoft.Maui.Storage.Preferences.Set(PrefKeyDeleteOld, delete);
            return (unload, delete);
        }

        // Bridges the Apply and Skip click handlers to the awaited result, so the method does not
        // return until one of the buttons completes it.
        var tcs = new TaskCompletionSource<(bool, bool)>();

        var unloadBox = new RadCheckBox { IsChecked = savedUnload };
        var deleteBox = new RadCheckBox { IsChecked = savedDelete };

        var unloadLabel = new Label { Text = $"Unload {oldFileCount} original {fileWord} from the application", FontSize = 14, VerticalOptions = LayoutOptions.Center };
        unloadLabel.SetDynamicResource(Label.TextColorProperty, "RadOnSurfaceColor");
        var deleteLabel = new Label { Text = $"Delete {oldFileCount} original {fileWord} from disk", FontSize = 14, VerticalOptions = LayoutOptions.Center };
        deleteLabel.SetDynamicResource(Label.TextColorProperty, "RadOnSurfaceColor");

        var desc = new Label
        {
            Text = "What would you like to do with the original files?",
            FontSize = 13
        };
        desc.SetDynamicResource(Label.TextColorProperty, "RadOnSurfaceLowColor");

        var note = new Label
        {
            Text = "Note: deleting files from disk will also unload them.",
            FontSize = 12,
            FontAttributes = Microsoft.Maui.Controls.FontAttributes.Italic
        };
        note.SetDynamicResource(Label.TextColorProperty, "RadOnSurfaceLowColor");

        var bodyStack = new VerticalStackLayout
        {
            Spacing = 16,
            Padding = new Thickness(20),
            Children =
            {
                desc,
                new HorizontalStackLayout
                {
                    Spacing = 10,
                    Children =
                    {
                        unloadBox,
                        unloadLabel
                    }
                },
                new HorizontalStackLayout
                {
                    Spacing = 10,
                    Children =
                    {
                        deleteBox,
                        deleteLabel
                    }
                },
                note
            }
        };

        var divider = new BoxView { HeightRequest = 1 };
        divider.SetDynamicResource(BoxView.ColorProperty, "RadBorderColor");

        var applyBtn = new Button
        {
            Text = "Apply",
            FontAttributes = Microsoft.Maui.Controls.FontAttributes.Bold,
            CornerRadius = 6,
            Padding = new Thickness(20, 10)
        };
        applyBtn.SetDynamicResource(VisualElement.BackgroundColorProperty, "RadPrimaryColor");
        applyBtn.SetDynamicResource(Button.TextColorProperty, "RadOnPrimaryColor");

        var skipBtn = new Button
        {
            Text = "Skip",
            CornerRadius = 6,
            Padding = new Thickness(20, 10)
        };
        skipBtn.SetDynamicResource(VisualElement.BackgroundColorProperty, "RadSurfaceColor");
        skipBtn.SetDynamicResource(Button.TextColorProperty, "RadOnSurfaceColor");

        var btnRow = new Grid { Padding = new Thickness(20, 15) };
        btnRow.SetDynamicResource(VisualElement.BackgroundColorProperty, "RadSurfaceColor");
        btnRow.Children.Add(new HorizontalStackLayout
        {
            Spacing = 12,
            HorizontalOptions = LayoutOptions.End,
            Children = { skipBtn, applyBtn }
        });

        var newSubtitleBar = new Border
        {
            BackgroundColor = Color.FromArgb("#E3F2FD"),
            Padding = new Thickness(20, 15),
            StrokeThickness = 0,
            Content = new HorizontalStackLayout
            {
                Spacing = 12,
                Children =
                {
                    new Label { Text = "📋", FontSize = 28, TextColor = Color.FromArgb("#2196F3"), VerticalOptions = LayoutOptions.Center },
                    new Label { Text = "Operation Complete", FontSize = 20, FontAttributes = Microsoft.Maui.Controls.FontAttributes.Bold, TextColor = Color.FromArgb("#2196F3"), VerticalOptions = LayoutOptions.Center }
                }
            }
        };

        // The dim layer is darker in dark themes (alpha 0.45) than in light ones (alpha 0.08), and
        // the blur style follows the same theme check.
        var isDark = ThemeService.IsDark(ThemeService.CurrentTheme);
        var overlayBackground = new BoxView
        {
            BackgroundColor = isDark ? Colors.Black.WithAlpha(0.45f) : Colors.Black.WithAlpha(0.08f),
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };

        var popup = new Sharpnado.MaterialFrame.MaterialFrame
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            MaximumWidthRequest = 460,
            Padding = 0,
            MaterialBlurStyle = isDark ? Sharpnado.MaterialFrame.MaterialFrame.BlurStyle.Dark : Sharpnado.MaterialFrame.MaterialFrame.BlurStyle.Light,
            Content = new VerticalStackLayout
            {
                Spacing = 0,
                Children = { newSubtitleBar, bodyStack, divider, btnRow }
            }
        };

        popup.SetDynamicResource(VisualElement.BackgroundColorProperty, "RadAppSurfaceColor");
        popup.Shadow = new Microsoft.Maui.Controls.Shadow
        {
            Brush = Colors.Black,
            Opacity = 0.25f,
            Radius = 20,
            Offset = new Point(0, 5)
        };

        // With no rows or columns, the dim background and the popup share one cell, so the
        // background covers the whole page and the centered popup sits above it.
        var overlay = new Grid
        {
            BackgroundColor = Colors.Transparent,
            Children = { overlayBackground, popup }
        };
        // The overlay becomes a child of the page's own Grid, and each button handler removes it
        // again before completing the result.
        currentGrid.Children.Add(overlay);

        // The popup starts scaled down and invisible, so the entrance animation grows and fades it
        // in.
        popup.Scale = 0.8;
        popup.Opacity = 0;
        await Task.WhenAll(
            popup.ScaleToAsync(1.0, 250, Easing.CubicOut),
            popup.FadeToAsync(1.0, 200));

        applyBtn.Clicked += async (_, _) =>
        {
            // The exit animation runs first, and the overlay is removed before the result is set,
            // so the caller resumes with the overlay already gone.
            await popup.ScaleToAsync(0.8, 200, Easing.CubicIn);
            await Task.WhenAll(popup.ScaleToAsync(1.0, 350, Easing.CubicOut), popup.FadeToAsync(0));
            currentGrid.Children.Remove(overlay);
            // Checking either box counts as unload, so delete-only still unloads. TrySetResult
            // lets only the first completion win if both buttons fire.
            tcs.TrySetResult((unloadBox.IsChecked == true || deleteBox.IsChecked == true, deleteBox.IsChecked == true));
        };

        skipBtn.Clicked += async (_, _) =>
        {
            await popup.ScaleToAsync(0.8, 200, Easing.CubicIn);
            await Task.WhenAll(popup.ScaleToAsync(1.0, 350, Easing.CubicOut), popup.FadeToAsync(0));
            currentGrid.Children.Remove(overlay);
            // Skip ignores the checkboxes and leaves the originals loaded and on disk.
            tcs.TrySetResult((false, false));
        };

        return await tcs.Task;
    }
    /// <summary>
    /// The handler is async void, so the outer try shows any escaping exception as an alert instead
    /// of letting it leave the event. The finally block always clears the busy flag.
    /// </summary>
    private async void OnCombineSelectedClicked(object sender, EventArgs e)
    {
        try
        {
            if (_viewModel?.GridFiles == null) return;

            var selectedItems = _viewModel.GridFiles.Where(f => f.IsSelected).ToList();
            // Combining needs at least two rows, so a single selection is rejected here.
            if (selectedItems.Count < 2)
            {
                await DisplayAlertAsync("Invalid Selection", "Please select two or more files to combine.", "OK");
                return;
            }

            // Enforce same hostname rule
            var distinctHostnames = selectedItems
                .Select(f => f.Hostname)
                .Distinct()
                .ToList();
            // Distinct uses default ordinal, case-sensitive string equality, so "HOST1" and
            // "host1" count as two hostnames and are rejected. A single shared blank or null
            // hostname is rejected too.
            if (distinctHostnames.Count != 1 || string.IsNullOrWhiteSpace(distinctHostnames[0]))
            {
                await DisplayAlertAsync("Invalid Selection", "All selected files must have the same hostname to combine.", "OK");
                return;
            }

            // Services come from the page's handler first and from the application's handler when
            // the page has none.
            var services = Handler?.MauiContext?.Services ?? Microsoft.Maui.Controls.Application.Current?.Handler?.MauiContext?.Services;
            var combineService = services?.GetService<ICombineChecklistsService>();

            if (combineService == null)
            {
                await DisplayAlertAsync("Error", "Combine service not available.", "OK");
                return;
            }

            // The first selected file's directory is offered as the default destination.
            string? outputFolder = await OutputFolderResolver.ResolveAsync(Path.GetDirectoryName(selectedItems[0].FilenamePath), "Select a folder for the combined checklist");
            // An empty result means the folder pick was cancelled, so the handler stops without a
            // message.
            if (string.IsNullOrWhiteSpace(outputFolder))
            {
                return;
            }

            // The access scope is disposed when the handler returns, so it covers the combine and
            // the checks of the output folder that follow.
            using var folderAccess = SecurityScopedFileAccess.BeginFolderAccess(outputFolder);
            if (!Directory.Exists(outputFolder))
            {
                await DisplayAlertAsync("Error", "The selected destination folder could not be accessed.", "OK");
                return;
            }

            // New output is identified later as the difference against this snapshot, so files
            // already in the folder are never mistaken for the combined result.
            var existingOutputFilesBeforeCombine = SnapshotDirectory(outputFolder);

            // Collected before combining, so the list holds only originals that existed then.
            // Paths are deduplicated case-insensitively, so a file selected twice is counted,
            // unloaded and deleted once. Web/database rows are left out of the combine, so they are
            // no originals of it.
            var combineOldPaths = selectedItems
                .Where(f => !f.IsWebOrDatabase)
                .Select(f => f.FilenamePath)
                .Where(p => !string.IsNullOrWhiteSpace(p) && File.Exists(p))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();

            // Combine files
            _viewModel.IsBusy = true;
            string combineResult;
            try
            {
                // On failure the alert is shown and the handler returns before any original is
                // touched. The inner finally clears busy so the later prompts are not shown as
                // busy.
                combineResult = await combineService.CombineFilesAsync(selectedItems, outputFolder);
            }
            catch (Exception ex)
            {
                await DisplayAlertAsync("Error", $"Failed to combine files: {ex.Message}", "OK");
                return;
            }
            finally
            {
                _viewModel.IsBusy = false;
            }

            // If no new checklist appeared, the handler stops with the originals unchanged rather
            // than risk unloading or deleting them.
            var newCombineFiles = FindNewChecklistFiles(outputFolder, existingOutputFilesBeforeCombine);
            if (newCombineFiles.Count == 0)
            {
                await DisplayAlertAsync("Warning",
                    $"Combine completed but no new checklist files were detected in:\n{outputFolder}\n\nOriginal files have not been modified.",
                    "OK");
                return;
            }

            await _viewModel.LoadFilesAsync(newCombineFiles, false);

            // Grid paths are compared case-insensitively, matching the deduplication of the
            // original paths.
            var loadedAfterCombinePaths = new HashSet<string>(
                _viewModel.GridFiles.Select(f => f.FilenamePath),
                StringComparer.OrdinalIgnoreCase);

            // Each new file must show up in the grid before the originals may be unloaded or
            // deleted.
            if (newCombineFiles.Any(p => !loadedAfterCombinePaths.Contains(p)))
            {
                await DisplayAlertAsync("Warning",
                    "The combined file could not be verified as loaded. Original files have not been modified.",
                    "OK");
                return;
            }

            // The count shown is the deduplicated list of existing originals on disk, which can be
            // smaller than the number of selected rows.
            var (unloadOld, deleteOld) = await ShowPostOperationChoicesAsync(combineOldPaths.Count);
            var notDeleted = new List<string>();
            if (deleteOld)
            {
                foreach (var p in combineOldPaths)
                {
                    try
                    {
                        // A file that has vanished since the snapshot is skipped rather than
                        // causing an error.
                        if (File.Exists(p))
                            File.Delete(p);
                    }
                    // A failed delete (a locked file) keeps the file's row and is named in the summary.
                    catch { notDeleted.Add(p); }
                }
            }

            if (unloadOld)
            {
                // Only deleted or undeletable-skipped paths are affected: with three originals and
                // one locked, two rows are removed and the locked file stays listed.
                await RemoveSpecificFilesFromGridAsync(combineOldPaths.Except(notDeleted).ToList());
            }

            // The highlighting and aggregates are recomputed after the grid gains the combined
            // file and may lose the originals.
            RebuildAndRefreshHighlighting();
            UpdateGridAggregates();

            // The reported count excludes web and database rows, because those were never
            // collected as originals.
            await DisplayAlertAsync("Combine Complete", $"Successfully combined {combineOldPaths.Count} files.\n\n{combineResult}" +
                (notDeleted.Count > 0 ? "\n\nOriginals that could not be deleted: " + string.Join(", ", notDeleted.Select(Path.GetFileName)) : string.Empty), "OK");
        }
        catch (Exception ex)
        {
            await DisplayAlertAsync("Error", $"Failed to combine files: {ex.Message}", "OK");
        }
        finally
        {
            // The null check is needed because the early return at the top can be reached when the
            // view model is null.
            if (_viewModel != null)
            {
                _viewModel.IsBusy = false;
            }
        }
    }
}
