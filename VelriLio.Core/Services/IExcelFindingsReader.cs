using VelriLio.Core.Models;

namespace VelriLio.Core.Services;

/// <summary>
/// Opens an Excel workbook and exposes its tab names, column headers and finding rows.
/// </summary>
public interface IExcelFindingsReader
{
    /// <summary>
    /// Lists the workbook's worksheet names so a caller can pick one before reading headers or
    /// rows.
    /// </summary>
    Task<ExcelWorkbookInfo> GetWorkbookInfoAsync(string excelFilePath, CancellationToken cancellationToken = default);

    /// <summary>
    /// Reads the column headers of <paramref name="worksheetName"/> from the row at
    /// <paramref name="headerRowIndex"/>.
    /// </summary>
    Task<ExcelWorksheetHeaders> GetWorksheetHeadersAsync(string excelFilePath, string worksheetName, int headerRowIndex = 1, CancellationToken cancellationToken = default);

    /// <summary>
    /// Reads rows from <paramref name="worksheetName"/>, starting below
    /// <paramref name="headerRowIndex"/>, applying <paramref name="mapping"/>
    /// to build the canonical row set.
    /// </summary>
    Task<ExcelFindingsImport> ReadFindingsAsync(string excelFilePath, string worksheetName, int headerRowIndex, ExcelFindingsColumnMapping mapping, CancellationToken cancellationToken = default);
}
