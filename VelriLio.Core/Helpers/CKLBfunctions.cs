namespace VelriLio.Core.Helpers;

/// <summary>
/// Pure CKLB helpers: dates, identifiers, status and classification normalization.
/// </summary>
public static class CKLBfunctions
{
    public static string CKLBdate()
    {
        // Millisecond UTC timestamp with a literal Z, e.g. 2024-01-02T03:04:05.678Z.
        return DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
    }

    public static string FormatDate(DateTime date)
    {
        // The Z is literal and the value is not converted, so a local DateTime is written as if it
        // were UTC.
        return date.ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
    }

    public static DateTime? ParseCKLBDate(string? dateString)
    {
        if (string.IsNullOrEmpty(dateString))
            return null;

        // Uses the current culture; unparseable text yields null rather than throwing.
        return DateTime.TryParse(dateString, out var result) ? result : null;
    }

    public static string GenerateUUID()
    {
        return Guid.NewGuid().ToString();
    }

    /// <summary>
    /// CKLB / CKL status normalization.
    /// </summary>
    public static string ValidateStatus(string? status)
    {
        // Any unknown or null status falls back to not_reviewed, so the result is always one of
        // four values.
        return status?.ToLower() switch
        {
            "not_reviewed" or "not reviewed" => "not_reviewed",
            "open" => "open",
            "not_applicable" or "not applicable" or "n/a" => "not_applicable",
            "not_a_finding" or "not a finding" or "notafinding" or "naf" => "not_a_finding",
            _ => "not_reviewed"
        };
    }

    /// <summary>
    /// CKL/CKLB classification normalization. Legacy <c>Unclass</c> shorthand is
    /// normalized to <c>Unclassified</c>; null becomes empty and other values pass through unchanged.
    /// </summary>
    public static string CKLBclassification(string? classification)
    {
        var value = classification ?? string.Empty;
        // The match is exact and case-sensitive; "unclass" passes through unchanged.
        if (value == "Unclass")
            value = "Unclassified";

        return value;
    }
}
