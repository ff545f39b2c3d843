using System;
using System.Collections.Generic;

namespace VelriLio.Core.Services
{
    /// <summary>
    /// Converts statuses and severities between CKL, CKLB and display wording. The display form
    /// uses "Open", "Not A Finding", "Not Applicable" and "Not Reviewed".
    /// </summary>
    public static class TranslationService
    {
        /// <summary>
        /// Returns true to use CAT I/CAT II/CAT III format for severity display.
        /// Returns false to use High/Moderate/Low format.
        /// </summary>
        private static bool UseCategorySeverity { get; set; } = true;

        /// <summary>
        /// Canonical "not reviewed" display value. Used when a STIG's raw status
        /// doesn't match any known form (e.g. NULL / empty / unknown spelling).
        /// Writer translators map this value back to the spec's "Not_Reviewed" /
        /// "not_reviewed" strings at write time.
        /// </summary>
        public const string InvalidStatusFallback = "Not Reviewed";

        /// <summary>
        /// Valid raw (un-translated) status spellings as they appear inside CKL.
        /// Used by the importer to detect malformed data and substitute
        /// <see cref="InvalidStatusFallback"/> instead of writing the broken
        /// value through to the DB and (eventually) back out to the CKA.
        /// </summary>
        private static readonly HashSet<string> ValidCklStatuses = new(StringComparer.Ordinal)
        {
            "Open",
            "NotAFinding",
            "Not_Applicable",
            "Not_Reviewed",
        };

        /// <summary>
        /// Valid raw (un-translated) status spellings as they appear inside CKLB.
        /// </summary>
        private static readonly HashSet<string> ValidCklbStatuses = new(StringComparer.OrdinalIgnoreCase)
        {
            "open",
            "not_a_finding",
            "not_applicable",
            "not_reviewed",
        };

        /// <summary>
        /// Translates severity for display (from file-specific format to user preference).
        /// CKL file with High/Medium/Low → Display as CAT I/CAT II/CAT III (if user prefers) or keep High/Medium/Low
        /// CKLB file with high/medium/low → Display as CAT I/CAT II/CAT III (if user prefers) or High/Medium/Low
        /// </summary>
        public static string? TranslateSeverityForDisplay(string? severity)
        {
            // Null and empty input are returned unchanged.
            if (string.IsNullOrEmpty(severity)) return severity;

            if (UseCategorySeverity)
            {
                // Lower-casing first lets "High", "HIGH" and "high" map the same way. Unknown
                // values are returned with their original casing.
                var sev = severity!.ToLower();
                return sev switch
                {
                    "high" => "CAT I",
                    "medium" => "CAT II",
                    "low" => "CAT III",
                    _ => severity
                };
            }
            else
            {
                var sev = severity!.ToLower();
                return sev switch
                {
                    "high" => "High",
                    "medium" => "Moderate",
                    "low" => "Low",
                    _ => severity
                };
            }
        }

        /// <summary>
        /// Translates severity for storage (from canonical to lowercase storage format).
        /// Always translates to lowercase (high/medium/low).
        /// </summary>
        public static string? TranslateSeverityForStorage(string? severity)
        {
            // Matching on upper case makes every spelling case-insensitive. Anything else is just
            // lower-cased, so "Critical" becomes "critical".
            if (string.IsNullOrEmpty(severity)) return severity;

            // Accept any incoming format (CAT-style, High-style, or already-lowercase)
            // and map to the canonical lowercase form.
            return severity.ToUpper() switch
            {
                "CAT I" => "high",
                "CAT II" => "medium",
                "CAT III" => "low",
                "HIGH" => "high",
                "MODERATE" => "medium",
                "LOW" => "low",
                _ => severity.ToLower()
            };
        }

        /// <summary>
        /// Returns true if <paramref name="rawStatus"/> is a recognised status
        /// spelling for the given file format. Case-sensitive for CKL (its
        /// canonical forms are PascalCase / Capitalised); case-insensitive for
        /// CKLB (defensive — some STIG versions emit lowercase consistently).
        ///
        /// Used by importers to detect malformed source data and substitute
        /// <see cref="InvalidStatusFallback"/> rather than letting the bad value
        /// flow through to the DB and back out the other side.
        /// </summary>
        public static bool IsValidRawStatus(string fileExtension, string? rawStatus)
        {
            // Null and whitespace are never valid. Surrounding spaces are trimmed, so " Open "
            // counts for CKL, while "open" does not count for CKL because that set is
            // case-sensitive.
            if (string.IsNullOrWhiteSpace(rawStatus)) return false;
            var trimmed = rawStatus.Trim();
            // Only ".cklb", in any casing, uses the CKLB set. Every other extension, including
            // null, is checked against CKL.
            if (string.Equals(fileExtension, ".cklb", StringComparison.OrdinalIgnoreCase))
                return ValidCklbStatuses.Contains(trimmed);
            return ValidCklStatuses.Contains(trimmed);
        }

        /// <summary>
        /// Translates status from CKLB format (lowercase with underscores) to canonical display format.
        /// </summary>
        public static string? TranslateCKLBStatusForDisplay(string? status)
        {
            // Empty input becomes "Not Reviewed", not null, so display never shows a blank status.
            if (string.IsNullOrEmpty(status)) return InvalidStatusFallback;

            return (status!.ToLower()) switch
            {
                "open" => "Open",
                "not_a_finding" => "Not A Finding",
                "not_applicable" => "Not Applicable",
                "not_reviewed" => InvalidStatusFallback,
                _ => InvalidStatusFallback,  // Unknown spelling — show as not reviewed
            };
        }

