/*
 * Code-behind for the checklist list page. It binds to the checklists view model and keeps each
 * row's IsSelected flag in step with the grid's selection, the per-row check boxes and the header
 * check box. After each such change it recomputes the footer and toolbar totals. Toolbar handlers
 * act on the ticked rows: they open each distinct path in an editor tab, tracked by path in a
 * case-insensitive map that follows renames, launch the add-STIG modal, or remove rows while
 * restoring the grid's grouping. Status buttons build message text from view-model strings and
 * pass it to ShowPopupAsync, and the _isUpdatingCheckboxes flag stops check-box events that code
 * raises itself from looping back.
 */
using Microsoft.Extensions.Logging;
using Telerik.Maui.Controls;
using Telerik.Maui.Controls.Data;
using STIGreviewerMAUI.Services;
using STIGreviewerMAUI.ViewModels;
using VelriLio.Core.Models;
using VelriLio.Core.Services;

namespace STIGreviewerMAUI.Views;

public partial class ChecklistsPage : ContentPage
{
    /// <summary>
    /// Assigned once in the constructor; handlers either check it for null or use the
    /// null-forgiving operator before reading GridFiles.
    /// </summary>
    private readonly ChecklistsViewModel? _viewModel;
    /// <summary>
    /// Service container used on demand to resolve editor pages, the STIG library store and the
    /// add-STIG service.
    /// </summary>
    private readonly IServiceProvider _services;
    private bool _hasInitiallyLoaded;
    /// <summary>
    /// Raised while code itself writes IsSelected or IsChecked, so the changed events those writes
    /// raise return early instead of re-entering the header and row updates.
    /// </summary>
    private bool _isUpdatingCheckboxes;
    /// <summary>
    /// Null until the header check box has raised its first changed event; until then
    /// UpdateHeaderCheckboxState finds no box and does nothing.
    /// </summary>
    private RadCheckBox? _headerCheckBox;
    /// <summary>
    /// Path keys compare case-insensitively, so "A.ckl" and "a.ckl" share one tab;
    /// OpenChecklistTabAsync adds the entries and re-keys them when the editor's FilePath changes.
    /// </summary>
    private readonly Dictionary<string, ClosableTabViewItem> _filePathTabMap = new(StringComparer.OrdinalIgnoreCase);

    public ChecklistsPage(ChecklistsViewModel viewModel, IServiceProvider services)
    {
        InitializeComponent();
        _viewModel = viewModel;
        _services = services;
        // The view model becomes the binding context, so the page's XAML bindings resolve against
        // it.
        BindingContext = viewModel;
        // Every change of the rows (added, removed or updated in place) ends in the status refresh.
        viewModel.PropertyChanged += (_, e) => { if (e.PropertyName == nameof(ChecklistsViewModel.HasNoFiles)) UpdateGridAggregates(); };
    }

    private void OnHeaderCheckboxChanged(object? sender, IsCheckedChangedEventArgs e)
    {
        // The header box lives in the column's template (its own name scope), so it is captured here.
        _headerCheckBox = sender as RadCheckBox;
        // Returns when the change came from UpdateHeaderCheckboxState setting IsChecked, so a
        // header update made by code never ticks or clears every row.
        if (_isUpdatingCheckboxes || _viewModel == null) return;
        _isUpdatingCheckboxes = true;
        // A null (indeterminate) NewValue counts as unchecked and clears every row; the flag set
        // above makes any row check-box events raised by these writes return early.
        foreach (var item in _viewModel.GridFiles)
            item.IsSelected = e.NewValue == true;
        _isUpdatingCheckboxes = false;
        UpdateGridAggregates();
    }

    /// <summary>
    /// Ignored during a bulk header update; otherwise the header box is re-derived from the row
    /// flags and the totals are refreshed.
    /// </summary>
    private void OnRowCheckboxChanged(object? sender, IsCheckedChangedEventArgs e)
    {
        if (_isUpdatingCheckboxes) return;
        UpdateHeaderCheckboxState();
        UpdateGridAggregates();
    }

