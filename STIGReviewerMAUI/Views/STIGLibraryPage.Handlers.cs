/*
 * Code-behind for the STIG library page that turns the library items the user has checked into
 * checklist files, either one per STIG or one combined file. The files go to the auto-save folder
 * or to a folder the user picks. It also removes checked items from the library. Each action reads
 * the checked items from the view model's StigLibraryItems and hands the file work to view model
 * methods. Grid and toolbar state are kept in step through a selection callback and through sort,
 * filter, group and data-binding events, which are hooked up on each load and released on unload.
 */
using Telerik.Maui.Controls.Data;
using STIGreviewerMAUI.ViewModels;
using STIGreviewerMAUI.Services;
using STIGreviewerMAUI.Helpers;
using System.Data;
using VelriLio.Core.Models;
using VelriLio.Core.Messages;
using VelriLio.Core.Xccdf;
using CommunityToolkit.Mvvm.Messaging;
using System.Text.Json;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using VelriLio.Maui.DataGridKit.Models;
using Path = System.IO.Path;
using STIGreviewerMAUI.Controls;
using System.Collections.Specialized;
using Telerik.Maui.Controls;
using VelriLio.Maui.DragDrop;

namespace STIGreviewerMAUI.Views
{
    public partial class STIGLibraryPage : ContentPage
    {
        /// <summary>Key of the grid's saved layout (GridPersistence).</summary>
        private const string GridStateKey = "STIGLibraryGrid";

        private readonly STIGLibraryViewModel _viewModel;

        /// <summary>
        /// The view model is kept for the handlers and also set as BindingContext; the grid wiring
        /// waits for the Loaded event.
        /// </summary>
        public STIGLibraryPage(STIGLibraryViewModel viewModel)
        {
            InitializeComponent();
            _viewModel = viewModel;
            BindingContext = viewModel;
            Loaded += OnPageLoaded;
        }

