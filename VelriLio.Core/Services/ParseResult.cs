namespace VelriLio.Core.Services;

/// <summary>
/// What ParseAndLoadFilesAsync did with each file: file names per outcome, plus warnings.
/// </summary>
public class ParseResult
{
    public bool Success { get; set; }
    public List<string> LoadedFiles { get; } = new();
    public List<string> SkippedFiles { get; } = new();
    public List<string> EmptyFiles { get; } = new();
    public List<string> FailedFiles { get; } = new();
    public List<string> Warnings { get; } = new();
}
