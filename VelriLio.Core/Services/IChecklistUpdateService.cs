namespace VelriLio.Core.Services;

/// <summary>
/// Updates an existing .ckl/.cklb checklist file to a new STIG version/release.
/// </summary>
public interface IChecklistUpdateService
{
    /// <summary>
    /// Updates the checklist file at <paramref name="filePath"/> to the given STIG version/release.
    /// </summary>
    /// <param name="filePath">Full path to the source .ckl or .cklb file.</param>
    /// <param name="stigId">The STIG benchmark ID (e.g. "Windows_Server_2022_STIG").</param>
    /// <param name="version">Major version number.</param>
    /// <param name="release">Minor/release number.</param>
    /// <param name="outputDirectory">Optional output directory path.</param>
    Task<ChecklistUpdateResult> UpdateChecklistAsync(
        string filePath,
        string stigId,
        float version,
        float release,
        string? outputDirectory = null);
}
