/*
 * Keeps the list of reference files for the reference files page: one eMASS POA&M workbook loaded
 * through the loader, plus removal of checked entries. The list is taken from the state service
 * when the view model is built, so a new instance shows what an earlier one saved. Each successful
 * load or removal ends in Changed, which saves or clears that state, updates HasNoFiles and
 * broadcasts a ReferenceFilesChangedMessage.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using STIGreviewerMAUI.Services;
using VelriLio.Core.Messages;
using VelriLio.Core.Models;
using VelriLio.Core.Services;

namespace STIGreviewerMAUI.ViewModels;

/// <summary>
/// The read-only reference files: the eMASS POA&amp;M workbook whose rows the checklist editor's
/// "in POA&amp;M" marks read. The list is kept in IReferenceFileStateService across page visits.
/// </summary>
public partial class ReferenceFilesViewModel : BaseViewModel
{
    public const string eMASSPOAMFileType = "eMASS POA&M";

    private readonly IReferenceFileStateService _referenceFileStateService;
    private readonly eMASSPOAMLoader _poamLoader;
    private readonly IEditableFilePicker _filePicker;

    [ObservableProperty]
    private string statusMessage = string.Empty;

    public ReferenceFilesViewModel(IReferenceFileStateService referenceFileStateService, eMASSPOAMLoader poamLoader, IEditableFilePicker filePicker)
    {
        _referenceFileStateService = referenceFileStateService;
        _poamLoader = poamLoader;
        _filePicker = filePicker;
        Title = "Reference Files";
        ReferenceFiles = _referenceFileStateService.GetState() ?? [];
    }

    public ObservableCollection<ReferenceFileItem> ReferenceFiles { get; }

    /// <summary>
    /// Computed from the collection, so it raises no change on its own; Changed raises it after
    /// each edit.
    /// </summary>
    public bool HasNoFiles => ReferenceFiles.Count == 0;

    [RelayCommand]
    private async Task LoadPOAMFileAsync()
    {
        var paths = await _filePicker.PickAsync([".xlsx"], allowMultiple: false, "Select an eMASS POA&M workbook");
        // An empty result means the picker was cancelled, and the list stays as it is.
        if (paths.Count == 0) return;

        IsBusy = true;
        try
        {
            var result = await _poamLoader.LoadPOAMFileFromPath(paths[0]);
            if (!result.Success)
            {
                // On a failed load the list is left as it is, and the finally block still clears
                // IsBusy.
                StatusMessage = result.ErrorMessage;
                return;
            }

            // One POA&M is loaded at a time: each load replaces the shared POA&M table.
            foreach (var old in ReferenceFiles.Where(f => f.FileType == eMASSPOAMFileType).ToList())
                ReferenceFiles.Remove(old);
            ReferenceFiles.Add(new ReferenceFileItem
            {
                FileName = Path.GetFileName(paths[0]),
                FilePath = paths[0],
                FileType = eMASSPOAMFileType,
                LoadedDate = DateTime.Now,
                Status = "Loaded",
                RecordCount = result.RecordCount,
                DataTable = result.DataTable,
            });
            StatusMessage = $"{result.RecordCount} POA&M rows loaded.";
            // Reports one added file even when an older POA&M entry was replaced.
            Changed(ReferenceFilesChangeType.Added, 1);
        }
        finally
        {
            IsBusy = false;
        }
    }

    [RelayCommand]
    private async Task RemoveSelectedFilesAsync()
    {
        var selected = ReferenceFiles.Where(f => f.IsSelected).ToList();
        if (selected.Count == 0) return;

        foreach (var file in selected)
            ReferenceFiles.Remove(file);
        // The loader's POA&M data is cleared only when a POA&M entry was among those removed.
        if (selected.Any(f => f.FileType == eMASSPOAMFileType))
            await eMASSPOAMLoader.ClearPOAMData();
        StatusMessage = string.Empty;
        // Removing two of three files sends Removed with 2; removing the last one sends Cleared.
        Changed(ReferenceFiles.Count == 0 ? ReferenceFilesChangeType.Cleared : ReferenceFilesChangeType.Removed, selected.Count);
    }

    private void Changed(ReferenceFilesChangeType changeType, int count)
    {
        // An empty list clears the saved state instead of saving an empty list.
        if (ReferenceFiles.Count == 0)
            _referenceFileStateService.ClearState();
        else
            _referenceFileStateService.SaveState(ReferenceFiles);
        OnPropertyChanged(nameof(HasNoFiles));
        WeakReferenceMessenger.Default.Send(new ReferenceFilesChangedMessage(changeType, count));
    }
}
