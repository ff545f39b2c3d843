using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Maui.ApplicationModel;

using Telerik.Documents.Common.Model;
using Telerik.Documents.Media;
using Telerik.Documents.Spreadsheet.FormatProviders.OpenXml.Xlsx;
using Telerik.Documents.Spreadsheet.Model;
using Telerik.Maui.Controls;
using Telerik.Maui.Controls.DataGrid;
using Telerik.Maui.Data;
using CommunityToolkit.Maui.Storage;
using VelriLio.Maui.DataGridKit.Selection;
using Color = Telerik.Documents.Media.Color;

namespace VelriLio.Maui.DataGridKit.Commands;

/// <summary>
/// Builds a styled xlsx workbook from the grid, with one header row and then either flat banded
/// rows or outlined group sections.
/// </summary>
public static class TelerikSpreadProcessingExporter
{
    // Excel maximum characters per cell. Text longer than this is SPLIT across wrapped rows
    // (no data loss) rather than truncated.
    private const int ExcelMaxCellChars = 32_767;
    /// <summary>
    /// The note's length is subtracted from the chunk size, so a chunk plus the note still fits in
    /// one cell.
    /// </summary>
    private const string ContinuationNote = " […continued in next row]";

    // Static read-only objects prevent per-cell allocation in the hot write loops.
    private static readonly PatternFill HeaderFill =
        new PatternFill(PatternType.Solid,
            new ThemableColor(Color.FromArgb(255, 173, 216, 230)),
            new ThemableColor(Color.FromArgb(255, 173, 216, 230)));

    /// <summary>
    /// The fills are shared static instances; they are only read and applied to cells, never
    /// changed.
    /// </summary>
    private static readonly PatternFill AlternateRowFill =
        new PatternFill(PatternType.Solid,
            new ThemableColor(Color.FromArgb(255, 235, 245, 251)),
            new ThemableColor(Color.FromArgb(255, 235, 245, 251)));

    // Lighter tint for group header rows so they stand out from both plain and alternate data rows.
    private static readonly PatternFill GroupHeaderFill =
        new PatternFill(PatternType.Solid,
            new ThemableColor(Color.FromArgb(255, 214, 228, 240)),
            new ThemableColor(Color.FromArgb(255, 214, 228, 240)));

    /// <summary>
    /// This lets a host or test substitute the saver; when it is null, FileSaver.Default is used.
    /// </summary>
    public static IFileSaver? FileSaverOverride { get; set; }

    public static async Task RunAsync(RadDataGrid grid, string suggestedFileName, CancellationToken ct = default)
    {
        // A null grid throws before any work is started on the thread pool.
        if (grid is null)
            throw new ArgumentNullException(nameof(grid));

        // Blank names fall back to a default, and a missing ".xlsx" is appended without doubling
        // it.
        if (string.IsNullOrWhiteSpace(suggestedFileName))
            suggestedFileName = "export.xlsx";

        if (!suggestedFileName.EndsWith(".xlsx", StringComparison.OrdinalIgnoreCase))
            suggestedFileName += ".xlsx";

        // Build workbook off the UI thread. The resulting Workbook graph is
        // self-contained (strings/numbers), so the main thread can serialize it later.
        var workbook = await Task.Run(() => BuildWorkbook(grid, ct), ct).ConfigureAwait(false);
        // Cancellation that arrives after the build finishes stops the export before the workbook
        // is serialized.
        ct.ThrowIfCancellationRequested();

        // Serialize off the UI thread: XlsxFormatProvider.Export(Workbook, Stream) is a
        // pure synchronous .NET call (no native renderer needed). Only the share-sheet
        // dialog below needs the main thread.
        var xlsxStream = await Task.Run(() =>
        {
            // The stream is not disposed here because the saver reads it after this lambda
            // returns.
            var ms = new MemoryStream();

            var exportProvider = new XlsxFormatProvider();
            exportProvider.Export(workbook, ms);

            // The saver reads from the current position, so the stream is rewound after export.
            ms.Position = 0;

            return ms;
        }, ct).ConfigureAwait(false);
        // A cancellation during serialization stops the export before the save dialog is shown.
        ct.ThrowIfCancellationRequested();

        var saver = FileSaverOverride ?? FileSaver.Default;

        // An unsuccessful save result is raised as an exception to the caller.
        var result = await MainThread.InvokeOnMainThreadAsync(
            () => saver.SaveAsync(suggestedFileName, xlsxStream, ct)).ConfigureAwait(false);
        result.EnsureSuccess();
    }

