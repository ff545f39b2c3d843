using Microsoft.Maui.ApplicationModel;
using Telerik.Maui.Controls;
using Telerik.Maui.Controls.DataGrid;
using VelriLio.Maui.DataGridKit.Controls;

namespace VelriLio.Maui.DataGridKit.Commands;

/// <summary>
/// Thin command facade over grid operations; each entry point checks its arguments before doing any
/// UI work.
/// </summary>
public static class GridCommands
{
    /// <summary>
    /// Invoked by <see cref="ExportToExcelAsync"/>. The host assigns the concrete
    /// Excel export pipeline at startup. Splitting routing into a settable delegate
    /// keeps the DataGridKit library free of any reference to which host
    /// implementation handles export.
    /// </summary>
    public static Func<RadDataGrid, string, CancellationToken, Task>? ExportHandler { get; set; }

    /// <summary>
    /// Clears all filters and resets every column's filter panel UI state for a grid.
    /// </summary>
    public static void ClearFilters(RadDataGrid grid)
    {
        // The null check runs on the calling thread, so a bad argument still throws there and not
        // on the dispatcher.
        ArgumentNullException.ThrowIfNull(grid);

        // On the UI thread the clear runs right away; from other threads it is queued and this
        // method returns before the clear happens.
        if (MainThread.IsMainThread)
        {
            ClearFiltersCore();
        }
        else
        {
            MainThread.BeginInvokeOnMainThread(ClearFiltersCore);
        }

        // Filter descriptors and column filter UI are only touched on the main thread.
        void ClearFiltersCore()
        {
            // Descriptors are cleared first; resetting only the panel state would leave the rows
            // filtered.
            grid.FilterDescriptors.Clear();

            // Every column is reset, including hidden ones, so no stale filter UI remains when a
            // column is shown again.
            foreach (var column in grid.Columns)
            {
                var context = grid.CreateFilterTapContext(column);
                grid.CommandService.ExecuteDefaultCommand(
                    DataGridCommandId.ResetColumnFilterState,
                    context);
            }
        }
    }

    /// <summary>
    /// Resets the grid's user-controllable settings and its persisted state to
    /// their defaults via <see cref="GridPersistenceManager"/>.
    /// </summary>
    public static Task ResetGridAsync(RadDataGrid grid, CancellationToken ct = default)
    {
        // This method only checks the argument; the reset itself is done by the persistence
        // manager.
        ArgumentNullException.ThrowIfNull(grid);
        return GridPersistenceManager.ResetToDefaultsAsync(grid, ct);
    }

    /// <summary>
    /// Exports <paramref name="grid"/> to <paramref name="suggestedFileName"/> using
    /// the host-registered export pipeline. Routes through
    /// <see cref="GridCommands.ExportHandler"/>; throws if no handler is registered
    /// so misconfiguration is loud at the call site.
    /// </summary>
    public static Task ExportToExcelAsync(
        RadDataGrid grid,
        string suggestedFileName,
        CancellationToken ct = default)
    {
        // Both arguments are checked before the handler lookup, so bad input is reported even when
        // no handler is set.
        ArgumentNullException.ThrowIfNull(grid);

        // Unlike the exporters, this entry point rejects blank names instead of defaulting them.
        if (string.IsNullOrWhiteSpace(suggestedFileName))
            throw new ArgumentException("suggestedFileName is required.", nameof(suggestedFileName));

        // The handler is read once, so a reassignment during the call cannot change which pipeline
        // runs.
        var handler = ExportHandler
            ?? throw new InvalidOperationException(
                $"{nameof(GridCommands)}.{nameof(ExportHandler)} is not registered. "
              + $"Set it in MauiProgram (or via builder.UseStigDataGridKit(...)) before calling {nameof(ExportToExcelAsync)}.");

        // The handler's task is returned directly, so its exceptions and cancellation reach the
        // caller.
        return handler(grid, suggestedFileName, ct);
    }

    /// <summary>
    /// Opens the column-chooser popup for the grid, with a "Show All" action.
    /// </summary>
    public static Task ShowColumnChooserAsync(RadDataGrid grid, string title = "Column Chooser")
    {
        ArgumentNullException.ThrowIfNull(grid);

        // The chooser is created before the popup so its ShowAll method can be bound as the popup
        // action.
        var chooser = new ColumnChooser { AssociatedDataGrid = grid };
        return ChooserPopup.ShowAsync(
            chooser,
            grid,
            title,
            new ChooserPopupAction("Show All", chooser.ShowAll));
    }

