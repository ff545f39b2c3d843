// Stand-in for Telerik UI for MAUI (not served here): the data grid. It applies its filter, sort and
// group descriptors to ItemsSource in GetDataView(), keeps its selection and current cell, and routes
// cell taps through its commands.
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using Telerik.Maui.Controls.Data;
using Telerik.Maui.Controls.DataGrid;

namespace Telerik.Maui.Controls;

public class DataBindingCompleteEventArgs : EventArgs
{
}

public class RadDataGrid : ContentView
{
    public static readonly BindableProperty ItemsSourceProperty = Bp.Of<RadDataGrid, object?>(nameof(ItemsSource), null, BindingMode.OneWay,
        (b, o, n) => ((RadDataGrid)b).OnItemsSourceChanged(o, n));
    public static readonly BindableProperty SelectionModeProperty = Bp.Of<RadDataGrid, DataGridSelectionMode>(nameof(SelectionMode), DataGridSelectionMode.Single);
    public static readonly BindableProperty SelectionUnitProperty = Bp.Of<RadDataGrid, DataGridSelectionUnit>(nameof(SelectionUnit));
    public static readonly BindableProperty GroupingPanelItemTemplateProperty = Bp.Of<RadDataGrid, DataTemplate?>("GroupingPanelItemTemplate");
    public static readonly BindableProperty RowDetailsTemplateProperty = Bp.Of<RadDataGrid, DataTemplate?>(nameof(RowDetailsTemplate));

    DataViewCollection? _view;
    bool _dirty = true;
    bool _completePending;
    DataGridCellInfo? _currentCell;

    public RadDataGrid()
    {
        CommandService = new DataGridCommandService(this);
        Columns.CollectionChanged += (_, e) =>
        {
            foreach (var c in e.OldItems?.OfType<DataGridColumn>() ?? []) { c.DataGrid = null; c.Parent = null; }
            foreach (var c in e.NewItems?.OfType<DataGridColumn>() ?? []) { c.DataGrid = this; c.Parent = this; }
        };
        Commands.CollectionChanged += (_, e) => { foreach (var c in e.NewItems?.OfType<DataGridCommand>() ?? []) c.Owner = this; };
        FilterDescriptors.CollectionChanged += OnDescriptorsChanged;
        SortDescriptors.CollectionChanged += OnDescriptorsChanged;
        GroupDescriptors.CollectionChanged += OnDescriptorsChanged;
        SelectedItems.CollectionChanged += OnSelectionChanged;
        SelectedCells.CollectionChanged += OnSelectionChanged;
    }

