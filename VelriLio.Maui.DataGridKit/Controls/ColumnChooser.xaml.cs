/*
 * Lists a RadDataGrid's columns, except the row-selection column, as checkable rows so the user
 * can show or hide each column. Setting AssociatedDataGrid unsubscribes from the previous grid,
 * rebuilds _entries (which backs PART_Chooser) and then follows the grid's column changes. A
 * checkbox toggle runs OnCheckedChanged, which copies the entry's IsChecked onto the column.
 * ShowAll and HideAll instead write the columns first and then push that state back into each
 * entry. SetAll always raises ColumnsChanged, while a toggle raises it only when a column's
 * visibility actually changes.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using VelriLio.Maui.DataGridKit.Selection;
using Telerik.Maui.Controls;
using Telerik.Maui.Controls.DataGrid;

namespace VelriLio.Maui.DataGridKit.Controls;

public partial class ColumnChooser : ContentView
{
    /// <summary>
    /// Every change of this property runs OnAssociatedDataGridChanged, the only place the chooser
    /// attaches to or detaches from a grid.
    /// </summary>
    public static readonly BindableProperty AssociatedDataGridProperty =
        BindableProperty.Create(
            nameof(AssociatedDataGrid),
            typeof(RadDataGrid),
            typeof(ColumnChooser),
            default(RadDataGrid),
            propertyChanged: OnAssociatedDataGridChanged);

    /// <summary>
    /// Starts in the grid's column order at attach time, but later additions are appended at the
    /// end rather than at their grid index.
    /// </summary>
    private readonly ObservableCollection<ColumnEntry> _entries = new();

    public ColumnChooser()
    {
        InitializeComponent();
        Resources.Add((Style)Resources["MacRowContainerStyle"]);
        PART_Chooser.ItemsSource = _entries;
    }

    public RadDataGrid? AssociatedDataGrid
    {
        get => (RadDataGrid?)GetValue(AssociatedDataGridProperty);
        set => SetValue(AssociatedDataGridProperty, value);
    }

    // Fires after the chooser flips any column's IsVisible.
    public event EventHandler? ColumnsChanged;

    private static void OnAssociatedDataGridChanged(BindableObject bindable, object? oldValue, object? newValue)
    {
        if (bindable is not ColumnChooser chooser)
        {
            return;
        }

        if (oldValue is RadDataGrid oldGrid)
        {
            // Detaching first stops the old grid's column changes from editing a list that now
            // belongs to the new grid.
            oldGrid.Columns.CollectionChanged -= chooser.OnColumnsCollectionChanged;
        }

        // Cleared even when the new value is null, so unsetting the grid leaves an empty list.
        chooser._entries.Clear();

        if (newValue is RadDataGrid newGrid)
        {
            foreach (var column in newGrid.Columns)
            {
                if (GridRowSelection.IsSelectionColumn(column))
                {
                    continue;
                }

                chooser._entries.Add(new ColumnEntry(column));
            }

            // Subscribed only after the snapshot above, so the handler sees only later changes.
            newGrid.Columns.CollectionChanged += chooser.OnColumnsCollectionChanged;
        }
    }

    // Keeps the entry list in sync when columns are added or removed at
    // runtime. The grid's own row-selection column (see GridRowSelection)
    // isn't a real data column and is never listed.
    private void OnColumnsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // A Reset carries no item lists, so the list is rebuilt from the sender; if the sender
        // isn't a column sequence, the list stays empty.
        if (e.Action == NotifyCollectionChangedAction.Reset)
        {
            _entries.Clear();
            if (sender is IEnumerable<DataGridColumn> columns)
            {
                foreach (var column in columns)
                {
                    if (!GridRowSelection.IsSelectionColumn(column))
                    {
                        _entries.Add(new ColumnEntry(column));
                    }
                }
            }

            return;
        }

        if (e.OldItems is not null)
        {
            foreach (var item in e.OldItems)
            {
                if (item is DataGridColumn column)
                {
                    // Walking backwards lets RemoveAt run without skipping the following entry,
                    // and drops every entry that refers to this column.
                    for (int i = _entries.Count - 1; i >= 0; i--)
                    {
                        if (_entries[i].Column == column)
                        {
                            _entries.RemoveAt(i);
                        }
                    }
                }
            }
        }

        // A Replace or Move fills both lists, so it ends up as a removal followed by an append at
        // the end.
        if (e.NewItems is not null)
        {
            foreach (var item in e.NewItems)
            {
                if (item is DataGridColumn column && !GridRowSelection.IsSelectionColumn(column))
                {
                    _entries.Add(new ColumnEntry(column));
                }
            }
        }
    }

    // Mirrors one DataGridColumn's header and IsVisible state for one row of
    // the chooser list.
    private sealed class ColumnEntry : INotifyPropertyChanged
    {
        private bool _isChecked;

        public ColumnEntry(DataGridColumn column)
        {
            Column = column;
            _isChecked = column.IsVisible;
            Header = string.IsNullOrWhiteSpace(column.HeaderText) ? "(unnamed column)" : column.HeaderText;
        }

        public DataGridColumn Column { get; }

        public string Header { get; }

        /// <summary>
        /// The setter only updates the entry and notifies bindings; the column itself is changed in
        /// OnCheckedChanged.
        /// </summary>
        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                if (_isChecked == value)
                {
                    return;
                }

                _isChecked = value;
                OnPropertyChanged();
            }
        }

        // Called after a bulk show/hide (ShowAll/HideAll) flips the underlying
        // column directly, so the row's checkbox reflects the new state.
        public void SyncFromColumn()
        {
            if (_isChecked == Column.IsVisible)
            {
                return;
            }

            _isChecked = Column.IsVisible;
            // The field is written directly, so the name is passed explicitly; otherwise
            // CallerMemberName would supply SyncFromColumn.
            OnPropertyChanged(nameof(IsChecked));
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string? propertyName = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    public void ShowAll()
        => SetAll(true);

    public void HideAll()
        => SetAll(false);

    private void SetAll(bool visible)
    {
        // Only listed entries are touched, so the row-selection column keeps its visibility.
        foreach (var entry in _entries)
        {
            entry.Column.IsVisible = visible;
            entry.SyncFromColumn();
        }

        // Raised once per call, even when nothing changed or the list is empty.
        ColumnsChanged?.Invoke(this, EventArgs.Empty);
    }

    private void OnCheckedChanged(object? sender, IsCheckedChangedEventArgs e)
    {
        if (sender is not RadCheckBox checkBox || checkBox.BindingContext is not ColumnEntry entry)
        {
            return;
        }

        // When the entry already matches its column, as after SetAll has synced it, nothing is
        // written and no extra ColumnsChanged is raised.
        if (entry.Column.IsVisible != entry.IsChecked)
        {
            entry.Column.IsVisible = entry.IsChecked;
            ColumnsChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
