/*
 * Runs the checklist page's file actions: it splits selected checklists into new files, closes
 * tabs, unloads duplicate or older-version rows, loads folders and copies selected files to
 * another folder. Each handler reads the view model's GridFiles and does its work through the view
 * model or through services from the MAUI container. Afterwards it refreshes grid state such as
 * the header checkbox, footer aggregates and grouping. Splitting follows a strict order: snapshot
 * the output folder, split, find the new checklist files, load them and confirm they are in the
 * grid, and only then offer to unload or delete the originals. Failures are caught in each handler
 * and shown as alerts.
 */
using CommunityToolkit.Maui.Storage;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Graphics;
using VelriLio.Core.Models;
using VelriLio.Core.Services;
using VelriLio.Maui.DragDrop;
using STIGreviewerMAUI.Services;
using STIGreviewerMAUI.ViewModels;
using STIGreviewerMAUI.Helpers;
using STIG = VelriLio.Core.Xccdf;
using System.IO.Compression;
using Telerik.Maui.Controls;
using Telerik.Maui.Controls.Data;

namespace STIGreviewerMAUI.Views;

public partial class ChecklistsPage : ContentPage
{
    /// <summary>
    /// Splits each selected checklist through ISplitChecklistsService and adds the new files to the
    /// grid. The originals are offered for unloading or deletion only after every new file is
    /// confirmed as loaded, so an early return at any check leaves them untouched.
    /// </summary>
    private async void OnSplitSelectedClicked(object? sender, EventArgs e)
    {
        try
        {
            if (_viewModel?.GridFiles == null)
                return;

            // Get all selected files
            var selectedItems = _viewModel.GridFiles
                .Where(f => f.IsSelected)
                .GroupBy(f => f.FilenamePath, StringComparer.OrdinalIgnoreCase) // Remove duplicates based on path
                .Select(g => g.First())
                .ToList();

            // The count is taken after rows with the same path, compared without case, are merged,
            // so two selected rows for one file split that file once.
            if (selectedItems.Count == 0)
            {
                await DisplayAlertAsync("No Selection", "Please select one or more files to split.", "OK");
                return;
            }

            // Uses the page handler's services and falls back to the application's service
            // provider when the page has no handler or context.
            var services = this.Handler?.MauiContext?.Services
                ?? Microsoft.Maui.Controls.Application.Current?.Handler?.MauiContext?.Services;
            var splitService = services?.GetService<ISplitChecklistsService>();
            if (splitService == null)
            {
                await DisplayAlertAsync("Error", "Split service not available.", "OK");
                return;
            }

            // The first selected file's directory is passed as the starting folder with the prompt
            // text. A null or blank result cancels the split before anything is written.
            var outputFolder = await OutputFolderResolver.ResolveAsync(
                Path.GetDirectoryName(selectedItems[0].FilenamePath),
                "Select a folder for the split checklists");
            if (string.IsNullOrWhiteSpace(outputFolder))
                return;

            // The access scope stays open until the method returns, which covers the splitting,
            // the directory scans and any deletes below.
            using var folderAccess = SecurityScopedFileAccess.BeginFolderAccess(outputFolder);

            // Snapshot directory BEFORE split so we can detect new files afterward
            var snapshotBefore = SnapshotDirectory(outputFolder);

            // results and errors become the lines of the final summary, and succeededItems limits
            // which originals may later be deleted.
            var results = new List<string>();
            var errors = new List<string>();
            var succeededItems = new List<GridFileItem>();

            // The inner finally clears IsBusy as soon as the loop ends, even if it throws, so the
            // alerts below are not shown while the page is busy. The outer finally clears it again
            // on every other exit.
            _viewModel.IsBusy = true;
            try
            {
                foreach (var file in selectedItems)
                {
                    // Each file has its own try, so one failed split is recorded in errors and the
                    // loop goes on with the next file.
                    try
                    {
                        var resultPath = await splitService.SplitFileAsync(file, outputFolder);
                        results.Add($"✓ {file.FileName}: {resultPath}");
                        succeededItems.Add(file);
                    }
                    catch (Exception ex)
                    {
                        errors.Add($"✗ {file.FileName}: {ex.Message}");
                    }
                }
            }
            finally
            {
                _viewModel.IsBusy = false;
            }

            // If every split failed, the alert lists all the errors and nothing is loaded or
            // offered for deletion.
            if (succeededItems.Count == 0)
            {
                await DisplayAlertAsync("Split Failed", $"No files were successfully split.\n\n{string.Join("\n\n", errors)}", "OK");
                return;
            }

            // DETERMINISTIC RESULT SELECTION:
            // Find new .ckl/.cklb files that appeared after splitting
            var newChecklistFiles = FindNewChecklistFiles(outputFolder, snapshotBefore);
            // Paths that differ only in case count once, so LoadFilesAsync gets each new file one
            // time.
            var allNewFiles = newChecklistFiles.Distinct(StringComparer.OrdinalIgnoreCase).ToList();

            // When the split reported success but the snapshot comparison finds nothing new, the
            // method stops before unloading or deleting.
            if (allNewFiles.Count == 0)
            {
                await DisplayAlertAsync("Warning", "Split completed but no new checklist files were detected. Original files have not been modified.", "OK");
                return;
            }

            // Load results
            await _viewModel.LoadFilesAsync(allNewFiles, replaceExisting: false);

            // POST-OPERATION INTEGRITY CHECK: Verify all new files are now loaded
            var loadedPaths = new HashSet<string>(
                _viewModel.GridFiles.Select(f => f.FilenamePath),
                StringComparer.OrdinalIgnoreCase);

            // Every new path must appear in GridFiles, compared without case. If one is missing,
            // the method returns here, before the originals can be removed.
            var allLoaded = allNewFiles.All(p => loadedPaths.Contains(p));
            if (!allLoaded)
            {
                await DisplayAlertAsync("Warning", "Some split files could not be verified as loaded. Original files have not been modified.", "OK");
                return;
            }

            // Build list of original paths that can be unloaded/deleted
            var oldPaths = succeededItems
                .Select(f => f.FilenamePath)
                .Where(p => !string.IsNullOrWhiteSpace(p) && File.Exists(p))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();

            // oldPaths holds only originals whose split succeeded and whose files still exist, so
            // a file that failed to split is never offered for deletion. Its count goes to the
            // dialog.
            var (unloadFromGrid, deleteOriginals) = await ShowPostOperationChoicesAsync(oldPaths.Count);

            var notDeleted = new List<string>();
            // Deletion is tried only when the user chose it. Paths that fail go into notDeleted so
            // their rows stay in the grid.
            if (deleteOriginals)
            {
                foreach (var path in oldPaths)
                {
                    // A failed delete (a locked file) keeps the file's row and is named in the summary.
                    try { if (File.Exists(path)) File.Delete(path); }
                    catch (Exception ex) { notDeleted.Add(path); errors.Add($"✗ {Path.GetFileName(path)}: the original could not be deleted: {ex.Message}"); }
                }
            }

            // Except(notDeleted) keeps rows for originals that could not be deleted. When deletion
            // was not chosen, notDeleted is empty and every original is unloaded.
            if (unloadFromGrid)
                await RemoveSpecificFilesFromGridAsync(oldPaths.Except(notDeleted).ToList());

            // Highlighting and footer aggregates are rebuilt because rows were added and may have
            // been removed.
            RebuildAndRefreshHighlighting();
            UpdateGridAggregates();

            var allMessages = results.Concat(errors).ToList();
            // errors counts both split failures and delete failures. For example, three files
            // where one split fails and one delete fails gives the title "Split Complete (2
            // error(s))".
            var resultTitle = errors.Count > 0 ? $"Split Complete ({errors.Count} error(s))" : "Split Complete";
            await DisplayAlertAsync(resultTitle, string.Join("\n\n", allMessages), "OK");
        }
        catch (Exception ex)
        {
            await DisplayAlertAsync("Error", $"Failed to split files: {ex.Message}", "OK");
        }
        finally
        {
            if (_viewModel != null)
                _viewModel.IsBusy = false;
        }
    }
    