        /// <summary>
        /// Runs the whole create flow from a click: check the selection, gather host info, choose
        /// where to save, confirm, create, then report. Because it is async void, every failure
        /// after the selection check is caught below and shown as an alert instead of escaping.
        /// </summary>
        private async void CreateBatchChecklist()
        {
            if (_viewModel == null) return;

            // ToList takes a snapshot of the checked items, so the count and the loops below stay
            // fixed across the awaits that follow.
            var selectedItems = _viewModel.StigLibraryItems.Where(i => i.IsSelected).ToList();
            if (selectedItems.Count == 0)
            {
                await DisplayAlertAsync("No Selection", "Please select items to create checklists for.", "OK");
                return;
            }

            try
            {
                // Collect target asset info via popup
                var hostInfo = new Dictionary<string, string>
                {
                    { "Hostname", "" },
                    { "Classification", _viewModel.DefaultClassification },
                    { "IPAddress", "" },
                    { "MACAddress", "" },
                    { "FQDN", "" },
                    { "TargetComment", "" },
                    { "Role", "None" },
                    { "TechnologyArea", "" },
                    { "AssetType", "Computing" },
                    { "IsWebOrDatabase", "false" },
                    { "WebDBSite", "" },
                    { "WebDBInstance", "" }
                };

                // With AskForHostInfo off, the defaults above go into the checklist unchanged:
                // empty hostname, Role "None", AssetType "Computing" and the view model's default
                // classification.
                if (_viewModel.AskForHostInfo)
                {
                    var popup = new HostInfoPopup(_viewModel.SettingsService);
                    var popupResult = await popup.ShowAsync();

                    if (popupResult == null)
                        return; // user cancelled

                    hostInfo = popupResult;
                    // Whatever classification the popup returned is overwritten, so both paths
                    // take the classification from the view model's DefaultClassification.
                    hostInfo["Classification"] = _viewModel.DefaultClassification;
                }

                // Determine auto-save path (used by individual mode and as default folder for separate mode)
                bool useAutoSave = false;
                // With auto-save on, a missing folder makes the user pick one. If none is picked,
                // the operation stops before any confirmation or file is written.
                if (_viewModel.AutoSaveChecklists)
                {
                    if (!await EnsureAutoSavePathAsync())
                        return;
                    useAutoSave = true;
                }
                else if (_viewModel.CreateSeparateChecklists && selectedItems.Count > 1)
                {
                    // Only several separate checklists without auto-save reach this question. A
                    // single item or a combined checklist takes the last else and is not saved to
                    // the auto-save folder. Accepting (true) chooses the auto-save folder, which
                    // must then exist just as above.
                    var saveAnswer = await DisplayAlertAsync("Save Location",
                        $"You are creating {selectedItems.Count} separate checklists.\n\n" +
                        "Would you like to save them all to the auto-save folder, or choose a save location for each one individually?",
                        "Use Auto-Save Folder", "File Dialog for Each");

                    if (saveAnswer)
                    {
                        if (!await EnsureAutoSavePathAsync())
                            return;
                        useAutoSave = true;
                    }
                    else
                        useAutoSave = false;
                }
                else
                    useAutoSave = false;

                // Confirm
                bool separate = _viewModel.CreateSeparateChecklists;
                int count = selectedItems.Count;
                // Example: three items with separate off ask "Create one combined checklist from 3
                // selected STIGs?"; a single item gets the first message whatever separate is.
                string confirmMessage = count == 1
                    ? "Create a checklist for the selected STIG?"
                    : separate
                        ? $"Create {count} separate checklists for the selected {count} STIGs?"
                        : $"Create one combined checklist from {count} selected STIGs?";

                if (!await DisplayAlertAsync("Confirm", confirmMessage, "Yes", "No"))
                    return;

                // Busy state is set only after confirmation, so the early returns above leave it
                // untouched. The finally below clears it on every later path, including the return
                // when the folder picker is cancelled.
                _viewModel.IsBusy = true;
                _viewModel.BusyMessage = "Creating checklists...";

                int createdCount = 0;
                int errorCount = 0;

                // A single item takes the individual path even when separate is off, so a combined
                // checklist is only built from two or more STIGs.
                if (separate || count == 1)
                {
                    // Create individual checklists
                    for (int i = 0; i < selectedItems.Count; i++)
                    {
                        var item = selectedItems[i];
                        _viewModel.BusyMessage = $"Creating checklist {i + 1} of {selectedItems.Count}...";
                        
                        try
                        {
                            bool success;
                            if (useAutoSave)
                            {
                                // An empty hostname is passed to the file-name builder as null
                                // rather than as an empty string.
                                string? tHn = hostInfo.GetValueOrDefault("Hostname") is { Length: > 0 } hn ? hn : null;
                                string autoSaveFileName = STIGLibraryViewModel.BuildChecklistFileName(
                                    item.Filename, item.Version, item.Release, tHn, _viewModel.ChecklistType);
                                string autoSaveFilePath = Path.Combine(_viewModel.AutoCreatePath, autoSaveFileName);

                                // The file is written under AutoCreatePath. On success with
                                // LoadNewChecklistsOnCreation set, its path is broadcast in a
                                // LoadNewChecklistMessage to any recipient registered for it.
                                success = await _viewModel.GenerateChecklistFileAsync(item, autoSaveFilePath, hostInfo);
                                if (success && _viewModel.LoadNewChecklistsOnCreation)
                                    WeakReferenceMessenger.Default.Send(new LoadNewChecklistMessage(autoSaveFilePath));
                            }
                            else
                            {
                                // No autosave: delegate to ViewModel
                                success = await _viewModel.CreateChecklistForItem(item, hostInfo);
                            }
                            // Each item that reaches this try adds exactly one to createdCount or
                            // errorCount, so the two end up summing to count.
                            if (success) createdCount++;
                            else errorCount++;
                        }
                        catch
                        {
                            // A throwing item counts as failed and the loop goes on to the next
                            // one, so one bad STIG does not stop the batch.
                            errorCount++;
                        }
                    }
                }
                else
                {
                    // Create combined checklist
                    _viewModel.BusyMessage = "Creating combined checklist...";
                    string combinedFileName;
                    string? firstHostname = hostInfo.GetValueOrDefault("Hostname") is { Length: > 0 } h0 ? h0 : null;
                    // Example: hostname "web01" gives "web01_Combined_STIGs_" followed by the
                    // local date as eight digits, year then month then day. With no hostname the
                    // prefix is dropped. The extension is added later.
                    combinedFileName = firstHostname != null
                        ? $"{firstHostname}_Combined_STIGs_{DateTime.Now:yyyyMMdd}"
                        : $"Combined_STIGs_{DateTime.Now:yyyyMMdd}";

                    if (useAutoSave)
                    {
                        // Use auto-save path - save directly
                        string fileExtension = _viewModel.ChecklistType.Equals("CKL", StringComparison.OrdinalIgnoreCase) ? ".ckl" : ".cklb";
                        // "CKL" in any letter case gives .ckl and every other ChecklistType gives
                        // .cklb, the same rule PickSavePathAsync uses.
                        string savePath = Path.Combine(_viewModel.AutoCreatePath, combinedFileName + fileExtension);
                        
                        try
                        {
                            bool success = await _viewModel.GenerateCombinedChecklistAsync(selectedItems, savePath, hostInfo);
                            if (success)
                            {
                                // The combined file is all or nothing: success credits all count
                                // items, and failure or an exception charges all count items as
                                // errors.
                                createdCount = count;
                                if (_viewModel.LoadNewChecklistsOnCreation)
                                    WeakReferenceMessenger.Default.Send(new LoadNewChecklistMessage(savePath));
                            }
                            else
                            {
                                errorCount = count;
                            }
                        }
                        catch
                        {
                            errorCount = count;
                        }
                    }
                    else
                    {
                        // Show file dialog
                        string? savePath = await PickSavePathAsync(combinedFileName, _viewModel.ChecklistType);

                        // Cancelling the folder picker, or having no picker service, ends the
                        // operation with no result alert; the finally still resets IsBusy.
                        if (savePath == null)
                            return;

                        try
                        {
                            bool success = await _viewModel.GenerateCombinedChecklistAsync(selectedItems, savePath, hostInfo);
                            if (success)
                            {
                                createdCount = count;
                                if (_viewModel.LoadNewChecklistsOnCreation)
                                    WeakReferenceMessenger.Default.Send(new LoadNewChecklistMessage(savePath));
                            }
                            else
                            {
                                errorCount = count;
                            }
                        }
                        catch
                        {
                            errorCount = count;
                        }
                    }
                }

                string resultMessage;
                // The report uses the same test as the creation branch. Example: five separate
                // items with one failure read "Created 4 checklists." followed by "1 failed to
                // create."
                if (separate || count == 1)
                {
                    if (useAutoSave)
                        resultMessage = $"Created {createdCount} checklist{(createdCount == 1 ? "" : "s")} in '{_viewModel.AutoCreatePath}'.";
                    else
                        resultMessage = $"Created {createdCount} checklist{(createdCount == 1 ? "" : "s")}.";
                    if (errorCount > 0)
                        resultMessage += $"\n{errorCount} failed to create.";
                }
                else
                {
                    // A combined run reports only success or failure, judged by errorCount alone.
                    resultMessage = errorCount == 0 ? "Combined checklist created successfully." : "Failed to create combined checklist.";
                }

                // The title follows the same branch choice: "Combined Checklist" appears only for
                // a combined run of two or more items.
                await DisplayAlertAsync(!separate && count > 1 ? "Combined Checklist" : "Create Complete", resultMessage, "OK");

                // Unchecks the items through the header-checkbox logic after the report alert is
                // dismissed. It is skipped when an exception reaches the catch, so the selection
                // then stays as it was.
                selectionBehavior.HandleHeaderCheckboxChanged(false, _viewModel.StigLibraryItems);
            }
            catch (Exception ex)
            {
                // Catches what escapes the per-item and combined guards, such as failures in the
                // popup, the save-location prompts or the folder check.
                await DisplayAlertAsync("Error", $"Failed to create checklists: {ex.Message}", "OK");
            }
            finally
            {
                _viewModel.IsBusy = false;
            }
        }