    /// <summary>
    /// Opens the freeze-columns popup for the grid, with an "Unfreeze All" action.
    /// </summary>
    public static Task ShowFreezeColumnsAsync(RadDataGrid grid, string title = "Freeze Columns")
    {
        ArgumentNullException.ThrowIfNull(grid);

        // Same pattern as the column chooser, with UnfreezeAll bound as the tray action.
        var chooser = new FreezeColumnChooser { AssociatedDataGrid = grid };
        return ChooserPopup.ShowAsync(
            chooser,
            grid,
            title,
            new ChooserPopupAction("Unfreeze All", chooser.UnfreezeAll));
    }

    /// <summary>
    /// Invoked by <see cref="ExportToCsvAsync"/>. The host registers the concrete
    /// CSV export pipeline so the library remains decoupled from specific export
    /// implementations.
    /// </summary>
    public static Func<RadDataGrid, string, CancellationToken, Task>? CsvExportHandler { get; set; }

    /// <summary>
    /// Exports <paramref name="grid"/> to a CSV file using the host-registered
    /// <see cref="CsvExportHandler"/>. Throws if no handler is registered so
    /// misconfiguration is caught at the call site.
    /// </summary>
    public static Task ExportToCsvAsync(
        RadDataGrid grid,
        string suggestedFileName,
        CancellationToken ct = default)
    {
        // Same checks as the Excel path; a blank name throws here even though CsvExporter could
        // default it.
        ArgumentNullException.ThrowIfNull(grid);

        if (string.IsNullOrWhiteSpace(suggestedFileName))
            throw new ArgumentException("suggestedFileName is required.", nameof(suggestedFileName));

        // Like the Excel path, a missing handler fails with a message that names the setting to
        // configure.
        var handler = CsvExportHandler
            ?? throw new InvalidOperationException(
                $"{nameof(GridCommands)}.{nameof(CsvExportHandler)} is not registered. "
              + $"Set it in MauiProgram (or via builder.UseStigDataGridKit(...)) before calling {nameof(ExportToCsvAsync)}.");

        return handler(grid, suggestedFileName, ct);
    }

    /// <summary>
    /// Opens the layout (column-profile) manager popup for the grid.
    /// Matches the chooser popup tray pattern.
    /// </summary>
    public static Task ShowLayoutManagerAsync(RadDataGrid grid, string title = "Manage Layouts")
    {
        ArgumentNullException.ThrowIfNull(grid);
        // A null action means this popup shows no extra tray button.
        return ChooserPopup.ShowAsync(new LayoutManagerChooser { AssociatedDataGrid = grid }, grid, title, null);
    }

    // ----- Multi-selection (selected-rows-on-export) -------------------------

    /// <summary>Selects every row in the grid.</summary>
    public static void SelectAll(RadDataGrid grid)
    {
        // Each selection command checks for null and then passes the call to GridRowSelection.
        if (grid is null) throw new ArgumentNullException(nameof(grid));
        Selection.GridRowSelection.SelectAll(grid);
    }

    /// <summary>Clears all selected rows on the grid without affecting sort/filter/group state.</summary>
    public static void ClearSelection(RadDataGrid grid)
    {
        if (grid is null) throw new ArgumentNullException(nameof(grid));
        Selection.GridRowSelection.ClearSelection(grid);
    }

    /// <summary>Inverts the grid's row selection.</summary>
    public static void InvertSelection(RadDataGrid grid)
    {
        if (grid is null) throw new ArgumentNullException(nameof(grid));
        Selection.GridRowSelection.InvertSelection(grid);
    }

    /// <summary>Returns the currently selected rows typed at <typeparamref name="T"/>.</summary>
    public static IReadOnlyList<T> GetSelectedRows<T>(RadDataGrid grid)
    {
        // Typing the rows is done by GridRowSelection; this method only checks the argument.
        if (grid is null) throw new ArgumentNullException(nameof(grid));
        return Selection.GridRowSelection.GetSelectedRows<T>(grid);
    }
}
