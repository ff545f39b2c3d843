using System.Windows.Input;
using Microsoft.Maui.Controls;
using Telerik.Maui.Controls;
using Telerik.Maui.Controls.DataGrid;
using VelriLio.Maui.DataGridKit.Selection;

namespace VelriLio.Maui.DataGridKit.Interaction;

/// <summary>
/// Emitted when the user taps any data cell in a grid that has <see cref="GridCellTap.CommandProperty"/>
/// wired. Carries enough context for a consumer's handler to inspect the tapped item (and column)
/// without depending on Telerik's <see cref="DataGridCellInfo"/> directly.
/// </summary>
/// <param name="Grid">Source grid - gives the consumer access to <see cref="RadDataGrid.SelectedItems"/>,
/// the row-selection helpers, etc.</param>
/// <param name="Item">The row data item under the tap.</param>
/// <param name="Column">The column under the tap.</param>
/// <param name="ColumnKey">Stable id from <see cref="TelerikStateMapper.GetColumnKey"/>; consumers may
/// switch on this to vary behavior per column.</param>
public sealed record GridCellTapInfo(
    RadDataGrid Grid,
    object Item,
    DataGridColumn? Column,
    string? ColumnKey);

/// <summary>
/// Library-level attached property that wires a <see cref="ICommand"/> to fire when the user
/// taps any data cell in a <see cref="RadDataGrid"/>.
///
/// Setting the property installs a cell-tap command in the grid's <c>Commands</c> collection.
/// Double installation is guarded by a per-grid marker attached property; the hook reads the
/// current value of the attached command on every tap, so later rebinds take effect. The hook
/// runs the grid's default cell-tap behavior first, then invokes the consumer's command.
/// Taps on the selection-indicator column are skipped.
///
/// Usage:
/// <code>
/// &lt;telerik:RadDataGrid local:GridCellTap.Command="{Binding CellTapCommand}" ... /&gt;
/// </code>
/// </summary>
public static class GridCellTap
{
    public static readonly BindableProperty CommandProperty =
        BindableProperty.CreateAttached(
            "Command",
            typeof(ICommand),
            typeof(RadDataGrid),
            default(ICommand),
            propertyChanged: OnCommandChanged);

    public static ICommand? GetCommand(BindableObject bo) =>
        (ICommand?)bo.GetValue(CommandProperty);

    public static void SetCommand(BindableObject bo, ICommand? value) =>
        bo.SetValue(CommandProperty, value);

    private static void OnCommandChanged(BindableObject bindable, object? oldValue, object? newValue)
    {
        // Setting the property on anything other than a RadDataGrid is ignored silently.
        if (bindable is not RadDataGrid grid) return;
        // The hook reads the command afresh on every tap, so a later rebind needs no second hook;
        // without this marker each change would add another CellTap command and fire the
        // consumer's command repeatedly.
        if ((bool)grid.GetValue(HookInstalledProperty)) return;

        grid.Commands.Add(new CellTapHook(grid));
        // The marker is never cleared, so setting the command to null leaves the hook installed;
        // it then just returns after the default behavior.
        grid.SetValue(HookInstalledProperty, true);
    }

    private static readonly BindableProperty HookInstalledProperty =
        BindableProperty.CreateAttached(
            "HookInstalled",
            typeof(bool),
            typeof(RadDataGrid),
            false);

    private sealed class CellTapHook : DataGridCommand
    {
        private readonly RadDataGrid _grid;

        public CellTapHook(RadDataGrid grid)
        {
            _grid = grid;
            Id = DataGridCommandId.CellTap;
        }

        /// <summary>
        /// Gates only on the default cell-tap; the consumer's CanExecute is checked later with the
        /// built tap info.
        /// </summary>
        public override bool CanExecute(object? parameter) =>
            Owner.CommandService.CanExecuteDefaultCommand(DataGridCommandId.CellTap, parameter);

        public override void Execute(object? parameter)
        {
            // Default behavior runs first so selection has already changed when the consumer's
            // command sees the grid.
            Owner.CommandService.ExecuteDefaultCommand(DataGridCommandId.CellTap, parameter);

            if (parameter is not DataGridCellInfo cellInfo) return;
            // Taps without both a row item and a column skip the consumer command but still get
            // default handling.
            if (cellInfo.Item is null || cellInfo.Column is null) return;

            // Selection-indicator column has its own binding pattern (see GridRowSelection);
            // don't double-fire the cell-tap command for taps on it.
            if (GridRowSelection.IsSelectionColumn(cellInfo.Column)) return;

            // Read at tap time rather than cached, so rebinding takes effect immediately.
            var command = GridCellTap.GetCommand(_grid);
            if (command is null) return;

            var info = new GridCellTapInfo(_grid, cellInfo.Item, cellInfo.Column, TelerikStateMapper.GetColumnKey(cellInfo.Column));
            // The consumer command receives GridCellTapInfo, never the raw DataGridCellInfo.
            if (command.CanExecute(info)) command.Execute(info);
        }
    }
}
