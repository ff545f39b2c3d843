using VelriLio.Core.Models;

namespace VelriLio.Core.Services;

/// <summary>
/// Service that splits combined checklist files into per-STIG output files.
/// </summary>
public interface ISplitChecklistsService
{
    /// <summary>
    /// Splits one combined file into one output file per STIG, writing into
    /// <paramref name="outputDirectory"/>.
    /// </summary>
    /// <returns>The path to the first file written.</returns>
    Task<string> SplitFileAsync(GridFileItem file, string outputDirectory);
}