    // -------------------------------------------------------------------------
    // Workbook construction (header + data, and group sections when grouped)
    // -------------------------------------------------------------------------

    private static Workbook BuildWorkbook(RadDataGrid grid, CancellationToken ct)
    {
        // A single worksheet is used; all rows go onto it.
        var workbook = new Workbook();
        var sheet = workbook.Worksheets.Add();

        // Columns whose AutomationId is "ExcludeFromExport" are skipped here only; the CSV export
        // does not apply this filter.
        var visibleColumns = grid.Columns
            .Where(c => c.IsVisible &&
                        (c.AutomationId != "ExcludeFromExport") &&
                        (!string.IsNullOrWhiteSpace(c.HeaderText) || !string.IsNullOrWhiteSpace(GridCellReader.GetPropertyName(c))))
            .ToList();

        // 1. Header row (bold + header fill).
        for (int c = 0; c < visibleColumns.Count; c++)
        {
            // Header names fall back to the property name, then to a 1-based label such as "Column
            // 3".
            var col = visibleColumns[c];
            var headerText = string.IsNullOrWhiteSpace(col.HeaderText)
                             ? (GridCellReader.GetPropertyName(col) ?? $"Column {c + 1}")
                             : col.HeaderText;

            // Row 0 is the header row, and column c follows the visible display order.
            CellSelection cell = sheet.Cells[0, c];
            SetStringValue(cell, headerText);
            cell.SetIsBold(true);
        }

        // A guard for zero columns, where the range end would be -1.
        if (visibleColumns.Count > 0)
            sheet.Cells[0, 0, 0, visibleColumns.Count - 1].SetFill(HeaderFill);

        // 2. Data rows — flat (leaf items only) or hierarchical (grouped).
        //    IsGrouped lives on the DATA-VIEW HIERARCHY LEVEL, not on RadDataGrid; a flat grid's
        //    view has one group-less level. Wrapped in try/catch because the view may be absent.
        bool isGrouped = false;
        // Any failure reading the view gives the flat path.
        try { isGrouped = GridDataViewReader.GetTopLevelGroupCount(grid) > 0; }
        catch { /* no view reachable — treat as flat */ }

        int rowIndex = 1; // Row 0 is the header row.

        if (isGrouped)
        {
            // Keep group header rows ABOVE their rows so they stay visible if the user
            // collapses the group — matches GroupHeaderFill intent and avoids Excel
            // collapsing the header out of view during export.
            try { sheet.GroupingProperties.SummaryRowIsBelow = false; }
            catch { /* write-only API on some TPC versions — safe to ignore */ }

            // Top-level items of the data view (groups); nothing is written when no view is available.
            System.Collections.IEnumerable? groupedItems = null;
            // If the view cannot be read, groupedItems stays null and WriteGrouped writes no rows.
            try
            {
                var dataView = grid.GetDataView();
                groupedItems = dataView?.Items;
            }
            catch { /* no view available */ }

            // rowIndex is passed by ref so the recursion keeps one running sheet row across nested
            // groups.
            WriteGrouped(sheet, groupedItems, visibleColumns, ref rowIndex, ct);
        }
        else
        {
            // The displayed (filtered/sorted) leaf set from the DataView, authoritative.
            var leafItems = GridDataViewReader.TryGetDataViewLeaves(grid)
                            ?? GridDataViewReader.EnumerateLeafItems(grid.ItemsSource as System.Collections.IEnumerable).ToList();

            // The ordinal counts null items too, so banding follows the item's position in the
            // data.
            int leafOrdinal = 0;
            foreach (var item in leafItems)
            {
                ct.ThrowIfCancellationRequested();
                // A null item leaves one blank sheet row, which keeps the row positions matching
                // the items.
                if (item is null)
                {
                    rowIndex++;
                    leafOrdinal++;
                    continue;
                }
                // consumed is 1 unless a text value over the cell limit was split across several
                // rows.
                int consumed = WriteRecord(sheet, rowIndex, item, visibleColumns);
                // Shade the leaf ordinal (NOT the sheet row, which shifts under multi-line
                // wrapping) so banding stays stable with long HTML SAN rows.
                if (leafOrdinal % 2 == 1 && visibleColumns.Count > 0)
                    sheet.Cells[rowIndex, 0, rowIndex + consumed - 1, visibleColumns.Count - 1].SetFill(AlternateRowFill);
                // For example, a value of 70,000 characters is split into 3 chunks, so the next
                // item starts 3 rows lower.
                rowIndex += consumed; // a SAN row with a very long HTML body consumes 1+ sheet rows
                leafOrdinal++;
            }
        }

        // Auto-fit only columns the user actually sees.
        if (visibleColumns.Count > 0)
        {
            // Column width failures are swallowed because they only affect appearance; the data is
            // already written.
            try
            {
                // AutoFitWidth reads every row to size to the longest cell, which on a
                // paged grid can stall export for MINUTES. Fit accurately for small sets;
                // for large sets estimate width from the header text instead.
                int dataRowCount = rowIndex - 1;
                ApplyColumnWidths(sheet, visibleColumns, dataRowCount);
            }
            catch
            {
                // Column width API varies across TPC builds; degrade gracefully (cosmetic only).
            }
        }

        return workbook;
    }

