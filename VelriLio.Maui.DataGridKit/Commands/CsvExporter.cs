using System.Data;
using System.Text;
using CommunityToolkit.Maui.Storage;
using Microsoft.Maui.ApplicationModel;
using Telerik.Maui.Controls;
using Telerik.Maui.Controls.DataGrid;
using VelriLio.Maui.DataGridKit.Selection;

namespace VelriLio.Maui.DataGridKit.Commands;

/// <summary>
/// Exports the contents of a <see cref="RadDataGrid"/> to a CSV file and saves it
/// via <see cref="IFileSaver"/> (CommunityToolkit.Maui), which shows the platform
/// "Save As" picker on Desktop and opens the native share sheet on Mobile.
///
/// Usage:
///   await CsvExporter.RunAsync(grid, "Export_Completed.csv");
/// </summary>
public static class CsvExporter
{
    // ----- Public API ------------------------------------------------------

    public static IFileSaver? FileSaverOverride { get; set; }

    /// <summary>
    /// Builds a CSV string from the grid's visible columns and all filtered/sorted/grouped rows,
    /// then saves it via <see cref="CommunityToolkit.Maui.Storage.IFileSaver"/> which shows
    /// the platform "Save As" picker on Desktop and opens the native share sheet on Mobile.
    /// </summary>
    /// <param name="grid">The grid to export.</param>
    /// <param name="suggestedFileName">
    /// Suggested filename including extension, e.g. <c>"Export_Completed_20260515.csv"</c>.
    /// If it already ends with <c>.csv</c> the extension is not doubled.
    /// </param>
    /// <param name="ct">Cancellation token; checked between records on the background thread.</param>
    /// <returns>
    /// A task that completes when the user has finished (or cancelled) the save/share flow.
    /// </returns>
    public static async Task RunAsync(
        RadDataGrid grid,
        string suggestedFileName,
        CancellationToken ct = default)
    {
        // Null grid fails here on the caller's thread, before any background work or dialog is
        // started.
        ArgumentNullException.ThrowIfNull(grid);

        // Empty or whitespace names fall back to a default so the save dialog always gets a usable
        // name.
        if (string.IsNullOrWhiteSpace(suggestedFileName))
            suggestedFileName = "export.csv";

        // Case-insensitive check, so "Report.CSV" stays as is while "Report" becomes "Report.csv".
        if (!suggestedFileName.EndsWith(".csv", StringComparison.OrdinalIgnoreCase))
            suggestedFileName += ".csv";

        // Build off the UI thread — CSV construction can be slow for large grids.
        var stream = await Task.Run(() => BuildCsv(grid, ct), ct).ConfigureAwait(false);
        // Cancellation that arrives after the build finishes still stops the export before the
        // save dialog opens.
        ct.ThrowIfCancellationRequested();

        // The override lets a host or test substitute the saver; when it is null the toolkit
        // default is used.
        var saver = FileSaverOverride ?? FileSaver.Default;
        // The picker or share sheet must run on the main thread; an unsuccessful save result is
        // raised as an exception to the caller.
        var result = await MainThread.InvokeOnMainThreadAsync(
                () => saver.SaveAsync(string.Empty, suggestedFileName, stream, ct))
            .ConfigureAwait(false);
        result.EnsureSuccess();
    }

    // ----- CSV construction -----------------------------------------------

    private static MemoryStream BuildCsv(RadDataGrid grid, CancellationToken ct)
    {
        // 1. Collect visible columns in display order.
        var visibleColumns = grid.Columns
            .Where(c => c.IsVisible && (!string.IsNullOrWhiteSpace(c.HeaderText) || !string.IsNullOrWhiteSpace(GridCellReader.GetPropertyName(c))))
            .ToList();

        // Rows are built in one in-memory string, so memory grows with row count times column
        // count.
        var sb = new StringBuilder();

        // 2. Header row.
        sb.AppendLine(string.Join(",", visibleColumns.Select(
            c => Escape(string.IsNullOrWhiteSpace(c.HeaderText)
                ? GridCellReader.GetPropertyName(c) ?? string.Empty
                : c.HeaderText))));

        // 3. Data rows (full filtered/sorted set, not just the loaded page). The DataView
        //    excludes group rows, so a grouped grid still exports via the leaf path.
        var items = GridDataViewReader.TryGetDataViewLeaves(grid)
                    ?? GridDataViewReader.EnumerateLeafItems(grid.ItemsSource as System.Collections.IEnumerable).ToList();

        // The DataView leaves are preferred so the export matches what the grid shows; the raw
        // ItemsSource is only the fallback.
        foreach (var item in items)
        {
            // Cancellation is checked once per record, so one very wide row is never interrupted
            // partway.
            ct.ThrowIfCancellationRequested();

            // A null item still writes an empty line, so the output keeps one line per item.
            if (item is null)
            {
                sb.AppendLine();
                continue;
            }

            // The type is read once per item and reused by the property cache for every column.
            var itemType  = item.GetType();
            // Capacity is set to the column count because every visible column adds exactly one
            // cell.
            var cellStrs  = new List<string>(visibleColumns.Count);

            foreach (var col in visibleColumns)
            {
                var propName = GridCellReader.GetPropertyName(col);
                // Columns without a bound property still add an empty cell, which keeps each row
                // aligned with the header.
                if (string.IsNullOrEmpty(propName))
                {
                    cellStrs.Add(string.Empty);
                    continue;
                }

                // Value types, DataRowView and descriptor items are all resolved through the
                // shared reader.
                var raw = GridCellReader.GetCellValue(item, itemType, propName);
                cellStrs.Add(Escape(FormatValue(raw)));
            }

            // Fields are joined with a comma; the embedded newline and quote cases are handled by
            // Escape.
            sb.AppendLine(string.Join(",", cellStrs));
        }

        // The UTF-8 BOM is prepended so spreadsheet apps detect the encoding of non-ASCII text.
        var bytes = Encoding.UTF8.GetPreamble()
                              .Concat(Encoding.UTF8.GetBytes(sb.ToString()))
                              .ToArray();
        // The stream starts at position 0, ready for the saver to read.
        return new MemoryStream(bytes);
    }

    // ----- Helpers ---------------------------------------------------------

    private static string FormatValue(object? value) => value switch
    {
        null            => string.Empty,
        DBNull          => string.Empty,
        bool b          => b.ToString(),
        DateTime d      => d.ToString("o"),
        DateTimeOffset d => d.ToString("o"),
        Enum e          => e.ToString(),
        _               => value.ToString() ?? string.Empty,
    };

    /// <summary>
    /// RFC 4180 escaping: wrap in double-quotes and double any embedded quotes
    /// when the value contains a comma, newline, or quote character.
    /// </summary>
    private static string Escape(string value) =>
        value.Contains(',') || value.Contains('"') || value.Contains('\n') || value.Contains('\r')
            ? "\"" + value.Replace("\"", "\"\"") + "\""
            : value;
}