    /// <summary>
    /// The getter creates a new Command on each read. The command takes a tab's header text and
    /// ignores anything that is not a non-blank string.
    /// </summary>
    public System.Windows.Input.ICommand CloseTabCommand => new Microsoft.Maui.Controls.Command<object>(tabObj =>
    {
        // The header is also the lookup key below. Matching is case-insensitive, and the first tab
        // with that header is the one closed.
        if (tabObj is not string headerText ||
            string.IsNullOrWhiteSpace(headerText))
            return;

        // Never allow closing the Checklists tab
        if (string.Equals(headerText, "Checklists", StringComparison.OrdinalIgnoreCase))
            return;

        // Find tab by header text
        var tabToRemove = mainTabView.Items
            .OfType<ClosableTabViewItem>()
            .FirstOrDefault(t => string.Equals(t.HeaderText, headerText, StringComparison.OrdinalIgnoreCase));

        if (tabToRemove == null)
            return;

        // If closing selected tab, switch to another tab
        if (mainTabView.SelectedItem == tabToRemove)
        {
            // The fallback is the first tab other than the one being closed. If no other tab
            // exists it is null and the selection is cleared.
            var fallback = mainTabView.Items.OfType<TabViewItem>().FirstOrDefault(t => !ReferenceEquals(t, tabToRemove));

            mainTabView.SelectedItem = fallback;
        }

        // Remove from items
        mainTabView.Items.Remove(tabToRemove);

        // Remove from file path map
        var filePathToRemove = _filePathTabMap.FirstOrDefault(kvp => kvp.Value == tabToRemove).Key;
        // The reverse lookup searches the map by tab. When no entry holds this tab, FirstOrDefault
        // yields a default pair, and its null key skips the removal.
        if (filePathToRemove != null)
            _filePathTabMap.Remove(filePathToRemove);

        // Remove from UI
        mainTabView.Items.Remove(tabToRemove);

        // Fallback: if no tabs remain, select the first available tab
        if (mainTabView.Items.Count > 0)
        {
            // If no tab is selected after the removal, the first remaining tab is selected.
            mainTabView.SelectedItem ??= mainTabView.Items[0];
        }
    });
    