    /// <summary>
    /// Above this row count a per-column <c>AutoFitWidth()</c> reads every row to size to the
    /// longest cell, which can take very long. Accurate column widths are cosmetic; not worth
    /// blocking Save As.
    /// </summary>
    private const int AutoFitRowLimit = 2000;

    /// <summary>
    /// Above <see cref="AutoFitRowLimit"/> rows, estimate each column width from its
    /// HEADER TEXT instead of paying the host AutoFitWidth pass. Cosmetic only:
    /// the user can widen any column.
    /// </summary>
    private static void ApplyColumnWidths(Worksheet sheet, List<DataGridColumn> visibleColumns, int dataRows)
    {
        // A limit of 2000 rows: at or below it, the exact auto-fit is used.
        if (dataRows <= AutoFitRowLimit)
        {
            // This fits all visible columns together as one range.
            sheet.Columns[0, visibleColumns.Count - 1].AutoFitWidth();
            return;
        }

        // This is an estimate from the header text only; data longer than the header may be
        // clipped visually.
        for (int c = 0; c < visibleColumns.Count; c++)
        {
            var col = visibleColumns[c];
            // An empty HeaderText is not null, so it gives the minimum width instead of falling
            // back to the property name.
            var headerText = col.HeaderText ?? GridCellReader.GetPropertyName(col) ?? string.Empty;
            // For example, a 10-character header gives 10*7+24 = 94, kept between 64 and 300.
            double width = Math.Clamp(headerText.Length * 7.0 + 24.0, 64.0, 300.0);
            sheet.Columns[c].SetWidth(new ColumnWidth(width, isCustom: true));
        }
    }

    /// <summary>
    /// Recursively writes grouped items. Group-header rows span all visible columns and
    /// are written ABOVE their child rows (SummaryRowIsBelow = false in the caller).
    /// Sheet.Rows.Group uses OOXML outline grouping so Excel shows expand/collapse controls.
    /// </summary>
    private static void WriteGrouped(
        Worksheet sheet,
        System.Collections.IEnumerable? items,
        List<DataGridColumn> visibleColumns,
        ref int rowIndex,
        CancellationToken ct)
    {
        // A null view writes nothing and leaves rowIndex unchanged.
        if (items is null) return;

        foreach (var raw in items)
        {
            ct.ThrowIfCancellationRequested();
            // Null entries are skipped here, unlike the flat path, so they take no sheet row.
            if (raw is null) continue;

            // IDataGroup is the common base for both IDataValueGroup and IDataObjectGroup.
            if (raw is IDataGroup group)
            {
                var keyValue  = GetGroupKey(group);
                // The count covers leaf items under the group, including nested subgroups, and
                // does not count group headers.
                int childCount = GridDataViewReader.EnumerateLeafItems(group.ChildItems).Count();

                // Group header row: "<key> (<count>)" in bold, GroupHeaderFill across
                // all visible columns.
                CellSelection headerCell = sheet.Cells[rowIndex, 0];
                // For example, a group with key "Open" and 12 leaves shows "Open (12)".
                SetStringValue(headerCell, $"{keyValue} ({childCount})");
                headerCell.SetIsBold(true);

                if (visibleColumns.Count > 0)
                    sheet.Cells[rowIndex, 0, rowIndex, visibleColumns.Count - 1].SetFill(GroupHeaderFill);

                // Child rows start on the row below the header, so the header itself stays outside
                // the outline range.
                rowIndex++;

                // The start row is captured before the recursion, which advances rowIndex past all
                // children.
                int groupStart = rowIndex;
                WriteGrouped(sheet, group.ChildItems, visibleColumns, ref rowIndex, ct);
                int groupEnd = rowIndex - 1;

                // Outline-group the child rows so Excel collapses/expands them on demand.
                // Guarded for groups that wrote no child rows.
                if (groupEnd >= groupStart)
                {
                    // Nested groups call Group on inner ranges too, so inner groups get deeper
                    // outline levels.
                    try { sheet.Rows[groupStart, groupEnd].Group(); }
                    catch { /* row-grouping API absent on some TPC builds — data still present */ }
                }
            }
            else
            {
                // Leaf rows inside groups get no alternate fill; banding only applies on the flat
                // path.
                int consumed = WriteRecord(sheet, rowIndex, raw, visibleColumns);
                rowIndex += consumed;
            }
        }
    }

