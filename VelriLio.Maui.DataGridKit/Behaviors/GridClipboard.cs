/*
 * Adds clipboard copying and shift-click rectangular range selection to a data grid, with one
 * Controller per grid held in a weak table. Cell taps reach the Controller through a replacement
 * CellTap command, the app's HandleAppCellTap, or the CurrentCellChanged event. A plain tap sets
 * the anchor, and a shift tap builds the row and column lists of a rectangle. Context menu items
 * turn the current cell, the rectangle, a row or the whole grid into tab-separated text with
 * quoted fields. That text goes to the clipboard through a single retrying setter.
 */
using System.Data;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using VelriLio.Maui.DataGridKit.Selection;
using Telerik.Maui.Controls;
using Telerik.Maui.Controls.DataGrid;

namespace VelriLio.Maui.DataGridKit.Behaviors;

/// <summary>
/// Adds clipboard copy (cell, rectangular range, row, whole grid) to a grid through a
/// context menu with Ctrl+C and Ctrl+Shift+C shortcuts.
///
/// Call <c>Attach</c> for a grid; opt out with <c>behaviors:GridClipboard.IsEnabled="False"</c>.
///
/// Semantics: plain tap selects one cell and sets the range anchor. Shift+tap
/// extends a rectangular range from the anchor; plain tap clears it. Range copy
/// reads the dataview; the highlight is skipped for very large ranges.
/// </summary>
public static class GridClipboard
{
    public static readonly BindableProperty IsEnabledProperty =
        BindableProperty.CreateAttached(
            "IsEnabled", typeof(bool), typeof(GridClipboard), true,
            BindingMode.OneWay, null, propertyChanged: null);

    public static bool GetIsEnabled(BindableObject bo) => (bool)bo.GetValue(IsEnabledProperty);
    public static void SetIsEnabled(BindableObject bo, bool value) => bo.SetValue(IsEnabledProperty, value);

    /// <summary>
    /// Entries are keyed weakly, so a controller does not keep its grid alive, and each grid gets
    /// at most one controller.
    /// </summary>
    private static readonly ConditionalWeakTable<RadDataGrid, Controller> _controllers = new();

    public static void Attach(RadDataGrid grid)
    {
        // IsEnabled is read only here; changing it after Attach has run neither attaches nor
        // detaches anything.
        if (!GetIsEnabled(grid)) return;
        if (_controllers.TryGetValue(grid, out _)) return;
        _controllers.Add(grid, new Controller(grid));
        Diag($"attached (key={GridPersistence.GetKey(grid)})");
    }

    /// <summary>
    /// Called from the app's own cell-tap handling. Returns true when the tap extended a range.
    /// </summary>
    public static bool HandleAppCellTap(RadDataGrid grid, DataGridCellInfo cell)
    {
        // A tap with no item or column, or on a grid that was never attached, returns false and
        // leaves the anchor and range untouched.
        if (cell?.Item is null || cell.Column is null) return false;
        if (!_controllers.TryGetValue(grid, out var controller)) return false;
        // A shift tap that cannot build a range, for example with no anchor yet, falls through and
        // becomes the new anchor.
        if (GridInput.IsShiftPressed() && controller.TryExtendRange(cell)) return true;
        controller.OnPlainTap(cell);
        return false;
    }

    /// <summary>
    /// Copies the entire grid (header + every row in current sort/filter order) to the clipboard.
    /// </summary>
    public static async Task<int> CopyAllAsync(RadDataGrid grid)
    {
        if (grid is null) return 0;

        // Range indexes use the same column list, so copied columns and highlighted columns line
        // up.
        var columns = CopyableColumns(grid);
        if (columns.Count == 0) return 0;

        var rows = GridDataViewReader.GetVisibleItems(grid);
        var sb = new StringBuilder();
        // The header line comes first, and each data row is prefixed with a newline, so 3 rows
        // give 4 lines with no trailing newline.
        sb.AppendJoin('\t', columns.Select(c => Escape(HeaderText(c)) ?? ""));
        foreach (var row in rows)
        {
            sb.Append('\n');
            // Non-typed columns give null from CellText, which becomes an empty field so every
            // line keeps the same column count.
            sb.AppendJoin('\t', columns.Select(c => Escape(CellText(row, c)) ?? ""));
        }
        await SetClipboardAsync(sb.ToString());
        Diag($"copy all: {rows.Count} rows x {columns.Count} columns");
        // The row count is returned even if both clipboard attempts failed, because
        // SetClipboardAsync only logs failures.
        return rows.Count;
    }

