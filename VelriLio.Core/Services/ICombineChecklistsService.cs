using VelriLio.Core.Models;

namespace VelriLio.Core.Services;

/// <summary>
/// Service that combines multiple checklist files into a single combined output file.
/// </summary>
public interface ICombineChecklistsService
{
    /// <summary>
    /// Combines the selected files into one checklist file written to <paramref name="outputDirectory"/>.
    /// </summary>
    /// <returns>Full path of the generated combined file.</returns>
    Task<string> CombineFilesAsync(IReadOnlyList<GridFileItem> files, string outputDirectory);
}
