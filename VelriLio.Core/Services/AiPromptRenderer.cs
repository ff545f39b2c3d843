using VelriLio.Core.Models;
using System.Text;
using System.Text.RegularExpressions;

namespace VelriLio.Core.Services;

/// <summary>
/// Renders a STIG-consolidation prompt against a specific grid row (finding).
/// Tokens are listed in <see cref="TokenNames"/>; unknown tokens are left in place so
/// the user can spot typos instead of silently shipping a broken prompt.
/// </summary>
public static class AiPromptRenderer {
    /// <summary>
    /// Case-insensitive keys, so {vulnid} and {VulnID} both resolve. Token names differ from
    /// property names in places: CheckText maps to Check, FixText to Fix, Comments to
    /// FindingComments, Notes to NotesText.
    /// </summary>
    private static readonly Dictionary<string, Func<GridItemModel, string>> TokenMap =
        new(StringComparer.OrdinalIgnoreCase) {
            ["VulnID"] = i => i.VulnID ?? string.Empty,
            ["RuleID"] = i => i.RuleID ?? string.Empty,
            ["StigID"] = i => i.STIGID ?? string.Empty,
            ["Severity"] = i => i.Severity ?? string.Empty,
            ["Title"] = i => i.Title ?? string.Empty,
            ["Discussion"] = i => i.Discussion ?? string.Empty,
            ["CheckText"] = i => i.Check ?? string.Empty,
            ["FixText"] = i => i.Fix ?? string.Empty,
            ["CCI"] = i => i.CCI ?? string.Empty,
            ["Control"] = i => i.Control ?? string.Empty,
            ["AP"] = i => i.AP ?? string.Empty,
            ["Status"] = i => i.Status ?? string.Empty,
            ["FindingDetails"] = i => i.FindingDetails ?? string.Empty,
            ["Comments"] = i => i.FindingComments ?? string.Empty,
            ["Notes"] = i => i.NotesText ?? string.Empty,
        };

    /// <summary>Canonical token names (without braces) for the UI to build chips.</summary>
    public static IReadOnlyList<string> TokenNames => TokenMap.Keys.ToList();

    /// <summary>
    /// Only letters between braces count as a token, so {Vuln_ID}, {Rule 1} or {} are never matched
    /// and stay in the text unchanged.
    /// </summary>
    private static readonly Regex TokenPattern = new(@"\{([A-Za-z]+)\}", RegexOptions.Compiled);

    /// <summary>
    /// Substitutes every {Token} in <paramref name="template"/> with the matching value
    /// from <paramref name="item"/>. Unknown tokens are emitted unchanged.
    /// </summary>
    public static string Render(string template, GridItemModel item) {
        // Null or empty template gives an empty string rather than throwing.
        if (string.IsNullOrEmpty(template)) return string.Empty;

        return TokenPattern.Replace(template, match => {
            var token = match.Groups[1].Value;
            // Known token is replaced by its field value, null becoming empty; unknown token
            // returns match.Value, keeping the braces visible in the output.
            return TokenMap.TryGetValue(token, out var resolver)
                ? resolver(item) ?? string.Empty
                : match.Value;
        });
    }

    /// <summary>
    /// Builds the "scenario context" block the user wants the AI to see: each selected
    /// token that resolved to a non-empty value, rendered as a labelled section.
    /// </summary>
    public static string BuildContextBlock(IEnumerable<string> tokenNames, GridItemModel item) {
        var sb = new StringBuilder();

        foreach (var name in tokenNames) {
            // Names not in the token map are skipped silently instead of producing an empty
            // section.
            if (!TokenMap.TryGetValue(name, out var resolver)) continue;

            var value = resolver(item);
            // Whitespace-only values are dropped, so an empty field never leaves a bare label.
            if (string.IsNullOrWhiteSpace(value)) continue;

            // Label is written with the caller's spelling of the name, not the canonical key, e.g.
            // "cci:" if passed "cci".
            sb.AppendLine($"{name}:");
            sb.AppendLine(value.Trim());
            sb.AppendLine();
        }

        // TrimEnd removes the blank line after the last section; with no usable tokens the result
        // is an empty string.
        return sb.ToString().TrimEnd();
    }
}