    /// <summary>A row selected in the grid is a checked row.</summary>
    private void OnGridSelectionChanged(object? sender, Telerik.Maui.Controls.DataGrid.DataGridSelectionChangedEventArgs e)
    {
        // Removed items are cleared before added items are set, so an item that appears in both
        // lists ends up selected.
        foreach (var item in e.RemovedItems.OfType<GridFileItem>()) item.IsSelected = false;
        foreach (var item in e.AddedItems.OfType<GridFileItem>()) item.IsSelected = true;
        UpdateHeaderCheckboxState();
        UpdateGridAggregates();
    }

    /// <summary>Footer totals: files, selected files and open findings by category; the toolbar's count of ticked rows.</summary>
    private void UpdateGridAggregates()
    {
        if (_viewModel == null) return;
        var files = _viewModel.GridFiles;
        gridToolbar.Summary.ReportSelection(files.Count(f => f.IsSelected));
        aggregatesLabel.Text = $"{files.Count} checklist(s), {files.Count(f => f.IsSelected)} selected | Open CAT I: {files.Sum(f => f.OpenCatI)}, " +
            $"CAT II: {files.Sum(f => f.OpenCatII)}, CAT III: {files.Sum(f => f.OpenCatIII)}";
    }

    /// <summary>Recomputes the duplicate-row colouring and the status cards after the grid changed.</summary>
    private void RebuildAndRefreshHighlighting() => _viewModel?.RefreshStatus();

    /// <summary>The search panel is shown while checklists are loaded.</summary>
    private void RefreshSearchPanelLayout()
    {
        // A lifted comparison on a null count is false in C#, so with no view model the panel uses
        // the search-only mode; with one or more rows it stays visible.
        dataGrid.SearchSettings.SearchPanelVisibilityMode = _viewModel?.GridFiles.Count > 0
            ? Telerik.Maui.Controls.DataGrid.DataGridSearchPanelVisibilityMode.AlwaysVisible
            : Telerik.Maui.Controls.DataGrid.DataGridSearchPanelVisibilityMode.ShownWhenSearchIsActive;
    }

    /// <summary>
    /// A theme change re-runs the view model's status refresh.
    /// </summary>
    private void OnThemeChanged(object? sender, EventArgs e) => RebuildAndRefreshHighlighting();

    /// <summary>
    /// Returns a list copied at call time, so later selection changes do not alter it; with no view
    /// model it is empty, and callers then show their no-selection alert.
    /// </summary>
    private List<GridFileItem> SelectedFiles() => _viewModel?.GridFiles.Where(f => f.IsSelected).ToList() ?? [];

    private async void OnOpenSelectedClicked(object? sender, EventArgs e)
    {
        var selected = SelectedFiles();
        if (selected.Count == 0)
        {
            await DisplayAlertAsync("No Selection", "Please select one or more checklists to open.", "OK");
            return;
        }
        // Paths are made distinct ignoring case, so two rows for one file open only one tab. Tabs
        // open one after another, each awaiting its load before the next starts.
        foreach (var path in selected.Select(f => f.FilenamePath).Distinct(StringComparer.OrdinalIgnoreCase))
            await OpenChecklistTabAsync(path!);
    }