    /// <summary>
    /// Counts extra copies per group before asking the user. Rows are grouped by trimmed,
    /// upper-cased hostname and STIG ID plus version and release, and each group of n rows adds n −
    /// 1. Three rows for one host, STIG, version and release count as 2.
    /// </summary>
    private async void OnRemoveDuplicatesClicked(object? sender, EventArgs e)
    {
        var duplicateCount = _viewModel.GridFiles
            .GroupBy(f => (
                Hostname: (f.Hostname ?? string.Empty).Trim().ToUpperInvariant(),
                StigId: (f.STIGID ?? string.Empty).Trim().ToUpperInvariant(),
                Version: f.Version,
                Release: f.Release))
            .Where(g => g.Count() > 1)
            .Sum(g => g.Count() - 1);

        if (duplicateCount == 0)
        {
            await DisplayAlertAsync("No Duplicates", "There are no older duplicate checklists to unload.", "OK");
            return;
        }

        // The two-button alert returns true for "Yes". The removal itself is left to
        // RemoveOlderDuplicatesAsync on the view model.
        var confirmUnload = await DisplayAlertAsync(
            "Confirm",
            $"This will unload {duplicateCount} older duplicate {(duplicateCount == 1 ? "checklist" : "checklists")}, keeping the most recently modified copy of each. Continue?",
            "Yes",
            "No");

        if (confirmUnload)
        {
            // Save the current group descriptors before unloading
            var currentGroupDescriptors = dataGrid.GroupDescriptors.ToList();
            
            // The grid's group descriptors were copied to a list before this call, so they survive
            // if the unload clears the grid's grouping.
            await _viewModel.RemoveOlderDuplicatesAsync();

            UpdateHeaderCheckboxState();

            // Small delay to ensure DataGrid has fully updated its ItemsSource
            await Task.Delay(100);

            // Recalculate aggregates to update footer
            UpdateGridAggregates();
            
            // Restore grouping if it was cleared during the operation
            if (currentGroupDescriptors.Any() && !dataGrid.GroupDescriptors.Any())
            {
                // Descriptors are added back only when grouping is now empty, so grouping that
                // survived the unload is not added twice.
                foreach (var descriptor in currentGroupDescriptors)
                {
                    dataGrid.GroupDescriptors.Add(descriptor);
                }
            }
        }
    }
    