    /// <summary>
    /// A blank header falls back to the bound property name, or to an empty string for columns that
    /// are not typed.
    /// </summary>
    private static string HeaderText(DataGridColumn column)
        => string.IsNullOrWhiteSpace(column.HeaderText)
            ? (column as DataGridTypedColumn)?.PropertyName ?? ""
            : column.HeaderText;

    /// <summary>
    /// Columns stay in grid order; hidden columns and the row-selection checkbox column are never
    /// copied.
    /// </summary>
    private static List<DataGridColumn> CopyableColumns(RadDataGrid grid)
        => grid.Columns.OfType<DataGridColumn>()
            .Where(c => c.IsVisible && !GridRowSelection.IsSelectionColumn(c))
            .ToList();

    /// <summary>
    /// Sets the clipboard text; if that throws, waits briefly and tries once more.
    /// </summary>
    private static async Task SetClipboardAsync(string text)
    {
        try { await Clipboard.Default.SetTextAsync(text); }
        catch (Exception ex)
        {
            Diag("clipboard set failed, retrying: " + ex.Message);
            await Task.Delay(100);
            // The second failure is only logged, so callers cannot tell whether the clipboard
            // changed.
            try { await Clipboard.Default.SetTextAsync(text); }
            catch (Exception ex2) { Diag("clipboard retry failed: " + ex2.Message); }
        }
    }

    private static string? CellText(object item, DataGridColumn column)
    {
        var prop = (column as DataGridTypedColumn)?.PropertyName;
        // Null means the column has no bound property, and callers use it to tell "not copyable"
        // apart from an empty value.
        if (string.IsNullOrEmpty(prop)) return null;
        try
        {
            // For DataRowView items, a property name missing from the table yields an empty string
            // instead of throwing.
            if (item is DataRowView rv)
                return rv.Row.Table.Columns.Contains(prop) ? rv[prop]?.ToString() ?? "" : "";
            // Other items are read by reflection on a public instance property; a missing property
            // or a null value gives "", and any getter exception is caught below.
            var pi = item.GetType().GetProperty(prop, BindingFlags.Public | BindingFlags.Instance);
            return pi?.GetValue(item)?.ToString() ?? "";
        }
        catch { return ""; }
    }

    private static string? Escape(string? value)
    {
        if (value is null) return null;
        // A field is quoted only if it contains a tab, line break or quote, and inner quotes are
        // doubled, so x"y becomes "x""y". Null passes through for callers to handle.
        return value.IndexOfAny(new[] { '\t', '\n', '\r', '"' }) < 0
            ? value
            : "\"" + value.Replace("\"", "\"\"") + "\"";
    }

    /// <summary>
    /// Appends a timestamped line to a log file in the temp folder and swallows every exception, so
    /// logging can never break a copy or tap.
    /// </summary>
    internal static void Diag(string message)
    {
        try
        {
            var line = $"{DateTime.Now:HH:mm:ss.fff} {message}{Environment.NewLine}";
            File.AppendAllText(Path.Combine(Path.GetTempPath(), "datagridkit-diag.log"), line);
        }
        catch { }
    }

    private sealed class Controller
    {
        private readonly RadDataGrid _grid;
        private DataGridCellInfo? _lastTappedCell;
        /// <summary>
        /// _rangeRows and _rangeColumns are set and cleared together; non-null means a rectangle
        /// exists and Ctrl+C copies it.
        /// </summary>
        private List<object>? _rangeRows;
        private List<DataGridColumn>? _rangeColumns;
        private bool _commandRegistered;
        /// <summary>
        /// True only while the default CellTap command runs, so the CurrentCellChanged it raises is
        /// not processed a second time.
        /// </summary>
        private bool _tapHandledByCommand;
        /// <summary>
        /// Marks that the grid's selection mode and unit were switched for highlighting and must be
        /// restored from the saved fields.
        /// </summary>
        private bool _nativeRangeActive;
        private DataGridSelectionMode _savedSelectionMode;
        private DataGridSelectionUnit _savedSelectionUnit;
        private const int MaxVisualCells = 2500;