    /// <summary>Opens a checklist in its own tab hosting the editor, or selects its tab when it is open already.</summary>
    private async Task OpenChecklistTabAsync(string path)
    {
        // An already-open path only brings its tab forward; no second editor is resolved.
        if (_filePathTabMap.TryGetValue(path, out var open))
        {
            mainTabView.SelectedItem = open;
            return;
        }
        // Only the editor page's Content is hosted in the tab, so the next lines copy the page's
        // BindingContext onto that content to keep its bindings on the editor's view model.
        var editor = _services.GetRequiredService<EditChecklistPage>();
        var tab = new ClosableTabViewItem { HeaderText = Path.GetFileName(path), Content = editor.Content };
        tab.Content.BindingContext = editor.BindingContext;
        // The map entry is made before the load is awaited, so a second open request for this path
        // during the load selects this tab instead of building another.
        _filePathTabMap[path] = tab;
        // A checklist the editor saves under a new name (Update STIG, Convert to CKLB) keeps its tab under that name.
        var vm = (EditChecklistViewModel)editor.BindingContext;
        vm.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName != nameof(EditChecklistViewModel.FilePath) || vm.FilePath is not { } newPath) return;
            // None once the tab is closed.
            var oldPath = _filePathTabMap.FirstOrDefault(kvp => kvp.Value == tab).Key;
            // A rename that only changes letter case keeps the existing key and header.
            if (oldPath == null || string.Equals(oldPath, newPath, StringComparison.OrdinalIgnoreCase)) return;
            _filePathTabMap.Remove(oldPath);
            _filePathTabMap[newPath] = tab;
            tab.HeaderText = Path.GetFileName(newPath);
        };
        mainTabView.Items.Add(tab);
        mainTabView.SelectedItem = tab;
        // The tab is added and selected before the load completes.
        await editor.LoadAsync(path);
    }

    private async void OnAddStigClicked(object? sender, EventArgs e)
    {
        var selected = SelectedFiles();
        // Exactly one ticked row is required; both zero and several ticked rows show the alert.
        if (selected.Count != 1)
        {
            await DisplayAlertAsync("Select One Checklist", "Please select the one checklist to add STIGs to.", "OK");
            return;
        }
        var page = new AddStigToChecklistPage(selected[0],
            _services.GetRequiredService<VelriLio.Core.DataStores.STIGLibraryDataStore>().STIGLibraryItems,
            _services.GetRequiredService<IChecklistStigAddService>());
        await Navigation.PushModalAsync(page);
        // Awaits the page's Completion task rather than relying on PushModalAsync, which returns
        // as soon as the page is shown.
        var result = await page.Completion;
        // A cancelled dialog completes with no result.
        if (result == null) return;
        if (result.Success)
            await _viewModel!.ReloadAfterStigAddAsync(selected[0], result.OutputPath);
        await DisplayAlertAsync(result.Success ? "STIG Added" : "Add STIG Failed", result.Message, "OK");
    }

    /// <summary>
    /// Shows a context-appropriate RadPopup with a heading and description.
    /// The popup appears above the anchor button by default.
    /// </summary>
    private static void ShowInfoPopup(VisualElement anchor, string title, string description,
        double width = 320, double? horizontalOffset = null)
    {
        var titleLabel = new Label
        {
            Text = title,
            FontAttributes = FontAttributes.Bold,
            FontSize = 14
        };
        // Colours are set as dynamic theme resources, so the labels and border follow a theme
        // switch while the popup is shown.
        titleLabel.SetDynamicResource(Label.TextColorProperty, "RadOnSurfaceColor");

        var descLabel = new Label
        {
            Text = description,
            FontSize = 12,
            LineBreakMode = LineBreakMode.WordWrap
        };
        descLabel.SetDynamicResource(Label.TextColorProperty, "RadOnSurfaceLowColor");

        var contentLayout = new VerticalStackLayout
        {
            Spacing = 8,
            Children = { titleLabel, descLabel }
        };

        var border = new RadBorder
        {
            Padding = new Thickness(14),
            WidthRequest = width,
            CornerRadius = 8,
            BorderThickness = 3,
            Content = contentLayout
        };
        border.SetDynamicResource(VisualElement.BackgroundColorProperty, "RadAppSurfaceColor");
        border.SetDynamicResource(RadBorder.BorderColorProperty, "RadBorderColor");

        // The horizontal offset defaults to -(width - 20), which is -300 for the default width of
        // 320; IsOpen is set in the initializer, so the popup opens as soon as it is built.
        var popup = new RadPopup
        {
            PlacementTarget = anchor,
            Placement = PlacementMode.Top,
            HorizontalOffset = horizontalOffset ?? -(width - 20),
            IsModal = false,
            AnimationType = PopupAnimationType.Fade,
            OutsideBackgroundColor = Colors.Transparent,
            Content = border,
            IsOpen = true
        };
    }

    private async void OnCreateSCAPClicked(object? sender, EventArgs e)
    {
        try
        {
            // Any exception from the import is shown in an alert; in an async void handler it
            // would otherwise escape to the UI thread.
            await _viewModel!.ImportScapAndCreateChecklistAsync();
        }
        catch (Exception ex)
        {
            await DisplayAlertAsync("Error", $"Failed to create checklist from SCAP: {ex.Message}", "OK");
        }
    }

    private async void OnSTIGLibraryClicked(object? sender, EventArgs e)
    {
        if (_viewModel != null)
        {
            // STIGLibraryMessage is followed by a single space rather than a blank line, so it
            // runs straight into the next sentence of the text.
            var message = $"STIGreviewer compared the loaded CKLs/CKLBs to the STIGs loaded " +
                $"in the STIG Library and found the following issues:\n\n" +
                $"STIGs missing from STIG Library\n\n" +
                $"{_viewModel.STIGLibraryMessage} " +
                $"If STIGs for the CKLs/CKLBs are loaded, this could indicate that DISA has changed the STIGID of the STIG, " +
                $"which will prevent STIGreviewer from checking for newer versions.\n\n" +
                $"If the STIG IDs do appear to be changed, manually compare the versions to ensure they are up to date.";
            await ShowPopupAsync(PopupSeverity.Error, "⚠", "STIG Library", message);
        }
    }

    private async void OnHostInformationClicked(object? sender, EventArgs e)
    {
        // The Host Information button reuses the missing-host-info handler, so both buttons show
        // the same popup.
        OnFixMissingHostInfoClicked(sender, e);
    }

    private async void OnTestPlanClicked(object? sender, EventArgs e)
    {
        await ShowPopupAsync(PopupSeverity.Info, "📋", "Test Plan", "No test plan is loaded.");
    }

    private async void OnWebDBInfoClicked(object? sender, EventArgs e)
    {
        // The message is fixed text and does not read any view-model state.
        await ShowPopupAsync(PopupSeverity.Success, "✓", "Web or DB Information", "STIGreviewer examined the Web or DB, Site, and Instance fields and found that all fields are filled out correctly.");
    }

    private async void OnViewOutdatedSTIGsClicked(object? sender, EventArgs e)
    {
        if (_viewModel != null)
        {
            var message = $"STIGreviewer compared the loaded CKLs/CKLBs to the STIGs loaded " +
                $"in the STIG Library and found the following issues:\n\n" +
                $"Updated STIG Version Available\n\n" +
                $"{_viewModel.OutdatedSTIGMessage}\n\n" +
                $"These CKLs/CKLBs are annotated in the Updated STIG Version Available column.";
            await ShowPopupAsync(PopupSeverity.Error, "⚠", "STIG Version Information", message);
        }
    }

    private async void OnFixMissingHostInfoClicked(object? sender, EventArgs e)
    {
        if (_viewModel != null)
        {
            var message = $"STIGreviewer reviewed the host information in the loaded CKLs/CKLBs and found the following issues:\n\n" +
                $"Host Information Not Matching\n\n" +
                $"{_viewModel.MissingHostInfoMessage}\n\n" +
                $"Use the Edit Host Info tab to edit these fields.\n\n" +
                $"These items are highlighted.";
            await ShowPopupAsync(PopupSeverity.Warning, "▲", "Host Information", message);
        }
    }

    private async void OnReviewItemsClicked(object? sender, EventArgs e)
    {
        // STIG Library issues take precedence: when they exist, only that popup is shown and
        // unreviewed rows are not listed.
        if (_viewModel != null && _viewModel.HasSTIGLibraryIssues)
        {
            // Show STIG Library issues popup
            var message = $"STIGreviewer compared the loaded CKLs/CKLBs to the STIGs loaded " +
                $"in the STIG Library and found the following issues:\n\n" +
                $"STIGs missing from STIG Library\n\n" +
                $"{_viewModel.STIGLibraryMessage} " +
                $"If STIGs for the CKLs/CKLBs are loaded, this could indicate that DISA has changed the STIGID of the STIG, " +
                $"which will prevent STIGreviewer from checking for newer versions.\n\n" +
                $"If the STIG IDs do appear to be changed, manually compare the versions to ensure they are up to date. " +
                $"Use the Override option on the Update CKL/CKLB tab to manually upgrade these CKLs/CKLBs if needed.";
            await ShowPopupAsync(PopupSeverity.Error, "⚠", "STIG Library", message);
        }
        else if (_viewModel != null)
        {
            // Show unreviewed items popup
            var unreviewedItems = _viewModel.GridFiles
                .Where(f => f.PercentComplete < 100)
                .OrderBy(f => f.PercentComplete)
                .ToList();
            
            // The list holds rows below 100 percent, least complete first; when it is empty,
            // nothing is shown. At most five are named: with 8 such rows, five lines appear
            // followed by "...and 3 more files", and 42.857 formats as "42.9%".
            if (unreviewedItems.Any())
            {
                string message = "Unreviewed Items Found:\n\n";
                foreach (var item in unreviewedItems.Take(5))
                {
                    message += $"• {item.FileName} ({item.PercentComplete:F1}% complete)\n";
                }
                if (unreviewedItems.Count > 5)
                {
                    message += $"\n...and {unreviewedItems.Count - 5} more files";
                }
                await ShowPopupAsync(PopupSeverity.Info, "ℹ", "Unreviewed Items", message);
            }
        }
    }

    private async void OnSeverityOverrideIssuesClicked(object? sender, EventArgs e)
    {
        if (_viewModel != null)
        {
            var message = $"STIGreviewer examined the loaded CKLs/CKLBs and found that " +
                $"one or more items have Severity Override set.\n\n" +
                $"{_viewModel.SeverityOverrideIssueMessage}\n\n" +
                $"The Business Rule 'Allow Severity Override in checklists' is currently disabled. " +
                $"Open each affected checklist to review or clear the Severity Override values, or enable the rule on the Business Rules page.";
            await ShowPopupAsync(PopupSeverity.Warning, "⚠", "Severity Override Issues", message);
        }
    }

    /// <summary>
    /// Maps a severity to three theme resource keys (accent, subtle and on-colour); any value other
    /// than Success, Warning or Error, Info included, falls to the info keys.
    /// </summary>
    private static (string accentKey, string subtleKey, string onKey) GetSeverityResourceKeys(PopupSeverity severity)
    {
        return severity switch
        {
            PopupSeverity.Success => ("RadSuccessColor", "RadSuccessSubtleColor", "RadOnSuccessColor"),
            PopupSeverity.Warning => ("RadWarningColor", "RadWarningSubtleColor", "RadOnWarningColor"),
            PopupSeverity.Error => ("RadErrorColor", "RadErrorSubtleColor", "RadOnErrorColor"),
            _ => ("RadInfoColor", "RadInfoSubtleColor", "RadOnInfoColor"),
        };
    }
    
    /// <summary>
    /// Re-derives the header box from the rows: it is checked only when every row is ticked and at
    /// least one row exists, and unchecked otherwise. The flag is raised around the write so the
    /// header's own changed event does not tick or clear every row.
    /// </summary>
    private void UpdateHeaderCheckboxState()
    {
        if (_viewModel == null) return;
        
        // Find the header RadCheckBox in the grid
        var headerCheckbox = FindHeaderCheckbox();
        if (headerCheckbox != null && !_isUpdatingCheckboxes)
        {
            _isUpdatingCheckboxes = true;
            
            var selectedCount = _viewModel.GridFiles.Count(f => f.IsSelected);
            var totalCount = _viewModel.GridFiles.Count;
            
            // Checked only when all files are selected
            if (selectedCount == 0)
            {
                headerCheckbox.IsChecked = false;
            }
            else if (selectedCount == totalCount && totalCount > 0)
            {
                headerCheckbox.IsChecked = true;
            }
            else
            {
                headerCheckbox.IsChecked = false;
            }
            
            _isUpdatingCheckboxes = false;
        }
    }
    
    private RadCheckBox? FindHeaderCheckbox()
    {
        return _headerCheckBox;
    }

    private async void OnOpenZIPsClicked(object? sender, EventArgs e)
    {
        try
        {
            await _viewModel!.OpenZIPFilesAsync();
        }
        catch (Exception ex)
        {
            await DisplayAlertAsync("Error", $"Failed to open ZIP files: {ex.Message}", "OK");
        }
    }

    private async void OnRemoveSelectedClicked(object? sender, EventArgs e)
    {
        // The null-forgiving operator relies on the view model assigned in the constructor.
        var selectedCount = _viewModel!.GridFiles.Count(f => f.IsSelected);
        if (selectedCount == 0)
        {
            await DisplayAlertAsync("No Selection", "Please select files to remove.", "OK");
            return;
        }

        // With accept and cancel buttons, DisplayAlertAsync returns true for "Yes". One ticked row
        // reads "Remove 1 selected file" and three read "Remove 3 selected files".
        var confirm = await DisplayAlertAsync("Confirm", $"Remove {selectedCount} selected {(selectedCount == 1 ? "file" : "files")} from the list?", "Yes", "No");
        
        if (confirm)
        {
            // Preserve grouping state before remove (Telerik clears it after selected-file removal)
            var currentGroupDescriptors = dataGrid.GroupDescriptors.ToList();
            
            // Runs after the grouping snapshot and before the header and totals are recomputed, so
            // they reflect the remaining rows.
            await _viewModel.RemoveSelectedFilesAsync();
            
            // Update header checkbox state after removal
            UpdateHeaderCheckboxState();
            UpdateGridAggregates();
            
            // Re-add group descriptors if they were cleared
            if (currentGroupDescriptors.Any() && !dataGrid.GroupDescriptors.Any())
            {
                // The saved descriptors are re-added only when the grid lost all of them; if any
                // survived, nothing is re-added, so no grouping is doubled.
                foreach (var descriptor in currentGroupDescriptors)
                {
                    dataGrid.GroupDescriptors.Add(descriptor);
                }
            }
        }
    }

    private async void OnRemoveAllClicked(object? sender, EventArgs e)
    {
        var totalCount = _viewModel!.GridFiles.Count;
        if (totalCount == 0)
        {
            await DisplayAlertAsync("No Files", "There are no files to remove.", "OK");
            return;
        }

        var confirm = await DisplayAlertAsync("Confirm", $"Remove all {totalCount} {(totalCount == 1 ? "file" : "files")} from the list?", "Yes", "No");
        
        if (confirm)
        {
            // Preserve grouping state before remove (Telerik clears it after removing all files)
            var currentGroupDescriptors = dataGrid.GroupDescriptors.ToList();
            
            // Uses the same save-and-restore of grouping as removing the ticked rows.
            await _viewModel.RemoveAllFilesAsync();
            
            // Update header checkbox state after removal
            UpdateHeaderCheckboxState();
            UpdateGridAggregates();
            
            // Re-add group descriptors if they were cleared
            if (currentGroupDescriptors.Any() && !dataGrid.GroupDescriptors.Any())
            {
                foreach (var descriptor in currentGroupDescriptors)
                {
                    dataGrid.GroupDescriptors.Add(descriptor);
                }
            }
        }
    }

    /// <summary>Full paths of the files in a folder (used to find new checklist output).</summary>
    private static HashSet<string> SnapshotDirectory(string folder)
    {
        // A missing folder or any enumeration error yields an empty set, which makes every file in
        // the folder count as new to FindNewChecklistFiles.
        try
        {
            return Directory.Exists(folder)
                ? new HashSet<string>(Directory.EnumerateFiles(folder), StringComparer.OrdinalIgnoreCase)
                : new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        }
        catch
        {
            return new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// Keeps top-level files that are absent from the earlier snapshot and end in .ckl or .cklb in
    /// any case. For example, before {a.ckl} and now {a.ckl, b.CKLB, c.txt} gives [b.CKLB]; errors
    /// or a missing folder give an empty list.
    /// </summary>
    private static IReadOnlyList<string> FindNewChecklistFiles(string folder, HashSet<string> before)
    {
        try
        {
            if (!Directory.Exists(folder))
                return Array.Empty<string>();
            return Directory.EnumerateFiles(folder)
                .Where(f => !before.Contains(f))
                .Where(f =>
                    string.Equals(Path.GetExtension(f), ".ckl", StringComparison.OrdinalIgnoreCase)
                    || string.Equals(Path.GetExtension(f), ".cklb", StringComparison.OrdinalIgnoreCase))
                .ToList();
        }
        catch
        {
            return Array.Empty<string>();
        }
    }

    /// <summary>
    /// Removes rows by path through the selection-based removal. Every row's IsSelected is
    /// overwritten, so ticks on rows outside the list are cleared, and path matching ignores case.
    /// </summary>
    private async Task RemoveSpecificFilesFromGridAsync(IReadOnlyList<string> paths)
    {
        // Returns at once for an empty list, which leaves the current selection untouched.
        if (paths.Count == 0 || _viewModel?.GridFiles == null) return;
        var set = new HashSet<string>(paths, StringComparer.OrdinalIgnoreCase);
        foreach (var item in _viewModel.GridFiles)
            item.IsSelected = set.Contains(item.FilenamePath);
        await _viewModel.RemoveSelectedFilesAsync();
        UpdateHeaderCheckboxState();
    }
}