    /// <summary>
    /// Same flow as duplicate removal, but the rows come from the view model's OlderSTIGVersions
    /// and are removed by RemoveOlderSTIGVersionsAsync.
    /// </summary>
    private async void OnRemoveOlderSTIGVersionsClicked(object? sender, EventArgs e)
    {
        // The rows the unload removes.
        var olderVersionCount = _viewModel.OlderSTIGVersions().Count;

        // With nothing to unload, the user is told and no confirmation is asked.
        if (olderVersionCount == 0)
        {
            await DisplayAlertAsync("No Older Versions", "There are no older STIG versions to unload.", "OK");
            return;
        }

        var confirmUnload = await DisplayAlertAsync(
            "Confirm",
            $"This will unload {olderVersionCount} older STIG {(olderVersionCount == 1 ? "checklist" : "checklists")} for the same host, keeping the highest version and release of each. Continue?",
            "Yes",
            "No");

        if (confirmUnload)
        {
            // Save the current group descriptors before unloading
            var currentGroupDescriptors = dataGrid.GroupDescriptors.ToList();
            
            // Group descriptors are restored afterwards by the same rule as in duplicate removal.
            await _viewModel.RemoveOlderSTIGVersionsAsync();

            UpdateHeaderCheckboxState();

            // Small delay to ensure DataGrid has fully updated its ItemsSource
            await Task.Delay(100);

            // Recalculate aggregates to update footer
            UpdateGridAggregates();
            
            // Restore grouping if it was cleared during the operation
            if (currentGroupDescriptors.Any() && !dataGrid.GroupDescriptors.Any())
            {
                foreach (var descriptor in currentGroupDescriptors)
                {
                    dataGrid.GroupDescriptors.Add(descriptor);
                }
            }
        }
    }
    
    /// <summary>
    /// Lets the user pick a folder and loads its checklists through the view model.
    /// </summary>
    private async void OnLoadFolderClicked(object? sender, EventArgs e)
    {
        try
        {
            var result = await FolderPicker.Default.PickAsync(CancellationToken.None);
            // A cancelled picker or blank path returns without loading.
            if (result == null || string.IsNullOrWhiteSpace(result.Folder?.Path))
                return;

            var folderPath = result.Folder.Path;

            // Persist as last dialog folder
            try
            {
                // Saving the last dialog folder is best effort. Any failure here is swallowed, so
                // the folder still loads.
                var services = this.Handler?.MauiContext?.Services
                    ?? Microsoft.Maui.Controls.Application.Current?.Handler?.MauiContext?.Services;
                var settings = services?.GetService<ISettingsService>();
                if (settings is not null && Directory.Exists(folderPath))
                    settings.LastDialogFolderPath = folderPath;
            }
            catch { }

            // Errors from loading reach the outer catch and are shown as an alert.
            await _viewModel.LoadFolderAsync(folderPath);
        }
        catch (Exception ex)
        {
            await DisplayAlertAsync("Error", $"Failed to load folder: {ex.Message}", "OK");
        }
    }
    
    private async void OnRecentFolderSelected(object? sender, ComboBoxSelectionChangedEventArgs e)
    {
        // Only the first newly added item is used, and only if it is a string. A change that only
        // deselects adds nothing and loads nothing.
        if (e.AddedItems.FirstOrDefault() is string selectedFolder)
        {
            await _viewModel.LoadFolderAsync(selectedFolder);
        }
    }
    