        public Controller(RadDataGrid grid)
        {
            _grid = grid;

            // Loaded can fire more than once, and RegisterCommand's flag keeps a single command in
            // the grid's Commands.
            if (grid.IsLoaded) RegisterCommand();
            else grid.Loaded += (_, _) => RegisterCommand();

            grid.CurrentCellChanged += OnCurrentCellChanged;
            grid.HandlerChanged += (_, _) => HookPlatformKeyboard();
            HookPlatformKeyboard();

            var copy = new MenuFlyoutItem { Text = "Copy" };
            copy.Clicked += async (_, _) => await CopySelectionAsync();
            copy.KeyboardAccelerators.Add(new KeyboardAccelerator
            {
                Modifiers = KeyboardAcceleratorModifiers.Ctrl,
                Key = "C",
            });

            var copyRange = new MenuFlyoutItem { Text = "Copy Range" };
            copyRange.Clicked += async (_, _) => await CopyRangeAsync();
            copyRange.KeyboardAccelerators.Add(new KeyboardAccelerator
            {
                Modifiers = KeyboardAcceleratorModifiers.Ctrl | KeyboardAcceleratorModifiers.Shift,
                Key = "C",
            });

            var copyRow = new MenuFlyoutItem { Text = "Copy Row" };
            copyRow.Clicked += async (_, _) => await CopyRowAsync();

            var copyAll = new MenuFlyoutItem { Text = "Copy All" };
            copyAll.Clicked += async (_, _) => await GridClipboard.CopyAllAsync(_grid);

            var menu = new MenuFlyout();
            menu.Add(copy);
            menu.Add(copyRange);
            menu.Add(copyRow);
            menu.Add(copyAll);

            // This sets the grid's context flyout to this menu; only Copy and Copy Range have
            // keyboard shortcuts.
            FlyoutBase.SetContextFlyout(grid, menu);
        }

        private void RegisterCommand()
        {
            if (_commandRegistered) return;
            _commandRegistered = true;
            _grid.Commands.Add(new CellTapCommand(this));
        }

        private void OnCurrentCellChanged(object? sender, CurrentCellChangedEventArgs? e)
        {
            var cell = e?.NewCurrentCell;
            if (cell?.Item is null || cell.Column is null) return;

            var shift = GridInput.IsShiftPressed();
            // Shift state is read first, but a tap already handled by CellTapCommand is ignored
            // here.
            if (_tapHandledByCommand) return;

            if (shift)
            {
                if (!TryExtendRange(cell)) OnPlainTap(cell);
            }
            else
            {
                OnPlainTap(cell);
            }
        }

        /// <summary>Single click: new range anchor, clear highlighted range.</summary>
        public void OnPlainTap(DataGridCellInfo cell)
        {
            _lastTappedCell = cell;
            ClearRange();
        }

        /// <summary>Shift+click: rectangular block from anchor through cell.</summary>
        public bool TryExtendRange(DataGridCellInfo cell)
        {
            var anchor = _lastTappedCell;
            if (anchor?.Item is null || anchor.Column is null ||
                cell.Item is null || cell.Column is null)
                return false;

            // Positions come from the visible items in current sort and filter order, so the
            // rectangle follows what the user sees.
            var rows = GridDataViewReader.GetVisibleItems(_grid);
            var r0 = IndexOf(rows, anchor.Item);
            var r1 = IndexOf(rows, cell.Item);
            var cols = CopyableColumns(_grid);
            var c0 = cols.IndexOf(anchor.Column);
            var c1 = cols.IndexOf(cell.Column);
            // A filtered-out row or hidden column gives -1, and the method returns false without
            // changing the existing range.
            if (r0 < 0 || r1 < 0 || c0 < 0 || c1 < 0) return false;

            // Min and Abs make the direction irrelevant: anchor row 5, col 3 and target row 2, col
            // 1 give rows 2–5 (Skip 2, Take 4) and GetRange(1, 3) for columns 1–3.
            _rangeRows = rows
                .Skip(Math.Min(r0, r1))
                .Take(Math.Abs(r1 - r0) + 1)
                .ToList();
            _rangeColumns = cols.GetRange(Math.Min(c0, c1), Math.Abs(c1 - c0) + 1);
            ApplyRangeHighlight();
            return true;
        }

        private void ApplyRangeHighlight()
        {
            if (_rangeRows is null || _rangeColumns is null) return;
            // The original mode and unit are saved only on first activation, so later extends do
            // not overwrite them with Cell and Multiple.
            if (!_nativeRangeActive)
            {
                _savedSelectionMode = _grid.SelectionMode;
                _savedSelectionUnit = _grid.SelectionUnit;
                _nativeRangeActive = true;
            }

            _grid.SelectionUnit = DataGridSelectionUnit.Cell;
            _grid.SelectionMode = DataGridSelectionMode.Multiple;
            _grid.DeselectAll();

            // Cap visuals so huge rectangles stay responsive.
            var visualCells = _rangeRows.Count * _rangeColumns.Count;
            // For example, 100 rows × 30 columns = 3000 cells exceeds 2500, so nothing is
            // highlighted, yet the range lists stay set and copying still covers them.
            if (visualCells > MaxVisualCells)
            {
                GridClipboard.Diag(
                    $"range visuals skipped ({visualCells} cells > {MaxVisualCells}); copy still covers all");
                return;
            }

            foreach (var row in _rangeRows)
                foreach (var column in _rangeColumns)
                    _grid.SelectCell(new DataGridCellInfo(row, column));
        }

