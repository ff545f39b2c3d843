/*
 * Holds one XCCDF rule as filled in by XccdfParser.ParseRule. Attributes and element text are
 * copied as strings, empty when absent, and the description is split into its tagged subfields.
 */
namespace VelriLio.Core.Models;

public class STIGRule
{
    public string GroupId { get; set; } = string.Empty;
    public string RuleId { get; set; } = string.Empty;
    public string Title { get; set; } = string.Empty;
    public string Severity { get; set; } = string.Empty;
    public string Weight { get; set; } = string.Empty;
    public string Version { get; set; } = string.Empty;
    public string VulnDiscussion { get; set; } = string.Empty;
    public string FalsePositives { get; set; } = string.Empty;
    public string FalseNegatives { get; set; } = string.Empty;
    public string Documentable { get; set; } = string.Empty;
    public string Mitigations { get; set; } = string.Empty;
    public string SeverityOverrideGuidance { get; set; } = string.Empty;
    public string PotentialImpacts { get; set; } = string.Empty;
    public string ThirdPartyTools { get; set; } = string.Empty;
    public string MitigationControl { get; set; } = string.Empty;
    public string Responsibility { get; set; } = string.Empty;
    public string IAControls { get; set; } = string.Empty;
    public string CheckContent { get; set; } = string.Empty;
    public string FixText { get; set; } = string.Empty;
    /// <summary>
    /// Set together with DescriptionRaw when the description is non-blank but has no VulnDiscussion
    /// or is not well-formed markup; otherwise DescriptionRaw stays empty.
    /// </summary>
    public bool ParseDegraded { get; set; }
    /// <summary>
    /// Holds ident values whose system contains "cci" in any case; all other idents go to
    /// Identifiers as "system:value".
    /// </summary>
    public List<string> CCIRefs { get; set; } = new();
    public List<string> Identifiers { get; set; } = new();
    /// <summary>
    /// Each entry is "title: href", and either part may be empty.
    /// </summary>
    public List<string> References { get; set; } = new();
    public string DescriptionRaw { get; set; } = string.Empty;
    public string CheckContentRefHref { get; set; } = string.Empty;
    public string CheckContentRefName { get; set; } = string.Empty;
}