    /// <summary>
    /// Copies the files behind the selected rows into a folder the user picks. The copies are not
    /// loaded.
    /// </summary>
    private async void OnCopySelectedClicked(object? sender, EventArgs e)
    {
        try
        {
            if (_viewModel?.GridFiles == null) return;

            // Take snapshot to avoid collection modified during enumeration
            var snapshot = _viewModel.GridFiles.Where(r => r.IsSelected).ToList();
            // The selected rows were copied to a list first, so later changes to GridFiles do not
            // affect the enumeration.
            if (snapshot.Count == 0)
            {
                await DisplayAlertAsync("No Selection", "Please select one or more files to copy.", "OK");
                return;
            }

            // Require existing file paths
            var sourcePaths = snapshot
                .Select(r => r.FilenamePath)
                .Where(p => !string.IsNullOrWhiteSpace(p) && File.Exists(p))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();

            // Rows with blank paths or paths to missing files were dropped above. If none remain,
            // nothing is copied.
            if (sourcePaths.Count == 0)
            {
                await DisplayAlertAsync("No Files Found", "None of the selected rows point to existing files.", "OK");
                return;
            }

            var services = this.Handler?.MauiContext?.Services
                ?? Microsoft.Maui.Controls.Application.Current?.Handler?.MauiContext?.Services;
            // Settings are resolved before the picker and may be null. In that case the last
            // dialog folder is simply not saved.
            var settings = services?.GetService<ISettingsService>();

            var destinationFolder = await PickDestinationFolderAsync();
            // A cancelled picker or a folder that does not exist ends the copy with no message.
            if (string.IsNullOrWhiteSpace(destinationFolder) || !Directory.Exists(destinationFolder))
                return;

            int copied = 0, skipped = 0;
            // Holds destinations already written in this run, compared without case. For sources
            // a/x.ckl and b/x.ckl, the first goes to x.ckl and the second gets the name from
            // NewFilenameFromDuplicate.
            var copiedPaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            foreach (var src in sourcePaths)
            {
                try
                {
                    var destFileName = Path.GetFileName(src);
                    // Path.GetFileName returns an empty string for a path that ends in a
                    // separator. Such a source is counted as skipped.
                    if (string.IsNullOrWhiteSpace(destFileName))
                    {
                        skipped++;
                        continue;
                    }

                    var destPath = Path.Combine(destinationFolder, destFileName);
                    // An existing file with the same name in the destination is overwritten. If
                    // two sources share a file name, the later one gets its own copy name.
                    if (copiedPaths.Contains(destPath))
                        destPath = VelriLio.Core.Helpers.filePathFunctions.NewFilenameFromDuplicate(destPath);
                    File.Copy(src, destPath, overwrite: true);
                    copiedPaths.Add(destPath);
                    copied++;
                }
                catch
                {
                    // Any failed copy is counted as skipped. Its reason is not reported.
                    skipped++;
                }
            }

            // Persist as last dialog folder
            try { if (settings is not null) settings.LastDialogFolderPath = destinationFolder; } catch { }

            // The summary gives the copied count and the destination, adds the skipped count only
            // when it is above zero, and notes that the copies were not loaded.
            await DisplayAlertAsync(
                "Copy Complete",
                $"Copied {copied} file(s) to:\n{destinationFolder}" +
                (skipped > 0 ? $"\n\nSkipped {skipped} file(s)." : string.Empty) +
                "\n\nNote: Copied files have not been loaded into the application.",
                "OK");
        }
        catch (Exception ex)
        {
            await DisplayAlertAsync("Error", $"Failed to copy selected files: {ex.Message}", "OK");
        }
    }

    /// <summary>
    /// Returns null when the picker result or its folder is null. Callers treat null or blank as
    /// cancelled.
    /// </summary>
    private async Task<string?> PickDestinationFolderAsync()
    {
        var result = await FolderPicker.Default.PickAsync(CancellationToken.None);
        return result?.Folder?.Path;
    }
}