        /// <summary>
        /// Translates status from CKL format (PascalCase) to canonical display format.
        /// </summary>
        public static string? TranslateCKLStatusForDisplay(string? status)
        {
            if (string.IsNullOrEmpty(status)) return InvalidStatusFallback;

            // This match is case-sensitive, so "open" or "NOTAFINDING" falls back to "Not
            // Reviewed".
            return status switch
            {
                "Open" => "Open",
                "NotAFinding" => "Not A Finding",
                "Not_Applicable" => "Not Applicable",
                "Not_Reviewed" => InvalidStatusFallback,
                _ => InvalidStatusFallback,  // Unknown spelling — show as not reviewed
            };
        }

        /// <summary>
        /// Translates status from canonical display format TO CKL format (for export).
        /// </summary>
        public static string? TranslateStatusToCKL(string? status)
        {
            if (string.IsNullOrEmpty(status)) return "Not_Reviewed";  // default NULL to the not-reviewed fallback

            return status switch
            {
                "Open" => "Open",
                "Not A Finding" => "NotAFinding",
                "Not Applicable" => "Not_Applicable",
                InvalidStatusFallback => "Not_Reviewed",
                _ => status  // Pass through unknown values
            };
        }

        /// <summary>
        /// Translates status from canonical display format TO CKLB format (for export).
        /// </summary>
        public static string? TranslateStatusToCKLB(string? status)
        {
            // Unlike the CKL writer, null or empty input passes through unchanged here.
            if (string.IsNullOrEmpty(status)) return status;

            // Unknown display values are lower-cased with spaces turned to underscores, so "Needs
            // Review" becomes "needs_review".
            return status switch
            {
                "Open" => "open",
                "Not A Finding" => "not_a_finding",
                "Not Applicable" => "not_applicable",
                InvalidStatusFallback => "not_reviewed",
                _ => status.ToLower().Replace(" ", "_")
            };
        }

        /// <summary>
        /// Translates status from canonical display format TO CKLB format.
        /// Same as <see cref="TranslateStatusToCKLB"/>.
        /// </summary>
        public static string? TranslateCKLBStatusForStorage(string? displayStatus)
        {
            return TranslateStatusToCKLB(displayStatus);
        }

        public static string? TranslateCKLStatusForStorage(string? displayStatus)
        {
            return TranslateStatusToCKL(displayStatus);
        }

        /// <summary>
        /// Translates status from CKL format TO CKLB format.
        /// Needed when exporting CKL checklists to CKLB output —
        /// the database always stores canonical CKL format, so exports
        /// must convert the naming convention.
        /// </summary>
        public static string? TranslateCKLStatusToCKLB(string? status)
        {
            if (string.IsNullOrEmpty(status)) return status;

            // Known CKL values map exactly. Anything else is returned lower-cased.
            return status switch
            {
                "Open" => "open",
                "NotAFinding" => "not_a_finding",
                "Not_Applicable" => "not_applicable",
                "Not_Reviewed" => "not_reviewed",
                _ => status.ToLower().Replace("_", "_")
            };
        }

        /// <summary>
        /// Converts a CKLB-format status string to canonical CKL format.
        /// Used when a CKLB import file is opened —
        /// the database always stores canonical CKL format.
        /// </summary>
        public static string? TranslateCKLBStatusToCKL(string? status)
        {
            if (string.IsNullOrEmpty(status)) return "Not_Reviewed";

            // Matching ignores case, but unknown values come back with their original casing.
            return (status.ToLower()) switch
            {
                "open" => "Open",
                "not_a_finding" => "NotAFinding",
                "not_applicable" => "Not_Applicable",
                "not_reviewed" => "Not_Reviewed",
                _ => status  // Pass through unknown values
            };
        }

        /// <summary>
        /// This is process-wide static state, so the change affects every later severity display.
        /// </summary>
        public static void SetUseCategorySeverity(bool useCategory)
        {
            UseCategorySeverity = useCategory;
        }

        public static bool GetUseCategorySeverity()
        {
            return UseCategorySeverity;
        }

        /// <summary>
        /// Normalizes any status string (including old CKL-format from the stored DB) to
        /// canonical display format. Use this when displaying statuses read from the database,
        /// since the DB may contain CKL-format values from checklists imported in an older version.
        /// </summary>
        public static string? NormalizeStatusToDisplay(string? status)
        {
            if (string.IsNullOrEmpty(status)) return status;

            // Matching is done on the trimmed text, but an unmatched value is returned untrimmed.
            // "NA" maps to "Not Applicable" and "Not_A_Finding" to "Not A Finding".
            return status.Trim() switch
            {
                "Open"           => "Open",
                "Not A Finding"  => "Not A Finding",
                "Not Applicable" => "Not Applicable",
                InvalidStatusFallback => InvalidStatusFallback,
                // CKL format (from old DB rows)
                "NotAFinding"    => "Not A Finding",
                "Not_Applicable" => "Not Applicable",
                "Not_Reviewed"   => InvalidStatusFallback,
                // CKLB format
                "not_a_finding"  => "Not A Finding",
                "not_applicable" => "Not Applicable",
                "not_reviewed"   => InvalidStatusFallback,
                "open"           => "Open",
                // Catch common typos and variations
                "Not_A_Finding"  => "Not A Finding",
                "NA"             => "Not Applicable",
                _                => status
            };
        }

    }
}