    /// <summary>Writes one data row for a leaf item across the visible columns.</summary>
    private static int WriteRecord(Worksheet sheet, int rowIndex, object item, List<DataGridColumn> visibleColumns)
    {
        // The type is read once per item for the reflection path.
        var itemType = item.GetType();

        // Resolve property names + DataTable column ordinals once per column set (cached
        // per-thread) so the cell loop below does an array index instead of a
        // `col.PropertyName` virtual call and a column lookup per cell.
        var propNames = PropertyNamesFor(visibleColumns);

        // Word-wrap support: when a cell value is longer than Excel's 32,767-char limit, it is
        // SPLIT across consecutive sheet rows (continuation rows) starting at rowIndex so the
        // full content is written with no data loss. Returns the number of sheet rows consumed
        // for this logical item (1 normally, more when wrapping occurred).
        int consumed = 1;

        // Only DataRowView items use ordinal indexing; other items read values by property name.
        int[]? ordinals = item is DataRowView drv ? OrdinalsFor(drv, propNames) : null;
        for (int c = 0; c < visibleColumns.Count; c++)
        {
            // Names stay aligned with the columns by index, and null marks an unbound column,
            // which is left blank.
            var propName = propNames[c];
            if (string.IsNullOrEmpty(propName))
                continue;

            object? value;
            if (ordinals is not null)
            {
                var ord = ordinals[c];
                // An ordinal of -1 means the table lacks that column, so the cell stays empty.
                value = ord >= 0 ? ((DataRowView)item)[ord] : null;
            }
            else
            {
                value = GridCellReader.GetCellValue(item, itemType, propName);
            }

            // Only strings are split; other values are written to a single cell.
            if (value is string s && s.Length > ExcelMaxCellChars)
            {
                // Word-wrap: split the oversized value across wrapped continuation rows.
                var wrapped = SplitForExcel(s);
                // Continuation rows are written in this column only; the other columns in those
                // rows stay blank.
                for (int r = 0; r < wrapped.Length; r++)
                {
                    SetStringValue(sheet.Cells[rowIndex + r, c], wrapped[r]);
                }
                // The item uses as many rows as its longest split value needs.
                if (wrapped.Length > consumed)
                    consumed = wrapped.Length;
            }
            else
            {
                // Values that fit are always written on the item's first row.
                SetCellValue(sheet.Cells[rowIndex, c], value);
            }
        }

        return consumed;
    }

    // -------------------------------------------------------------------------
    // Per-thread caches for property names and DataTable ordinals
    // -------------------------------------------------------------------------

    // A single export session reuses one visibleColumns list and identical per-item
    // property-name / DataTable-ordinal resolution. Cache them per-thread, invalidated by
    // reference identity / Table identity. [ThreadStatic]: BuildWorkbook runs on a worker thread.
    [ThreadStatic] private static List<DataGridColumn>? _cachedColumns;
    /// <summary>
    /// These caches are per thread, so concurrent exports on other threads do not share them.
    /// </summary>
    [ThreadStatic] private static string[]? _cachedPropNames;
    /// <summary>
    /// Ordinals are tied to one DataTable; a row from a different table rebuilds them.
    /// </summary>
    [ThreadStatic] private static DataTable? _cachedTable;
    [ThreadStatic] private static string[]? _cachedOrdinalNames;
    [ThreadStatic] private static int[]? _cachedOrdinals;

    private static string[] PropertyNamesFor(List<DataGridColumn> visibleColumns)
    {
        // The check is by reference, so each export's new column list always recomputes the names.
        if (ReferenceEquals(_cachedColumns, visibleColumns) && _cachedPropNames is not null)
            return _cachedPropNames;

        // Unbound columns store null here despite the non-null assertion, and callers test for
        // empty.
        var names = new string[visibleColumns.Count];
        for (int i = 0; i < visibleColumns.Count; i++)
            names[i] = GridCellReader.GetPropertyName(visibleColumns[i])!;

        _cachedColumns = visibleColumns;
        _cachedPropNames = names;
        return names;
    }

