namespace VelriLio.Core.Models;

/// <summary>
/// One XCCDF benchmark as XccdfParser reads it; text fields default to empty.
/// </summary>
public class STIGBenchmark
{
    public string Id { get; set; } = string.Empty;
    public string Title { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public string Version { get; set; } = string.Empty;
    public string Status { get; set; } = string.Empty;
    public DateTime StatusDate { get; set; }
    public string ReleaseInfo { get; set; } = string.Empty;
    public string Publisher { get; set; } = string.Empty;
    public string Source { get; set; } = string.Empty;
    public string DcIdentifier { get; set; } = string.Empty;
    /// <summary>Profile id to the ids of the rules it selects.</summary>
    public Dictionary<string, List<string>> Profiles { get; } = new();
    public List<STIGRule> Rules { get; } = new();
}
