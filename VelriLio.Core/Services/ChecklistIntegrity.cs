namespace VelriLio.Core.Services;

/// <summary>
/// Structural checks on a checklist (STIG ID uniqueness and the web/database
/// identity).
/// </summary>
public static class ChecklistIntegrity
{
    /// <summary>
    /// The checklist stores "isWebOrDatabase" as free text. Only "true"
    /// (trimmed, any case) counts as a marked checklist.
    /// </summary>
    public static bool IsWebOrDatabase(string? flag) =>
        string.Equals(flag?.Trim(), "true", StringComparison.OrdinalIgnoreCase);

    /// <summary>Reports each STIG ID that occurs more than once and any mismatch between the web/database flag and its site or instance.</summary>
    public static IReadOnlyList<string> Check(ChecklistFileData data)
    {
        var entries = new List<string>();
        // STIG IDs are grouped trimmed and case-insensitively, so "V-1" and " v-1 " count as the
        // same ID; blank IDs are never reported.
        foreach (var group in data.Stigs
            .Where(s => !string.IsNullOrWhiteSpace(s.StigId))
            .GroupBy(s => s.StigId.Trim(), StringComparer.OrdinalIgnoreCase)
            .Where(g => g.Count() > 1))
        {
            // The reported key is the trimmed spelling of the first entry in the group.
            entries.Add($"STIG ID '{group.Key}' appears {group.Count()} times; a checklist may contain each STIG only once");
        }

        var host = data.Host;
        var marked = IsWebOrDatabase(host.IsWebOrDatabase);
        // Either a site or an instance is enough to count as having web/database identity.
        var hasSite = !string.IsNullOrWhiteSpace(host.WebDBSite) || !string.IsNullOrWhiteSpace(host.WebDBInstance);
        // When the flag and the identity agree, including both absent, no entry is added.
        if (marked && !hasSite)
        {
            entries.Add("Marked as a web/database checklist but has no Web/DB Site or Instance");
        }
        else if (!marked && hasSite)
        {
            entries.Add("Has a Web/DB Site or Instance but is not marked as a web/database checklist");
        }

        return entries;
    }

    /// <summary>
    /// The identity of one checklist instance within a host: the Web/DB Site or
    /// Instance, trimmed and upper-cased, but only when the checklist is marked
    /// as a web/database one; otherwise empty.
    /// </summary>
    public static string InstanceKey(string? isWebOrDatabase, string? siteOrInstance) =>
        IsWebOrDatabase(isWebOrDatabase) ? (siteOrInstance ?? string.Empty).Trim().ToUpperInvariant() : string.Empty;
}
