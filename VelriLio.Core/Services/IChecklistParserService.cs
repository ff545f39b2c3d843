using VelriLio.Core.DataStores;
using VelriLio.Core.Models;
using System.Data;

namespace VelriLio.Core.Services;

/// <summary>
/// Parses checklist files (.ckl and .cklb) into DataTables and loads them into the ChecklistDataStore.
/// </summary>
public interface IChecklistParserService
{
    /// <summary>
    /// Parses multiple checklist files and loads them into the data store.
    /// </summary>
    /// <param name="filePaths">Array of file paths to parse.</param>
    /// <param name="dataStore">Checklist data store to populate.</param>
    /// <param name="progressReporter">Progress reporter for file parsing (reports files completed and current file name).</param>
    /// <returns>Result with counts of successfully loaded and failed files.</returns>
    Task<ParseResult> ParseAndLoadFilesAsync(
        IEnumerable<string> filePaths,
        ChecklistDataStore dataStore,
        IProgress<(double Progress, string Message)>? progressReporter = null);

    /// <summary>
    /// Parses a single checklist file and returns it as a DataTable.
    /// </summary>
    /// <param name="filePath">Path to the checklist file (.ckl or .cklb).</param>
    /// <param name="defaultCCI">Default CCI value to apply if missing in the file (can be null or empty).</param>
    /// <param name="invalidStatuses">If provided, rows with a non-standard STIG status are recorded here.</param>
    /// <returns>DataTable containing the parsed checklist data.</returns>
    Task<DataTable> ParseChecklistFileAsync(string filePath, string? defaultCCI = null, ICollection<InvalidStatusWarning>? invalidStatuses = null);

    /// <summary>
    /// Reads a checklist file into host/STIG metadata and per-finding rows in a single read, without
    /// building the full grid DataTable.
    /// </summary>
    /// <param name="filePath">Path to the checklist file (.ckl or .cklb).</param>
    /// <param name="defaultCCI">Default CCI value to apply if missing in the file (can be null or empty).</param>
    Task<(ChecklistHostInfo Host, ChecklistStigInfo Stig, IReadOnlyList<ChecklistFinding> Findings)> ReadChecklistRawAsync(
        string filePath, string? defaultCCI = null);

    /// <summary>
    /// Reads a checklist file the same way as <see cref="ReadChecklistRawAsync"/>, returning the
    /// checklist data captured during that single read.
    /// </summary>
    Task<ChecklistFileData> ReadChecklistFileDataAsync(
        string filePath, string? defaultCCI = null);
}
