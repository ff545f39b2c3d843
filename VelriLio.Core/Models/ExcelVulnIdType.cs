namespace VelriLio.Core.Models;

/// <summary>
/// How an Excel findings sheet's Vulnerability column identifies a STIG rule.
/// </summary>
public enum ExcelVulnIdType
{
    /// <summary>Identifies the rule by its rule version.</summary>
    RuleVersion,

    /// <summary>Identifies the rule by its rule ID.</summary>
    RuleId,

    /// <summary>Identifies the rule by its STIG ID.</summary>
    StigBenchmarkId,
}