        private void ClearRange()
        {
            _rangeRows = null;
            _rangeColumns = null;
            // The selection settings are restored only if highlighting changed them; otherwise the
            // user's own selection is left alone.
            if (!_nativeRangeActive) return;

            _nativeRangeActive = false;
            _grid.DeselectAll();
            _grid.SelectionUnit = _savedSelectionUnit;
            _grid.SelectionMode = _savedSelectionMode;
        }

        private void HookPlatformKeyboard()
        {
        }

        /// <summary>
        /// Ctrl+C target: the highlighted rectangle if there is one, else the current
        /// cell, or the last single tap when the grid has no current cell.
        /// </summary>
        private Task CopySelectionAsync()
            => _rangeRows is not null ? CopyRangeAsync() : CopyCellAsync();

        /// <summary>
        /// The grid's current cell takes precedence over the stored anchor.
        /// </summary>
        private DataGridCellInfo? TargetCell => _grid.CurrentCell ?? _lastTappedCell;

        private async Task CopyCellAsync()
        {
            var cell = TargetCell;
            if (cell?.Item is null || cell.Column is null) return;
            var text = GridClipboard.CellText(cell.Item, cell.Column);
            // A single cell is copied unescaped; a null result from a non-typed column leaves the
            // clipboard unchanged, but an empty value is still copied.
            if (text != null) await GridClipboard.SetClipboardAsync(text);
        }

        private async Task CopyRowAsync()
        {
            // Without any target cell, the first selected item is used instead.
            var item = TargetCell?.Item ?? _grid.SelectedItems?.OfType<object>().FirstOrDefault();
            if (item is null) return;
            // Unlike CopyAll and range copy, non-typed columns are dropped rather than kept as
            // empty fields.
            var cells = GridClipboard.CopyableColumns(_grid)
                .Select(c => GridClipboard.Escape(GridClipboard.CellText(item, c)))
                .Where(t => t != null);
            var text = string.Join("\t", cells!);
            if (text.Length > 0) await GridClipboard.SetClipboardAsync(text);
        }

        private async Task CopyRangeAsync()
        {
            if (_rangeRows is null || _rangeColumns is null)
            {
                // With no rectangle, Copy Range behaves like a single-cell copy.
                await CopyCellAsync();
                return;
            }

            var sb = new StringBuilder();
            var first = true;
            foreach (var row in _rangeRows)
            {
                if (!first) sb.Append('\n');
                first = false;
                sb.AppendJoin('\t', _rangeColumns
                    .Select(c => GridClipboard.Escape(GridClipboard.CellText(row, c)) ?? ""));
            }

            // No header is written; a 1×1 range whose value is empty produces no text and leaves
            // the clipboard unchanged.
            if (sb.Length > 0)
                await GridClipboard.SetClipboardAsync(sb.ToString());
        }

        private static int IndexOf(IReadOnlyList<object> list, object item)
        {
            // Equality goes through object.Equals, so the first item equal by value matches, not
            // only the same instance.
            for (var i = 0; i < list.Count; i++)
                if (Equals(list[i], item)) return i;
            return -1;
        }

        private sealed class CellTapCommand : DataGridCommand
        {
            private readonly Controller _owner;

            public CellTapCommand(Controller owner)
            {
                _owner = owner;
                // Registering with the CellTap id replaces the grid's default tap handling, which
                // Execute then calls itself.
                Id = DataGridCommandId.CellTap;
            }

            public override bool CanExecute(object parameter) => true;

            public override void Execute(object parameter)
            {
                if (parameter is DataGridCellInfo cell)
                {
                    // A successful shift extend returns before the default command, so the grid
                    // does not move the current cell or reset the selection.
                    if (GridInput.IsShiftPressed() && _owner.TryExtendRange(cell))
                        return; // highlight drawn; skip native selection churn

                    _owner.OnPlainTap(cell);
                }

                // The flag makes OnCurrentCellChanged skip the change the default command raises,
                // and finally clears it even if that command throws.
                _owner._tapHandledByCommand = true;
                try
                {
                    Owner.CommandService.ExecuteDefaultCommand(DataGridCommandId.CellTap, parameter);
                }
                finally
                {
                    _owner._tapHandledByCommand = false;
                }
            }
        }
    }
}
