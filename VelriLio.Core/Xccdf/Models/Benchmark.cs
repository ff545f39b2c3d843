/*
 * Plain data classes for an XCCDF benchmark. A Benchmark holds its target facts and rules as lists
 * that start empty, and every string starts empty except the nullable Status.
 */
namespace VelriLio.Core.Xccdf.Models;

/// <summary>A benchmark as XccdfExporter writes it (XCCDF 1.2).</summary>
public class Benchmark
{
    public string Id { get; set; } = string.Empty;
    public string? Status { get; set; }
    public string Title { get; set; } = string.Empty;
    public int Version { get; set; }
    public List<TargetFact> TargetFacts { get; set; } = new();
    public string Publisher { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public List<Rule> Rules { get; set; } = new();
}

public class TargetFact
{
    public string FactRef { get; set; } = string.Empty;
    public string Value { get; set; } = string.Empty;
}

public class Rule
{
    public string Id { get; set; } = string.Empty;
    /// <summary>
    /// Defaults to Unknown, the enum's zero value, so a rule whose severity is never set carries
    /// Unknown.
    /// </summary>
    public Severity Severity { get; set; }
    public string Weight { get; set; } = string.Empty;
    public string Version { get; set; } = string.Empty;
    public string Title { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public string Rationale { get; set; } = string.Empty;
}

/// <summary>XCCDF rule severities; Unknown is not written.</summary>
public enum Severity
{
    Unknown,
    Info,
    Low,
    Medium,
    High
}