        /// <summary>
        /// Opens a folder picker and returns the resulting save path, or null if the user cancelled.
        /// </summary>
        private static async Task<string?> PickSavePathAsync(string suggestedName, string checklistType)
        {
            // Same extension rule as the combined auto-save path: "CKL" in any case gives .ckl,
            // anything else .cklb.
            string fileExtension = checklistType.Equals("CKL", StringComparison.OrdinalIgnoreCase) ? ".ckl" : ".cklb";

            // Use IEditableFolderPicker instead of FolderPicker
            if (Application.Current?.Handler?.MauiContext?.Services?.GetService<IEditableFolderPicker>() is { } picker)
            {
                // A null, empty or whitespace answer counts as a cancel. Otherwise the path is the
                // suggested name plus the extension inside the chosen folder.
                var selectedFolder = await picker.PickFolderAsync("Select destination folder");
                if (string.IsNullOrWhiteSpace(selectedFolder))
                    return null;
                return Path.Combine(selectedFolder, suggestedName + fileExtension);
            }

            // Without an IEditableFolderPicker in the app's services, no dialog is shown and the
            // caller gets the same null as a cancel.
            return null;
        }

        private async void OnPageLoaded(object? sender, EventArgs e)
        {
            // Detaching this handler first keeps repeated Loaded events from stacking
            // subscriptions. OnPageUnloaded adds it back, so the wiring runs once per load.
            Loaded -= OnPageLoaded;
            Unloaded += OnPageUnloaded;

            // The callback lets the selection behavior push each new checked count and flag into
            // UpdateSelectionStatus.
            if (_viewModel != null)
            {
                // Wire up selection change callback for enhanced selection behavior
                selectionBehavior.SelectionChangedCallback = UpdateSelectionStatus;
            }

            // Sorting, filtering, grouping and rebinding each change which rows the grid shows, so
            // each one triggers a recount.
            if (stigLibraryGrid != null)
            {
                stigLibraryGrid.SortDescriptors.CollectionChanged += OnSortDescriptorsChanged;
                stigLibraryGrid.FilterDescriptors.CollectionChanged += OnFilterDescriptorsChanged;
                stigLibraryGrid.GroupDescriptors.CollectionChanged += OnGroupDescriptorsChanged;
                stigLibraryGrid.DataBindingComplete += StigLibraryGrid_DataBindingComplete;
            }

            // Counts once at load, because the grid may have bound its data before these handlers
            // were attached.
            UpdateTotalRecordsCountFromGrid();
        }

