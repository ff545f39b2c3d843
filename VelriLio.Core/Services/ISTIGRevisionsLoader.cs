namespace VelriLio.Core.Services;

/// <summary>
/// Loads the STIG revisions file.
/// </summary>
public interface ISTIGRevisionsLoader
{
    /// <summary>
    /// Loads revision data, and this must complete before revision status is applied to checklist
    /// rows.
    /// </summary>
    Task LoadAsync(string filePath, CancellationToken cancellationToken = default);
}
