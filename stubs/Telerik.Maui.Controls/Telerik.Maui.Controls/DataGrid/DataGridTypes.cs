// Stand-in for Telerik UI for MAUI (not served here): data grid enums, cell info, commands, search settings, appearances.
using System.Windows.Input;
using Telerik.Maui.Data;

namespace Telerik.Maui.Controls.DataGrid;

public enum DataGridSelectionMode { None, Single, Multiple }
public enum DataGridSelectionUnit { Row, Cell }
public enum DataGridColumnSizeMode { Fixed, Auto, Stretch }
public enum DataGridUserEditMode { None, Cell }
public enum DataGridUserFilterMode { Auto, Enabled, Disabled }
public enum DataGridUserGroupMode { Auto, Enabled, Disabled }
public enum DataGridUserSortMode { None, Single, Multiple }
public enum DataGridSearchPanelVisibilityMode { Hidden, AlwaysVisible, ShownWhenSearchIsActive }
public enum DataGridSearchTrigger { TextChanged, Completed }
public enum DataGridSearchTextMatchMode { Contains, StartsWith }
public enum GridLinesVisibility { None, Horizontal, Vertical, Both }
public enum DataGridCommandId { CellTap, ResetColumnFilterState }

/// <summary>A cell: its row item and its column.</summary>
public sealed class DataGridCellInfo
{
    public DataGridCellInfo(object item, DataGridColumn column) { Item = item; Column = column; }

    public object Item { get; }
    public DataGridColumn Column { get; }

    public override bool Equals(object? obj) => obj is DataGridCellInfo o && Equals(o.Item, Item) && ReferenceEquals(o.Column, Column);
    public override int GetHashCode() => HashCode.Combine(Item, Column);
}

public class CurrentCellChangedEventArgs : EventArgs
{
    public CurrentCellChangedEventArgs(DataGridCellInfo? newCell) { NewCurrentCell = newCell; }

    public DataGridCellInfo? NewCurrentCell { get; }
}

public class DataGridSelectionChangedEventArgs : EventArgs
{
    public DataGridSelectionChangedEventArgs(IList<object> removedItems, IList<object> addedItems) { RemovedItems = removedItems; AddedItems = addedItems; }

    public IList<object> RemovedItems { get; }
    public IList<object> AddedItems { get; }
}

/// <summary>The context of a column's filter UI (what ResetColumnFilterState acts on).</summary>
public sealed class FilterTapContext
{
    internal FilterTapContext(DataGridColumn column) => Column = column;

    public DataGridColumn Column { get; }
}

/// <summary>
/// A command the application adds to RadDataGrid.Commands to take over a grid action (its Id);
/// it may run the grid's own action through Owner.CommandService.
/// </summary>
public abstract class DataGridCommand : ICommand
{
    public DataGridCommandId Id { get; set; }
    public RadDataGrid Owner { get; internal set; } = null!;

    public event EventHandler? CanExecuteChanged;

    public virtual bool CanExecute(object? parameter) => true;
    public abstract void Execute(object? parameter);
}

/// <summary>Runs grid actions: the application's commands for an Id first, the grid's default action otherwise.</summary>
public sealed class DataGridCommandService
{
    readonly RadDataGrid _grid;
    bool _routing, _defaultRan;

    internal DataGridCommandService(RadDataGrid grid) => _grid = grid;

    /// <summary>Runs the action <paramref name="id"/>: each application command with that Id that can execute, else the default.</summary>
    public void ExecuteCommand(DataGridCommandId id, object? parameter)
    {
        var commands = _grid.Commands.Where(c => c.Id == id && c.CanExecute(parameter)).ToList();
        if (commands.Count == 0) { ExecuteDefaultCommand(id, parameter); return; }
        _routing = true;
        _defaultRan = false;
        try
        {
            // Several hooks may each call the default action; it runs once per routed action.
            foreach (var c in commands) c.Execute(parameter);
        }
        finally { _routing = false; }
    }

    public bool CanExecuteDefaultCommand(DataGridCommandId id, object? parameter) => id switch
    {
        DataGridCommandId.CellTap => parameter is DataGridCellInfo,
        DataGridCommandId.ResetColumnFilterState => parameter is FilterTapContext,
        _ => false,
    };

    public void ExecuteDefaultCommand(DataGridCommandId id, object? parameter)
    {
        if (_routing)
        {
            if (_defaultRan) return;
            _defaultRan = true;
        }
        switch (id)
        {
            case DataGridCommandId.CellTap when parameter is DataGridCellInfo cell:
                _grid.OnCellTap(cell);
                break;
            case DataGridCommandId.ResetColumnFilterState when parameter is FilterTapContext context:
                _grid.ResetColumnFilter(context.Column);
                break;
        }
    }
}

/// <summary>Search panel settings.</summary>
public class DataGridSearchSettings : BindableObject
{
    public static readonly BindableProperty ApplyFilterProperty = Bp.Of<DataGridSearchSettings, bool>(nameof(ApplyFilter));
    public static readonly BindableProperty TextMatchModeProperty = Bp.Of<DataGridSearchSettings, DataGridSearchTextMatchMode>(nameof(TextMatchMode));

    public bool ApplyFilter { get => (bool)GetValue(ApplyFilterProperty); set => SetValue(ApplyFilterProperty, value); }
    public DataGridSearchTextMatchMode TextMatchMode { get => (DataGridSearchTextMatchMode)GetValue(TextMatchModeProperty); set => SetValue(TextMatchModeProperty, value); }
    public DataGridSearchPanelVisibilityMode SearchPanelVisibilityMode { get; set; }
    public DataGridSearchTrigger SearchTrigger { get; set; }
}

/// <summary>Binding context of a group header.</summary>
public class GroupHeaderContext
{
    public GroupHeaderContext(IDataGroup group, bool isExpanded) { Group = group; IsExpanded = isExpanded; }

    public IDataGroup Group { get; }
    public bool IsExpanded { get; }
}

/// <summary>The panel that shows the grid's group descriptors; RemoveCommand removes one.</summary>
public class DataGridGroupingPanel : ContentView
{
    public ICommand RemoveCommand => new Command<Data.GroupDescriptorBase>(d => (Parent as RadDataGrid)?.GroupDescriptors.Remove(d));
}

/// <summary>Appearance of a bordered grid part (cells, rows, headers), the target of the grid's styles.</summary>
public class DataGridBorderAppearance : BindableObject
{
    public static readonly BindableProperty BackgroundColorProperty = Bp.Of<DataGridBorderAppearance, Color?>(nameof(BackgroundColor));
    public static readonly BindableProperty BorderColorProperty = Bp.Of<DataGridBorderAppearance, Color?>(nameof(BorderColor));
    public static readonly BindableProperty BorderThicknessProperty = Bp.Of<DataGridBorderAppearance, Thickness>(nameof(BorderThickness));

    public Color? BackgroundColor { get => (Color?)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
    public Color? BorderColor { get => (Color?)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
    public Thickness BorderThickness { get => (Thickness)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
}

public class DataGridCellDecorationAppearance : DataGridBorderAppearance { }
public class DataGridRowBackgroundAppearance : DataGridBorderAppearance { }
public class DataGridColumnHeaderAppearance : DataGridBorderAppearance { }