        /// <summary>
        /// Undoes OnPageLoaded's wiring and waits for the next load, so a page shown again is wired
        /// once more.
        /// </summary>
        private void OnPageUnloaded(object? sender, EventArgs e)
        {
            Unloaded -= OnPageUnloaded;
            Loaded += OnPageLoaded;
            stigLibraryGrid.SortDescriptors.CollectionChanged -= OnSortDescriptorsChanged;
            stigLibraryGrid.FilterDescriptors.CollectionChanged -= OnFilterDescriptorsChanged;
            stigLibraryGrid.GroupDescriptors.CollectionChanged -= OnGroupDescriptorsChanged;
            stigLibraryGrid.DataBindingComplete -= StigLibraryGrid_DataBindingComplete;
        }

        /// <summary>
        /// These four handlers ignore their arguments. They differ only in which grid event they
        /// answer, and all lead to the same recount.
        /// </summary>
        private void OnSortDescriptorsChanged(object? sender, NotifyCollectionChangedEventArgs e) => UpdateTotalRecordsCountFromGrid();

        private void OnFilterDescriptorsChanged(object? sender, NotifyCollectionChangedEventArgs e) => UpdateTotalRecordsCountFromGrid();

        private void OnGroupDescriptorsChanged(object? sender, NotifyCollectionChangedEventArgs e) => UpdateTotalRecordsCountFromGrid();

        private void StigLibraryGrid_DataBindingComplete(object? sender, DataBindingCompleteEventArgs e) => UpdateTotalRecordsCountFromGrid();

