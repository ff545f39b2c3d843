using System.Data;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using STIGreviewerMAUI.Services;
using VelriLio.Core.DataStores;
using VelriLio.Core.Messages;
using VelriLio.Core.Services;

namespace STIGreviewerMAUI.ViewModels;

/// <summary>
/// The loaded STIG revisions file: its cycle (quarter, year) and its table, kept in the shared
/// STIGRevisionsDataStore that the checklist editor's "Revised?" column reads.
/// </summary>
public partial class STIGRevisionsViewModel : BaseViewModel
{
    private readonly ISTIGRevisionsLoader _revisionsLoader;
    private readonly STIGRevisionsDataStore _dataStore;
    private readonly ISettingsService _settingsService;
    private readonly IEditableFilePicker _filePicker;

    [ObservableProperty]
    private string statusMessage = string.Empty;

    /// <summary>A new view on each refresh, so the grid reads the table again.</summary>
    [ObservableProperty]
    private DataView revisions;

    public STIGRevisionsViewModel(ISTIGRevisionsLoader revisionsLoader, STIGRevisionsDataStore dataStore,
        ISettingsService settingsService, IEditableFilePicker filePicker)
    {
        _revisionsLoader = revisionsLoader;
        _dataStore = dataStore;
        _settingsService = settingsService;
        _filePicker = filePicker;
        Title = "STIG Revisions";
        // App may have reloaded the last file at start.
        revisions = new DataView(_dataStore.STIGRevisionsTable);
    }

    public string Quarter => _dataStore.Quarter;
    public string Year => _dataStore.Year;
    public string? SourceFilePath => _dataStore.SourceFilePath;
    public int RevisionCount => _dataStore.STIGRevisionsTable.Rows.Count;
    public bool HasNoRevisions => RevisionCount == 0;

    [RelayCommand]
    private async Task LoadRevisionsFileAsync()
    {
        var paths = await _filePicker.PickAsync([".json"], allowMultiple: false, "Select a STIG revisions file");
        if (paths.Count == 0) return;

        IsBusy = true;
        try
        {
            // The loader records the path in ISettingsService.STIGRevisionsFilePath, which App reloads at start.
            await _revisionsLoader.LoadAsync(paths[0]);
            StatusMessage = $"{RevisionCount} revised rules loaded.";
            WeakReferenceMessenger.Default.Send(new STIGRevisionsChangedMessage(STIGRevisionsChangeType.Loaded, paths[0], Quarter, Year));
        }
        catch (Exception ex)
        {
            StatusMessage = $"Failed to load the STIG revisions file: {ex.Message}";
        }
        finally
        {
            IsBusy = false;
            Refresh();
        }
    }

    [RelayCommand]
    private void ClearRevisions()
    {
        var path = _dataStore.SourceFilePath;
        _dataStore.Reset();
        _settingsService.STIGRevisionsFilePath = string.Empty;
        StatusMessage = string.Empty;
        Refresh();
        WeakReferenceMessenger.Default.Send(new STIGRevisionsChangedMessage(STIGRevisionsChangeType.Unloaded, path));
    }

    /// <summary>Raises the changes of what the page shows from the data store.</summary>
    public void Refresh()
    {
        OnPropertyChanged(nameof(Quarter));
        OnPropertyChanged(nameof(Year));
        OnPropertyChanged(nameof(SourceFilePath));
        Revisions = new DataView(_dataStore.STIGRevisionsTable);
        OnPropertyChanged(nameof(RevisionCount));
        OnPropertyChanged(nameof(HasNoRevisions));
    }
}
