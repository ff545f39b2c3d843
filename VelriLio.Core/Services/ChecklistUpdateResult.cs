namespace VelriLio.Core.Services;

/// <summary>
/// Outcome of a checklist update; build it through Failed or Succeeded so Success always agrees
/// with which message or path is set.
/// </summary>
public sealed class ChecklistUpdateResult
{
    public bool Success { get; init; }

    /// <summary>
    /// When non-null, the checklist file that the caller should refresh the UI
    /// against.
    /// </summary>
    public string? NewFilePath { get; init; }

    public string? ErrorMessage { get; init; }

    /// <summary>
    /// Leaves NewFilePath null, so callers have no file to refresh on failure.
    /// </summary>
    public static ChecklistUpdateResult Failed(string message) =>
        new() { Success = false, ErrorMessage = message };

    public static ChecklistUpdateResult Succeeded(string newFilePath) =>
        new() { Success = true, NewFilePath = newFilePath };
}