    /// <summary>
    /// The cache checks the table and the array length, since a column list with a different count
    /// would misindex.
    /// </summary>
    private static int[] OrdinalsFor(DataRowView row, string[] propNames)
    {
        var table = row.Row.Table;
        // The ordinals are reused only for the same table and the same property-name array.
        if (ReferenceEquals(_cachedTable, table) && ReferenceEquals(_cachedOrdinalNames, propNames) &&
            _cachedOrdinals is { Length: var n } && n == propNames.Length)
            return _cachedOrdinals;

        var ordinals = new int[propNames.Length];
        for (int i = 0; i < propNames.Length; i++)
        {
            var pn = propNames[i];
            // A name that is missing from the table maps to -1 instead of throwing.
            ordinals[i] = !string.IsNullOrEmpty(pn) && table.Columns.Contains(pn)
                ? table.Columns[pn]!.Ordinal
                : -1;
        }

        _cachedTable = table;
        _cachedOrdinalNames = propNames;
        _cachedOrdinals = ordinals;
        return ordinals;
    }

    // -------------------------------------------------------------------------
    // IDataGroup helpers
    // -------------------------------------------------------------------------

    private static object? GetGroupKey(object group) =>
        group.GetType().GetProperty("Key")?.GetValue(group);

    // -------------------------------------------------------------------------
    // Cell value helpers
    // -------------------------------------------------------------------------

    private static void SetCellValue(CellSelection cell, object? value)
    {
        // Null and DBNull leave the cell untouched, so it stays empty.
        switch (value)
        {
            case null:
            case DBNull:
                break;

            // Strings are stored as text, so values like "00123" keep their leading zeros.
            case string s:
                SetStringValue(cell, s);
                break;

            case bool b:
                cell.SetValue(b);
                break;

            case DateTime dt:
                cell.SetValue(dt);
                break;

            // The offset is dropped: the value is converted to local time first.
            case DateTimeOffset dto:
                cell.SetValue(dto.LocalDateTime);
                break;

            // Enums are written as their names, not their underlying numbers.
            case Enum enumVal:
                SetStringValue(cell, enumVal.ToString());
                break;

            default:
                // Convertible values that are not numbers, such as non-numeric strings, fall back
                // to text through the catch.
                if (value is IConvertible)
                {
                    // The invariant culture is used so the conversion does not depend on the
                    // device locale.
                    try   { cell.SetValue(Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture)); }
                    catch { SetStringValue(cell, value.ToString() ?? string.Empty); }
                }
                else
                {
                    SetStringValue(cell, value.ToString() ?? string.Empty);
                }
                break;
        }
    }

    // Use SetValueAsText so the text is stored as-is without type inference.
    private static void SetStringValue(CellSelection cell, string text) =>
        cell.SetValueAsText(text ?? string.Empty);

    /// <summary>
    /// Splits text that exceeds Excel's 32,767-char cell maximum into a sequence of chunks, each
    /// within the limit, so the full content can be written across consecutive (wrapped) rows
    /// with no data loss. A short continuation note is appended to non-final chunks. Chunks are
    /// cut on the raw character boundary.
    /// </summary>
    private static string[] SplitForExcel(string text)
    {
        // The chunk size is the cell limit minus the note length, so a chunk with its note is
        // exactly 32,767 characters.
        int chunkSize = ExcelMaxCellChars - ContinuationNote.Length;
        // This is a ceiling division: 70,000 characters with chunks of about 32,743 gives 3
        // chunks.
        int total = (text.Length + chunkSize - 1) / chunkSize;
        var chunks = new string[total];

        for (int i = 0; i < total; i++)
        {
            int start = i * chunkSize;
            // The last chunk takes whatever characters remain.
            int len = Math.Min(chunkSize, text.Length - start);
            // The cut can fall inside a surrogate pair or a word, because it splits on a raw
            // character count.
            var segment = text.Substring(start, len);

            // Only non-final chunks carry the continuation note so the last row ends cleanly.
            chunks[i] = i < total - 1 ? segment + ContinuationNote : segment;
        }
        // Callers only pass text longer than the limit, so the result always has at least two
        // chunks.
        return chunks;
    }

}
