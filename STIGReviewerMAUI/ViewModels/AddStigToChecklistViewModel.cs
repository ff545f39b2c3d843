/*
 * Runs a modal picker that adds one or more library STIGs to a target checklist. The constructor
 * sorts the library, clears each item's IsSelected flag and fills FilteredStigs. Editing
 * SearchText re-filters that list by title, ID or filename. The view reports the selection through
 * SetSelectedStigs or RefreshSelectedStigs, and both rebuild SelectedStigs and raise the dependent
 * change notices. Add or Cancel then completes Completion and pops the modal, so the opener awaits
 * Completion for the outcome.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using VelriLio.Core.Models;
using VelriLio.Core.Services;

namespace STIGreviewerMAUI.ViewModels;

public partial class AddStigToChecklistViewModel : ObservableObject
{
    private readonly IChecklistStigAddService _checklistStigAddService;
    private readonly GridFileItem _targetChecklist;
    private readonly List<STIGLibraryItemModel> _allStigs;

    /// <summary>
    /// Stays pending until Add succeeds or Cancel runs.
    /// </summary>
    public Task<AddStigToChecklistResult> Completion => _completion.Task;

    public string TargetChecklistDisplay => $"{_targetChecklist.FileName} — {_targetChecklist.Hostname}";
    public int SelectedStigCount => SelectedStigs.Count;
    /// <summary>
    /// With 1 selected this reads "Add STIG"; with 3 it reads "Add 3 STIGs".
    /// </summary>
    public string AddButtonText => SelectedStigCount == 1 ? "Add STIG" : $"Add {SelectedStigCount} STIGs";
    /// <summary>
    /// Computed rather than observable, so each change to the selection or IsBusy must raise its
    /// notice by hand and refresh AddCommand.
    /// </summary>
    public bool CanAdd => SelectedStigCount > 0 && !IsBusy;
    private readonly TaskCompletionSource<AddStigToChecklistResult> _completion = new();

    public ObservableCollection<STIGLibraryItemModel> FilteredStigs { get; } = [];
    public ObservableCollection<STIGLibraryItemModel> SelectedStigs { get; } = [];

    [ObservableProperty]
    private string searchText = string.Empty;

    [ObservableProperty]
    private STIGLibraryItemModel? selectedStig;

    [ObservableProperty]
    private bool saveAsCopy;

    [ObservableProperty]
    private bool isBusy;

    [ObservableProperty]
    private string statusMessage = string.Empty;

    public AddStigToChecklistViewModel(
        GridFileItem targetChecklist,
        IEnumerable<STIGLibraryItemModel> stigLibraryItems,
        IChecklistStigAddService checklistStigAddService)
    {
        _targetChecklist = targetChecklist;
        _checklistStigAddService = checklistStigAddService;
        // Sorted once: titles alphabetically, then higher version and release first within a
        // title.
        _allStigs = stigLibraryItems
            .OrderBy(i => i.Title)
            .ThenByDescending(i => i.Version)
            .ThenByDescending(i => i.Release)
            .ToList();

        // Clears IsSelected flags left on these item objects, so RefreshSelectedStigs starts with
        // nothing selected.
        foreach (var stig in _allStigs)
        {
            stig.IsSelected = false;
        }

        ApplyFilter();
    }

    partial void OnSearchTextChanged(string value)
    {
        ApplyFilter();
    }

    partial void OnSelectedStigChanged(STIGLibraryItemModel? value)
    {
        OnPropertyChanged(nameof(CanAdd));
        AddCommand.NotifyCanExecuteChanged();
    }

    partial void OnIsBusyChanged(bool value)
    {
        OnPropertyChanged(nameof(CanAdd));
        AddCommand.NotifyCanExecuteChanged();
    }

    private void ApplyFilter()
    {
        var search = SearchText?.Trim() ?? string.Empty;
        // An empty or whitespace search shows every item; otherwise an item matches on a
        // case-insensitive substring of any of the three fields.
        var filtered = string.IsNullOrWhiteSpace(search)
            ? _allStigs
            : _allStigs.Where(i =>
                i.Title.Contains(search, StringComparison.OrdinalIgnoreCase) ||
                i.STIGId.Contains(search, StringComparison.OrdinalIgnoreCase) ||
                i.Filename.Contains(search, StringComparison.OrdinalIgnoreCase)).ToList();

        // Refills the existing collection instead of replacing it, so the view's binding stays
        // attached.
        FilteredStigs.Clear();
        foreach (var stig in filtered)
        {
            FilteredStigs.Add(stig);
        }

        StatusMessage = FilteredStigs.Count == 0
            ? "No matching STIGs were found."
            : $"{FilteredStigs.Count} STIG(s) available.";
    }

    /// <summary>
    /// Takes the given items as they are and ignores their IsSelected flags.
    /// </summary>
    public void SetSelectedStigs(IEnumerable<STIGLibraryItemModel> selectedStigs)
    {
        SelectedStigs.Clear();
        foreach (var stig in selectedStigs)
        {
            SelectedStigs.Add(stig);
        }

        OnPropertyChanged(nameof(SelectedStigCount));
        OnPropertyChanged(nameof(AddButtonText));
        OnPropertyChanged(nameof(CanAdd));
        AddCommand.NotifyCanExecuteChanged();
    }

    public void RefreshSelectedStigs()
    {
        SelectedStigs.Clear();
        // Scans all items, not just the filtered ones, so selections hidden by the current search
        // are kept.
        foreach (var stig in _allStigs.Where(s => s.IsSelected))
        {
            SelectedStigs.Add(stig);
        }

        OnPropertyChanged(nameof(SelectedStigCount));
        OnPropertyChanged(nameof(AddButtonText));
        OnPropertyChanged(nameof(CanAdd));
        StatusMessage = SelectedStigCount > 0
            ? $"{SelectedStigCount} STIG(s) selected."
            : $"{FilteredStigs.Count} STIG(s) available.";
        AddCommand.NotifyCanExecuteChanged();
    }

    [RelayCommand(CanExecute = nameof(CanAdd))]
    private async Task AddAsync()
    {
        if (SelectedStigs.Count == 0)
            return;

        try
        {
            IsBusy = true;
            StatusMessage = $"Adding {SelectedStigs.Count} STIG(s)...";
            // ToList passes a separate list, so later edits to SelectedStigs don't reach the
            // service call.
            var result = await _checklistStigAddService.AddStigsAsync(
                _targetChecklist,
                SelectedStigs.ToList(),
                SaveAsCopy);

            // TrySetResult ignores any later completion, so only the first of Add or Cancel sets
            // the result.
            _completion.TrySetResult(result);
            await Shell.Current.Navigation.PopModalAsync();
        }
        catch (Exception ex)
        {
            // On failure the modal stays open with this message and Completion stays pending, so
            // the user can retry or cancel.
            StatusMessage = $"Could not add STIG(s): {ex.Message}";
        }
        finally
        {
            // Runs after the modal has popped as well, and it re-enables Add after a failure.
            IsBusy = false;
        }
    }

    [RelayCommand]
    private async Task CancelAsync()
    {
        // Cancelling completes with null, which is what the awaiting caller receives.
        _completion.TrySetResult(null!);
        await Shell.Current.Navigation.PopModalAsync();
    }
}
