/*
 * Lets the user freeze and unfreeze the columns of a Telerik RadDataGrid from a list of
 * checkboxes. Setting AssociatedDataGrid rebuilds an observable list with one entry per grid
 * column and hooks the grid's column collection, so added and removed columns keep the list in
 * step. Ticking a box writes IsFrozen on that column and raises FrozenColumnsChanged. UnfreezeAll
 * works the other way: it clears every column first, then copies each column's state back into its
 * entry.
 */
using System.Collections.ObjectModel;
using Telerik.Maui.Controls;
using Telerik.Maui.Controls.DataGrid;

namespace VelriLio.Maui.DataGridKit.Controls;

public partial class FreezeColumnChooser : ContentView
{
    private readonly ObservableCollection<FreezeEntry> _entries = new();

    public event EventHandler? FrozenColumnsChanged;

    public FreezeColumnChooser()
    {
        InitializeComponent();

        // Style applied to the container itself, which exposes MinimumHeightRequest.
        Resources.Add((Style)Resources["MacRowContainerStyle"]);

        PART_Chooser.ItemsSource = _entries;
    }

    public static readonly BindableProperty AssociatedDataGridProperty =
        BindableProperty.Create(
            nameof(AssociatedDataGrid),
            typeof(RadDataGrid),
            typeof(FreezeColumnChooser),
            propertyChanged: OnAssociatedDataGridChanged);

    public RadDataGrid? AssociatedDataGrid
    {
        get => (RadDataGrid?)GetValue(AssociatedDataGridProperty);
        set => SetValue(AssociatedDataGridProperty, value);
    }

    private static void OnAssociatedDataGridChanged(
        BindableObject bindable, object? oldValue, object? newValue)
    {
        if (bindable is not FreezeColumnChooser chooser) return;

        // Detaching from the old grid before clearing stops its later column changes from editing
        // this list.
        if (oldValue is RadDataGrid oldGrid)
            oldGrid.Columns.CollectionChanged -= chooser.OnColumnsCollectionChanged;

        // Runs even when the new value is null, so removing the grid leaves the list empty.
        chooser._entries.Clear();

        if (newValue is RadDataGrid grid)
        {
            foreach (var column in grid.Columns)
                chooser._entries.Add(new FreezeEntry(column));

            grid.Columns.CollectionChanged += chooser.OnColumnsCollectionChanged;
        }
    }

    private void OnColumnsCollectionChanged(
        object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        if (e.OldItems != null)
        {
            foreach (var item in e.OldItems)
            {
                if (item is DataGridColumn column)
                {
                    // Walks backward so RemoveAt does not shift indexes still to be visited. Every
                    // entry for that column is removed, not just the first.
                    for (int i = _entries.Count - 1; i >= 0; i--)
                        if (_entries[i].Column == column)
                            _entries.RemoveAt(i);
                }
            }
        }

        if (e.NewItems != null)
        {
            foreach (var item in e.NewItems)
            {
                // New columns are appended at the end whatever their position in the grid. A Reset
                // carries neither item list, so it changes nothing here.
                if (item is DataGridColumn column)
                    _entries.Add(new FreezeEntry(column));
            }
        }
    }

    public void UnfreezeAll()
    {
        foreach (var entry in _entries)
        {
            entry.Column.IsFrozen = false;
            // The box is refreshed only where its value differs. The event is raised once after
            // the loop, even if nothing was frozen.
            entry.SyncFromColumn();
        }
        FrozenColumnsChanged?.Invoke(this, EventArgs.Empty);
    }

    private void OnCheckedChanged(object? sender, IsCheckedChangedEventArgs e)
    {
        if (sender is RadCheckBox box && box.BindingContext is FreezeEntry entry)
        {
            // Reads entry.IsChecked rather than the event arguments. The comparison lets the event
            // fire only when the column's frozen state actually changes.
            if (entry.Column.IsFrozen != entry.IsChecked)
            {
                entry.Column.IsFrozen = entry.IsChecked;
                FrozenColumnsChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// IsChecked is a copy of IsFrozen taken at construction. It stays in step only through the
    /// chooser's handlers, not by listening to the column.
    /// </summary>
    private sealed class FreezeEntry : System.ComponentModel.INotifyPropertyChanged
    {
        private bool _isChecked;

        public FreezeEntry(DataGridColumn column)
        {
            Column = column;
            _isChecked = column.IsFrozen;
            // A null, empty or whitespace header shows the placeholder text.
            Header = string.IsNullOrWhiteSpace(column.HeaderText)
                ? "(unnamed column)"
                : column.HeaderText;
        }

        public DataGridColumn Column { get; }
        public string Header { get; }

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                if (_isChecked == value) return;
                _isChecked = value;
                OnPropertyChanged();
            }
        }

        public void SyncFromColumn()
        {
            // Sets the field directly and names IsChecked explicitly, because CallerMemberName
            // would otherwise supply this method's name.
            if (_isChecked == Column.IsFrozen) return;
            _isChecked = Column.IsFrozen;
            OnPropertyChanged(nameof(IsChecked));
        }

        public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;

        private void OnPropertyChanged(
            [System.Runtime.CompilerServices.CallerMemberName] string? propertyName = null)
            => PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
    }
}
