/*
 * Runs the Excel findings import as a fixed chain of awaited steps. The reader supplies worksheet
 * names and header cells, the dialog service asks for each choice, and the finished column mapping
 * goes back to the reader, which reads the rows. A null answer from any dialog is a cancel, and it
 * ends the import with a null result; an empty header row does the same.
 */
using VelriLio.Core.Models;

namespace VelriLio.Core.Services;

/// <summary>
/// Excel findings import: the user picks the worksheet (asked only when there are several), the
/// header row and the column of each field; the rows are then read with that mapping.
/// </summary>
public sealed class ExcelFindingsImportFlow : IExcelFindingsImportFlow
{
    private const string NoColumn = "(none)";
    private const int MaxHeaderRow = 100;

    private readonly IExcelFindingsReader _reader;
    private readonly ISelectionDialogService _dialogs;

    public ExcelFindingsImportFlow(IExcelFindingsReader reader, ISelectionDialogService dialogs)
    {
        _reader = reader;
        _dialogs = dialogs;
    }

    public async Task<ExcelFindingsImport?> ImportAsync(string excelFilePath, int headerRowIndex = 1, CancellationToken cancellationToken = default)
    {
        var sheets = (await _reader.GetWorkbookInfoAsync(excelFilePath, cancellationToken)).WorksheetNames;
        // With exactly one worksheet no dialog opens, and with none the sheet stays null, so the
        // import stops before asking anything else.
        var sheet = sheets.Count == 1
            ? sheets[0]
            : sheets.Count == 0 ? null : await _dialogs.PickOneAsync("Select Worksheet", sheets, "Which worksheet holds the findings?", cancellationToken);
        if (sheet is null)
            return null;

        // The caller's headerRowIndex is only the starting value offered; 1 and MaxHeaderRow (100)
        // are passed as the bounds of the choice.
        var headerRow = await _dialogs.PickHeaderRowIndexAsync("Header Row", headerRowIndex, 1, MaxHeaderRow, cancellationToken);
        if (headerRow is null)
            return null;

        var headers = (await _reader.GetWorksheetHeadersAsync(excelFilePath, sheet, headerRow.Value, cancellationToken)).Headers;
        if (headers.Count == 0)
            return null;

        var vulnIdHeader = await _dialogs.PickOneAsync("Vuln ID Column", headers, "Which column identifies the rule?", cancellationToken);
        if (vulnIdHeader is null)
            return null;
        // The choices are the enum's own names, so Enum.Parse in the mapping below always receives
        // a name it can parse.
        var vulnIdType = await _dialogs.PickOneAsync("Vuln ID Type", Enum.GetNames<ExcelVulnIdType>(), $"What does \"{vulnIdHeader}\" hold?", cancellationToken);
        if (vulnIdType is null)
            return null;
        var statusHeader = await _dialogs.PickOneAsync("Status Column", headers, null, cancellationToken);
        if (statusHeader is null)
            return null;

        // Finding details and comments may stay unmapped.
        var optional = headers.Prepend(NoColumn).ToList();
        var detailsHeader = await _dialogs.PickOneAsync("Finding Details Column", optional, null, cancellationToken);
        if (detailsHeader is null)
            return null;
        var commentsHeader = await _dialogs.PickOneAsync("Comments Column", optional, null, cancellationToken);
        if (commentsHeader is null)
            return null;

        // Picking "(none)" for an optional column is stored as an empty header name.
        var mapping = new ExcelFindingsColumnMapping
        {
            VulnIdType = Enum.Parse<ExcelVulnIdType>(vulnIdType),
            VulnIdHeader = vulnIdHeader,
            StatusHeader = statusHeader,
            FindingDetailsHeader = detailsHeader == NoColumn ? string.Empty : detailsHeader,
            CommentsHeader = commentsHeader == NoColumn ? string.Empty : commentsHeader,
        };
        // The reader gets the same sheet and header row the headers came from, so the mapped names
        // match its columns.
        return await _reader.ReadFindingsAsync(excelFilePath, sheet, headerRow.Value, mapping, cancellationToken);
    }
}
