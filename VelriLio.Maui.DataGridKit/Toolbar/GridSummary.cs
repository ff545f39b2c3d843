using System.ComponentModel;
using VelriLio.Maui.DataGridKit.Selection;
using Telerik.Maui.Controls;

namespace VelriLio.Maui.DataGridKit.Toolbar;

/// <summary>
/// Live "Selected / Total" counts of a grid: the rows of its filtered view and the selected rows
/// (the count reported by the page, else the checkbox selection when GridRowSelection is on, else the grid's own selection).
/// </summary>
public sealed class GridSummary : INotifyPropertyChanged
{
    private RadDataGrid? _grid;
    private int _total;
    private int _selected;
    private int? _reported;

    public event PropertyChangedEventHandler? PropertyChanged;

    public string TotalRecordsText => $"Total Records: {_total}";

    public string SelectedCountText => $"Selected: {_selected}";

    public bool HasSelection => _selected > 0;

    /// <summary>Follows <paramref name="grid"/> (null detaches) and recounts at once.</summary>
    public void Attach(RadDataGrid? grid)
    {
        if (ReferenceEquals(grid, _grid)) return;
        Detach();
        _grid = grid;
        if (grid is not null)
        {
            grid.DataBindingComplete += OnGridChanged;
            grid.SelectionChanged += OnGridChanged;
            grid.PropertyChanged += OnGridPropertyChanged;
        }
        Recount();
    }

    public void Detach()
    {
        if (_grid is { } grid)
        {
            grid.DataBindingComplete -= OnGridChanged;
            grid.SelectionChanged -= OnGridChanged;
            grid.PropertyChanged -= OnGridPropertyChanged;
        }
        _grid = null;
    }

    /// <summary>Takes the selected count from a selection the grid does not know of (check boxes bound to the rows).</summary>
    public void ReportSelection(int count)
    {
        _reported = count;
        Recount();
    }

    private void OnGridChanged(object? sender, EventArgs e) => Recount();

    // The checkbox selection publishes its count on the grid.
    private void OnGridPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == GridRowSelection.SelectedCountProperty.PropertyName) Recount();
    }

    private void Recount()
    {
        var grid = _grid;
        int total = grid is null ? 0 : GridDataViewReader.GetVisibleItems(grid).Count;
        int selected = grid is null ? 0
            : _reported is { } reported ? reported
            : GridRowSelection.TryGetController(grid, out _) ? GridRowSelection.GetSelectedCount(grid)
            : grid.SelectedItems?.Count ?? 0;
        bool hadSelection = HasSelection;
        if (total != _total)
        {
            _total = total;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TotalRecordsText)));
        }
        if (selected != _selected)
        {
            _selected = selected;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedCountText)));
            if (hadSelection != HasSelection)
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HasSelection)));
        }
    }
}
