/*
 * Plain data types for a checklist: STIG header data, host details, per-rule findings, and a
 * container that holds one host, any number of STIGs and all findings. ChecklistFileData exposes
 * its first STIG as the primary one and reports whether more than one exists, while
 * ChecklistReportModel pairs a single STIG with a host and its findings. Every property is
 * init-only, strings default to empty and lists to empty arrays, so values that are never set read
 * as empty rather than null.
 */
namespace VelriLio.Core.Services;

public sealed class ChecklistStigInfo
{
    public string Title { get; init; } = string.Empty;
    public string StigId { get; init; } = string.Empty;
    public float Version { get; init; }
    public float Release { get; init; }
    /// <summary>
    /// An unset release date reads as DateTime.MinValue, so callers can compare against that value
    /// instead of checking for null.
    /// </summary>
    public DateTime ReleaseDate { get; init; } = DateTime.MinValue;
    public string StigFilename { get; init; } = string.Empty;
    public string Classification { get; init; } = string.Empty;
}

public sealed class ChecklistHostInfo
{
    public string Hostname { get; init; } = string.Empty;
    public string HostIP { get; init; } = string.Empty;
    public string HostMAC { get; init; } = string.Empty;
    public string HostFQDN { get; init; } = string.Empty;
    public string TargetComment { get; init; } = string.Empty;
    public string WebDBSite { get; init; } = string.Empty;
    public string WebDBInstance { get; init; } = string.Empty;
    public string WebSiteOrDBInstance { get; init; } = string.Empty;
    public string Role { get; init; } = string.Empty;
    public string TechnologyArea { get; init; } = string.Empty;
    public string AssetType { get; init; } = string.Empty;
    /// <summary>
    /// The default is the string "false": false.ToString() gives "False", which ToLowerInvariant
    /// turns into lowercase.
    /// </summary>
    public string IsWebOrDatabase { get; init; } = false.ToString().ToLowerInvariant();
    public string Classification { get; init; } = string.Empty;
}

public sealed class ChecklistFinding
{
    public float StigVersion { get; init; }
    public float StigRelease { get; init; }
    /// <summary>
    /// Both CCI and AP lists start as empty arrays, so a finding built without them can still be
    /// enumerated safely.
    /// </summary>
    public IReadOnlyList<string> Ccis { get; init; } = Array.Empty<string>();
    public IReadOnlyList<string> APs { get; init; } = Array.Empty<string>();
    public string VulnId { get; init; } = string.Empty;
    public string Severity { get; init; } = string.Empty;
    public string RuleId { get; init; } = string.Empty;
    public string StigRuleId { get; init; } = string.Empty;
    public string Title { get; init; } = string.Empty;
    public string Discussion { get; init; } = string.Empty;
    public string Check { get; init; } = string.Empty;
    public string Fix { get; init; } = string.Empty;
    public string Status { get; init; } = string.Empty;
    public string FindingDetails { get; init; } = string.Empty;
    public string FindingDetailsClassification { get; init; } = string.Empty;
    public string Comments { get; init; } = string.Empty;
    public string CommentsClassification { get; init; } = string.Empty;
    public string SeverityOverride { get; init; } = string.Empty;
    public string SeverityJustification { get; init; } = string.Empty;
    public string Classification { get; init; } = string.Empty;
    /// <summary>StigTitle for the STIG this finding belongs to.</summary>
    public string StigTitle { get; init; } = string.Empty;
}

public sealed class ChecklistFileData
{
    public ChecklistHostInfo Host { get; init; } = new();
    /// <summary>All STIGs on this checklist. Index 0 is the first STIG.</summary>
    public IReadOnlyList<ChecklistStigInfo> Stigs { get; init; } = Array.Empty<ChecklistStigInfo>();
    /// <summary>
    /// Findings from every STIG share one flat list. Each finding's StigVersion, StigRelease and
    /// StigTitle record which STIG it came from.
    /// </summary>
    public IReadOnlyList<ChecklistFinding> Findings { get; init; } = Array.Empty<ChecklistFinding>();

    /// <summary>
    /// Returns the first STIG in the collection, or an empty one when there is none.
    /// </summary>
    public ChecklistStigInfo PrimaryStig => Stigs.Count > 0 ? Stigs[0] : new();

    /// <summary>
    /// This is true only for two or more STIGs. Zero or one STIG gives false, and PrimaryStig
    /// already covers the single-STIG case.
    /// </summary>
    public bool HasMultipleStigs => Stigs.Count > 1;
}

public sealed record InvalidStatusWarning(string FilePath, string VulnId, string RawStatus)
{
    /// <summary>
    /// Only the last path segment is kept, so "/data/a.ckl" gives "a.ckl".
    /// </summary>
    public string FileName => Path.GetFileName(FilePath);
}

public sealed class ChecklistReportModel
{
    /// <summary>
    /// Unlike ChecklistFileData, the report model holds exactly one STIG rather than a list.
    /// </summary>
    public ChecklistStigInfo Stig { get; init; } = new();
    public ChecklistHostInfo Host { get; init; } = new();
    public IReadOnlyList<ChecklistFinding> Findings { get; init; } = Array.Empty<ChecklistFinding>();
}

/// <summary>
/// Describes a single finding field update.
/// </summary>
public sealed record FindingUpdate(
        string VulnId,
        string Status,
        string FindingDetails,
        string Comments);
