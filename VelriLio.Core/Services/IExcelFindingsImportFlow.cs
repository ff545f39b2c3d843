using VelriLio.Core.Models;

namespace VelriLio.Core.Services;

/// <summary>
/// End-to-end Excel findings import: selects the worksheet and header row,
/// maps the columns and reads the finding rows.
/// </summary>
public interface IExcelFindingsImportFlow
{
    /// <summary>
    /// Runs the import. Returns the read result on success, or null when the
    /// import is canceled or cannot be completed.
    /// </summary>
    Task<ExcelFindingsImport?> ImportAsync(
        string excelFilePath,
        int headerRowIndex = 1,
        CancellationToken cancellationToken = default);
}