    public object? ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
    public DataGridSelectionMode SelectionMode { get => (DataGridSelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
    public DataGridSelectionUnit SelectionUnit { get => (DataGridSelectionUnit)GetValue(SelectionUnitProperty); set => SetValue(SelectionUnitProperty, value); }
    /// <summary>Template of the details shown under a row (this grid draws no rows, so it is only kept).</summary>
    public DataTemplate? RowDetailsTemplate { get => (DataTemplate?)GetValue(RowDetailsTemplateProperty); set => SetValue(RowDetailsTemplateProperty, value); }

    public ObservableCollection<DataGridColumn> Columns { get; } = new();
    public ObservableCollection<FilterDescriptorBase> FilterDescriptors { get; } = new();
    public ObservableCollection<SortDescriptorBase> SortDescriptors { get; } = new();
    public ObservableCollection<GroupDescriptorBase> GroupDescriptors { get; } = new();
    public ObservableCollection<DataGridCommand> Commands { get; } = new();
    public DataGridCommandService CommandService { get; }

    /// <summary>Selected rows (SelectionUnit Row).</summary>
    public ObservableCollection<object> SelectedItems { get; } = new();
    /// <summary>Selected cells (SelectionUnit Cell).</summary>
    public ObservableCollection<DataGridCellInfo> SelectedCells { get; } = new();

    public DataGridSearchSettings SearchSettings { get; set; } = new();

    public DataGridCellInfo? CurrentCell => _currentCell;
    /// <summary>
    /// Plain CLR properties from here down, so no binding, style setter or change notification
    /// reaches them in this stub, unlike Telerik's grid, where they are bindable properties.
    /// </summary>
    public bool AutoExpandGroups { get; set; } = true;
    public bool AutoGenerateColumns { get; set; } = true;
    public bool CanUserResizeColumns { get; set; }
    public GridLinesVisibility GridLinesVisibility { get; set; }
    public DataTemplate? GroupHeaderTemplate { get; set; }
    public Style? RowBackgroundStyle { get; set; }
    public Style? AlternateRowBackgroundStyle { get; set; }
    public double RowHeight { get; set; }
    public bool ShowColumnFooters { get; set; }
    public bool ShowGroupFooters { get; set; }
    public bool ShowGroupHeaderAggregates { get; set; }
    public DataGridUserEditMode UserEditMode { get; set; }
    public DataGridUserFilterMode UserFilterMode { get; set; }
    public DataGridUserGroupMode UserGroupMode { get; set; }
    public DataGridUserSortMode UserSortMode { get; set; } = DataGridUserSortMode.Single;

    /// <summary>Raised (through the dispatcher) after the data view was processed again.</summary>
    public event EventHandler<DataBindingCompleteEventArgs>? DataBindingComplete;
    public event EventHandler<CurrentCellChangedEventArgs>? CurrentCellChanged;
    public event EventHandler<DataGridSelectionChangedEventArgs>? SelectionChanged;

    /// <summary>The items after filters, sorts and groups; processed again when anything changed.</summary>
    public DataViewCollection GetDataView()
    {
        if (_dirty || _view is null)
        {
            _dirty = false;
            var source = (ItemsSource as IEnumerable)?.Cast<object?>().Where(i => i is not null).Select(i => i!) ?? [];
            _view = new DataViewCollection(source, FilterDescriptors.ToList(), SortDescriptors.ToList(), GroupDescriptors.ToList(), AutoExpandGroups);
        }
        return _view;
    }

    public void SelectCell(DataGridCellInfo cell)
    {
        if (SelectionMode == DataGridSelectionMode.None || SelectedCells.Contains(cell)) return;
        if (SelectionMode == DataGridSelectionMode.Single) SelectedCells.Clear();
        SelectedCells.Add(cell);
    }

    public void SelectItem(object item)
    {
        if (SelectionMode == DataGridSelectionMode.None || SelectedItems.Contains(item)) return;
        if (SelectionMode == DataGridSelectionMode.Single) SelectedItems.Clear();
        SelectedItems.Add(item);
    }

    public void DeselectAll()
    {
        SelectedItems.Clear();
        SelectedCells.Clear();
    }

    /// <summary>Brings the item's row into view. This grid draws no rows (the host lists the data view), so there is nothing to scroll.</summary>
    public void ScrollItemIntoView(object item)
    {
    }

    public object CreateFilterTapContext(DataGridColumn column) => new FilterTapContext(column);

    internal void OnCellTap(DataGridCellInfo cell)
    {
        SetCurrentCell(cell);
        if (SelectionMode == DataGridSelectionMode.None) return;
        if (SelectionUnit == DataGridSelectionUnit.Cell)
        {
            if (SelectionMode == DataGridSelectionMode.Multiple && SelectedCells.Remove(cell)) return;
            SelectCell(cell);
        }
        else
        {
            if (SelectionMode == DataGridSelectionMode.Multiple && SelectedItems.Remove(cell.Item)) return;
            SelectItem(cell.Item);
        }
    }

    internal void ResetColumnFilter(DataGridColumn column)
    {
        var name = (column as DataGridTypedColumn)?.PropertyName;
        if (string.IsNullOrEmpty(name)) return;
        foreach (var d in FilterDescriptors.Where(d => d is TextFilterDescriptor t && t.PropertyName == name).ToList()) FilterDescriptors.Remove(d);
    }

    void SetCurrentCell(DataGridCellInfo? cell)
    {
        if (Equals(_currentCell, cell)) return;
        _currentCell = cell;
        OnPropertyChanged(nameof(CurrentCell));
        CurrentCellChanged?.Invoke(this, new CurrentCellChangedEventArgs(cell));
    }

    void OnSelectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        var removed = e.OldItems?.Cast<object>().ToList() ?? [];
        var added = e.NewItems?.Cast<object>().ToList() ?? [];
        SelectionChanged?.Invoke(this, new DataGridSelectionChangedEventArgs(removed, added));
    }

    void OnItemsSourceChanged(object? oldSource, object? newSource)
    {
        if (oldSource is INotifyCollectionChanged oldIncc) oldIncc.CollectionChanged -= OnSourceChanged;
        if (oldSource is IBindingList oldList) oldList.ListChanged -= OnSourceListChanged;
        if (newSource is INotifyCollectionChanged newIncc) newIncc.CollectionChanged += OnSourceChanged;
        else if (newSource is IBindingList newList) newList.ListChanged += OnSourceListChanged;
        // Every generated column is a DataGridTextColumn named after the property, and only when
        // Columns is still empty and the new source has a non-null item; Telerik's grid instead
        // picks the column kind from the property type, such as a date column for a DateTime
        // property.
        if (AutoGenerateColumns && Columns.Count == 0 && (newSource as IEnumerable)?.Cast<object?>().FirstOrDefault(i => i is not null) is { } first)
            foreach (PropertyDescriptor p in TypeDescriptor.GetProperties(first))
                Columns.Add(new DataGridTextColumn { PropertyName = p.Name, HeaderText = p.Name });
        DropGoneSelection();
        Invalidate();
    }

    void OnSourceChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        if (e.Action != NotifyCollectionChangedAction.Add) DropGoneSelection();
        Invalidate();
    }