        /// <summary>Recounts the toolbar's "Total Records" from the rows of the grid's current view.</summary>
        private void UpdateTotalRecordsCountFromGrid()
        {
            // The summary is detached and attached again to the same grid instead of being updated
            // in place. This pair is the only recount path used by the load and by every
            // grid-change handler.
            gridToolbar.Summary.Detach();
            gridToolbar.Summary.Attach(stigLibraryGrid);
        }

        /// <summary>
        /// The page logic, the grid's context menu and the toolbar receive the same count and flag, keeping
        /// them consistent.
        /// </summary>
        private void UpdateSelectionStatus(int count, bool hasSelection)
        {
            // The toolbar shows zero whenever hasSelection is false, whatever count says. Example:
            // count 3 with hasSelection false displays 0.
            _viewModel.UpdateSelectionStatus(count, hasSelection);
            GridViewMenuHelper.ReportSelection(stigLibraryGrid, count, hasSelection);
            gridToolbar.Summary.ReportSelection(hasSelection ? count : 0);
        }

        /// <summary>
        /// Comparing with true maps both unchecked and null to false, so only a definite check
        /// selects all items.
        /// </summary>
        private void OnHeaderCheckboxChanged(object? sender, IsCheckedChangedEventArgs e) =>
            selectionBehavior.HandleHeaderCheckboxChanged(e.NewValue == true, _viewModel.StigLibraryItems);

        /// <summary>
        /// A row change re-reads the whole item collection rather than only the row that changed.
        /// </summary>
        private void OnRowCheckboxChanged(object? sender, IsCheckedChangedEventArgs e) =>
            selectionBehavior.ReportSelection(_viewModel.StigLibraryItems);

        /// <summary>
        /// CreateBatchChecklist is async void and not awaited, so the click handler returns at once
        /// while the flow carries on.
        /// </summary>
        private void OnCreateSelectedClicked(object? sender, EventArgs e) => CreateBatchChecklist();

        /// <summary>Deletes the checked STIGs from the library folder and table, after a confirmation.</summary>
        private async void OnRemoveSelectedClicked(object? sender, EventArgs e)
        {
            var selectedItems = _viewModel.StigLibraryItems.Where(i => i.IsSelected).ToList();
            if (selectedItems.Count == 0)
            {
                await DisplayAlertAsync("No Selection", "Please select items to remove.", "OK");
                return;
            }
            if (!await DisplayAlertAsync("Confirm", $"Remove {selectedItems.Count} selected STIG{(selectedItems.Count == 1 ? "" : "s")} from the library?", "Yes", "No"))
                return;
            // Removes the snapshot taken above, then resets the header and selection state for the
            // items that remain.
            _viewModel.RemoveSTIGs(selectedItems);
            selectionBehavior.HandleHeaderCheckboxChanged(false, _viewModel.StigLibraryItems);
        }

        /// <summary>
        /// The auto-save folder must exist; when it does not, the user picks one. False when none
        /// was picked.
        /// </summary>
        private async Task<bool> EnsureAutoSavePathAsync()
        {
            // The folder is checked on disk, so a path deleted since it was set also prompts. The
            // second check is needed because the browse command can finish without leaving a valid
            // folder.
            if (!Directory.Exists(_viewModel.AutoCreatePath))
                await _viewModel.BrowseAutoCreatePathCommand.ExecuteAsync(null);
            return Directory.Exists(_viewModel.AutoCreatePath);
        }

        /// <summary>
        /// The returned task is discarded, so the drop handler returns at once while the view model
        /// keeps adding the files.
        /// </summary>
        private void OnFilesDropped(object? sender, FilesDroppedEventArgs e) => _ = _viewModel.AddSTIGFilesAsync(e.FilePaths);

        /// <summary>
        /// Drag-over, drag-leave and drop are passed straight to FileDropOverlay; this page adds no
        /// logic of its own to them.
        /// </summary>
        private void OnDragOver(object? sender, DragEventArgs e) => FileDropOverlay.HandleDragOver(e);

        private void OnDragLeave(object? sender, DragEventArgs e) => FileDropOverlay.HandleDragLeave(e);

        private async void OnDrop(object? sender, DropEventArgs e) => await FileDropOverlay.HandleDropAsync(e);
    }
}
