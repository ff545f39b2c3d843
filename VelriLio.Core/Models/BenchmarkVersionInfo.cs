/*
 * Turns the free-text version and release-info strings of a benchmark into numeric version and
 * release numbers and a yyyy-MM-dd benchmark date. Parse looks for a combined V/R pattern first.
 * It then falls back to integers found in either text. Any number that is not found, or does not
 * fit in an int, becomes 0. The raw inputs are kept beside the results.
 */
using System.Globalization;
using System.Text.RegularExpressions;

namespace VelriLio.Core.Models;

public sealed class BenchmarkVersionInfo
{
    /// <summary>
    /// Matches forms such as "V2R5" or "v 3 r 2"; group 1 is the version and group 2 is the
    /// release.
    /// </summary>
    private static readonly Regex CombinedVersionRelease = new(@"V\s*(\d+)\s*R\s*(\d+)", RegexOptions.IgnoreCase | RegexOptions.Compiled);
    private static readonly Regex FirstInteger = new(@"\d+", RegexOptions.Compiled);
    private static readonly Regex ReleasePhrase = new(@"Release\s*:?\s*(\d+)", RegexOptions.IgnoreCase | RegexOptions.Compiled);
    /// <summary>
    /// Captures everything after "Benchmark Date" up to the end of the text, so the date must be
    /// the last thing in the release info.
    /// </summary>
    private static readonly Regex BenchmarkDatePhrase = new(@"Benchmark\s*Date\s*:?\s*(.+?)\s*$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
    private static readonly string[] BenchmarkDateFormats = new[]
    {
        "dd MMM yyyy", "d MMM yyyy", "dd MMMM yyyy", "d MMMM yyyy", "yyyy-MM-dd"
    };

    public int Version { get; init; }

    public int Release { get; init; }

    public string VersionRaw { get; init; } = string.Empty;

    public string ReleaseInfoRaw { get; init; } = string.Empty;

    public string ReleaseDate { get; init; } = string.Empty;

    /// <summary>
    /// True only when both numbers were found; otherwise a 0 in Version or Release may mean the
    /// number was missing.
    /// </summary>
    public bool Parsed { get; init; }

    public string Display => $"V{Version}R{Release}";

    /// <summary>
    /// Example: version "V2R5" gives 2 and 5 without reading the release info. Version "2" with
    /// release info "Release: 7 ..." gives 2 from the first integer and 7 from the phrase.
    /// </summary>
    public static BenchmarkVersionInfo Parse(string? versionRaw, string? releaseInfoRaw)
    {
        var version = versionRaw ?? string.Empty;
        var releaseInfo = releaseInfoRaw ?? string.Empty;
        var major = (int?)null;
        var minor = (int?)null;

        var combined = CombinedVersionRelease.Match(version);
        if (combined.Success)
        {
            major = ToInt(combined.Groups[1].Value);
            minor = ToInt(combined.Groups[2].Value);
        }
        else
        {
            var integer = FirstInteger.Match(version);
            if (integer.Success)
            {
                major = ToInt(integer.Value);
            }
        }

        if (!minor.HasValue)
        {
            var releasePhrase = ReleasePhrase.Match(releaseInfo);
            if (releasePhrase.Success)
            {
                minor = ToInt(releasePhrase.Groups[1].Value);
            }
        }

        // Last resort: takes the first run of digits anywhere in the release info, whatever it
        // labels.
        if (!minor.HasValue)
        {
            var releaseInteger = FirstInteger.Match(releaseInfo);
            if (releaseInteger.Success)
            {
                minor = ToInt(releaseInteger.Value);
            }
        }

        return new BenchmarkVersionInfo
        {
            Version = major ?? 0,
            Release = minor ?? 0,
            VersionRaw = version,
            ReleaseInfoRaw = releaseInfo,
            ReleaseDate = ParseBenchmarkDate(releaseInfo),
            Parsed = major.HasValue && minor.HasValue
        };
    }

    private static string ParseBenchmarkDate(string releaseInfo)
    {
        var phrase = BenchmarkDatePhrase.Match(releaseInfo);
        if (!phrase.Success)
        {
            return string.Empty;
        }

        var raw = phrase.Groups[1].Value.Trim();
        // Exact formats are tried first, then a general invariant-culture parse. Either result is
        // rewritten as yyyy-MM-dd; an unparseable date yields an empty string.
        if (DateTime.TryParseExact(raw, BenchmarkDateFormats,
            CultureInfo.InvariantCulture, DateTimeStyles.None, out var exact))
        {
            return exact.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        if (DateTime.TryParse(raw, CultureInfo.InvariantCulture, DateTimeStyles.None, out var invariant))
        {
            return invariant.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        return string.Empty;
    }

    /// <summary>
    /// Returns null for text too large for an int, such as "99999999999", and Parse then treats
    /// that number as not found.
    /// </summary>
    private static int? ToInt(string text) =>
        int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : null;
}