    void OnSourceListChanged(object? sender, ListChangedEventArgs e)
    {
        if (e.ListChangedType is ListChangedType.ItemDeleted or ListChangedType.Reset) DropGoneSelection();
        Invalidate();
    }

    /// <summary>Selected rows and cells whose items left the source are no longer selected.</summary>
    void DropGoneSelection()
    {
        if (SelectedItems.Count == 0 && SelectedCells.Count == 0) return;
        var source = (ItemsSource as IEnumerable)?.Cast<object?>().ToHashSet() ?? [];
        foreach (var item in SelectedItems.Where(i => !source.Contains(i)).ToList()) SelectedItems.Remove(item);
        foreach (var cell in SelectedCells.Where(c => !source.Contains(c.Item)).ToList()) SelectedCells.Remove(cell);
    }

    void OnDescriptorsChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        foreach (var d in e.OldItems?.OfType<INotifyPropertyChanged>() ?? []) d.PropertyChanged -= OnDescriptorPropertyChanged;
        foreach (var d in e.NewItems?.OfType<INotifyPropertyChanged>() ?? []) d.PropertyChanged += OnDescriptorPropertyChanged;
        Invalidate();
    }

    void OnDescriptorPropertyChanged(object? sender, PropertyChangedEventArgs e) => Invalidate();

    /// <summary>Marks the view for processing and raises DataBindingComplete once the current work is done.</summary>
    void Invalidate()
    {
        _dirty = true;
        if (_completePending) return;
        _completePending = true;
        IDispatcher? dispatcher = null;
        try { dispatcher = Dispatcher; } catch (InvalidOperationException) { }
        if (dispatcher is null || !dispatcher.Dispatch(Complete)) Complete();
    }

    void Complete()
    {
        _completePending = false;
        DataBindingComplete?.Invoke(this, new DataBindingCompleteEventArgs());
    }
}
