namespace VelriLio.Core.Models;

/// <summary>
/// Maps AnswerFile.XML status strings to other representations.
/// </summary>
public static class AnswerStatusMap
{
    /// <summary>
    /// Converts an AnswerFile.XML status string to an evaluation code.
    /// Handles both short forms and long-form status strings.
    /// Returns null for empty, null, or unrecognized input.
    /// </summary>
    public static string? ToEvalCode(string? status)
    {
        // Input is trimmed and lowercased first, so " Open " and "OPEN" both map to "O"; anything
        // unlisted, including empty text, falls through to null.
        return status?.Trim().ToLowerInvariant() switch
        {
            // Short forms
            "nr"              => "NR",
            "nf"              => "NF",
            "o"               => "O",
            "na"              => "NA",
            // Long-form status strings
            "not_reviewed"    => "NR",
            "not reviewed"    => "NR",
            "notchecked"      => "NR",
            "notafinding"     => "NF",
            "not_a_finding"   => "NF",
            "not a finding"   => "NF",
            "pass"            => "NF",
            "fail"            => "O",
            "open"            => "O",
            "not_applicable"  => "NA",
            "not applicable"  => "NA",
            "notapplicable"   => "NA",
            "" or null        => null,
            _                 => null,
        };
    }

    /// <summary>
    /// Converts an AnswerFile.XML status string to a checklist status label.
    /// Returns null for empty, null, or unrecognized input.
    /// </summary>
    public static string? ToChecklistStatus(string? status) =>
        ToEvalCode(status) switch
        {
            "NR" => "Not Reviewed",
            "NF" => "Not A Finding",
            "O"  => "Open",
            "NA" => "Not Applicable",
            _    => null,
        };
}
