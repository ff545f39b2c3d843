namespace VelriLio.Core.Models;

/// <summary>
/// Contains metadata about a selected findings workbook.
/// </summary>
public sealed class ExcelWorkbookInfo
{
    public string FilePath { get; init; } = string.Empty;
    public IReadOnlyList<string> WorksheetNames { get; init; } = Array.Empty<string>();
}

/// <summary>
/// Contains the header row and normalized headers for a selected worksheet.
/// </summary>
public sealed class ExcelWorksheetHeaders
{
    public string WorksheetName { get; init; } = string.Empty;
    /// <summary>
    /// Defaults to 1, meaning the headers are read from the worksheet's first row.
    /// </summary>
    public int HeaderRowIndex { get; init; } = 1;
    public IReadOnlyList<string> Headers { get; init; } = Array.Empty<string>();
}

/// <summary>
/// Contains the header names selected by the user for import mapping.
/// </summary>
public sealed class ExcelFindingsColumnMapping
{
    public ExcelVulnIdType VulnIdType { get; init; }
    public string VulnIdHeader { get; init; } = string.Empty;
    public string StatusHeader { get; init; } = string.Empty;
    public string FindingDetailsHeader { get; init; } = string.Empty;
    public string CommentsHeader { get; init; } = string.Empty;

    /// <summary>
    /// Only the Vuln ID and status columns are required; finding details and comments may be left
    /// unmapped, and whitespace-only header names count as missing.
    /// </summary>
    public bool HasRequiredFields()
    {
        return !string.IsNullOrWhiteSpace(VulnIdHeader)
            && !string.IsNullOrWhiteSpace(StatusHeader);
    }
}

/// <summary>
/// Represents one imported findings row ready for checklist application.
/// </summary>
public sealed class ExcelFindingResult
{
    public string VulnId { get; init; } = string.Empty;
    public string Status { get; init; } = string.Empty;
    public string FindingDetails { get; init; } = string.Empty;
    public string Comments { get; init; } = string.Empty;
}

/// <summary>
/// Aggregates imported findings with the worksheet/column mapping used to parse them.
/// </summary>
public sealed class ExcelFindingsImport
{
    public string WorksheetName { get; init; } = string.Empty;
    /// <summary>
    /// Keeps the header row used during parsing, defaulting to the first row as in
    /// ExcelWorksheetHeaders.
    /// </summary>
    public int HeaderRowIndex { get; init; } = 1;
    public ExcelFindingsColumnMapping Mapping { get; init; } = new();
    /// <summary>
    /// Defaults to empty rather than null, so callers can iterate without a null check.
    /// </summary>
    public IReadOnlyList<ExcelFindingResult> Results { get; init; } = Array.Empty<ExcelFindingResult>();
}
