using CommunityToolkit.Mvvm.ComponentModel;

namespace VelriLio.Core.Models
{
    /// <summary>
    /// Immutable value object holding the data for one entry in an Answer File.
    /// </summary>
    public sealed record AnswerEntry(
        string  AnswerKeyName,
        string  Index,
        string  ExpectedStatus,
        string  Hostname,
        string  Instance,
        string  Database,
        string  Site,
        string  ResultHash,
        string  ValidationCode,
        string? ValidTrueStatus,
        string? ValidTrueComment,
        string? ValidFalseStatus,
        string? ValidFalseComment
    )
    {
        /// <summary>
        /// Compressed scope label rendered in the row scope strip.
        /// Skips empty fields so blank STIGs (ResultHash never set) don't leave
        /// stray bullets behind. Empty when nothing is populated.
        /// </summary>
        public string ScopeSummary
        {
            get
            {
                // The capacity of 5 matches the five optional scope fields.
                var parts = new System.Collections.Generic.List<string>(5);
                if (!string.IsNullOrWhiteSpace(Hostname))    parts.Add($"Host: {Hostname}");
                if (!string.IsNullOrWhiteSpace(Instance))    parts.Add($"Instance: {Instance}");
                if (!string.IsNullOrWhiteSpace(Database))    parts.Add($"DB: {Database}");
                if (!string.IsNullOrWhiteSpace(Site))        parts.Add($"Site: {Site}");
                if (!string.IsNullOrWhiteSpace(ResultHash))  parts.Add($"Hash: {ResultHash}");
                // Fields are joined in a fixed order, so host and DB give "Host: a  •  DB: b". A
                // single field has no separator.
                return string.Join("  •  ", parts);
            }
        }

        /// <summary>True when at least one scope field is populated.</summary>
        public bool HasScope => ScopeSummary.Length > 0;

        /// <summary>True when the entry carries a validation code.</summary>
        public bool HasValidationCode => !string.IsNullOrWhiteSpace(ValidationCode);

        /// <summary>
        /// Pre-formatted summary text for the TRUE outcome column.
        /// Truncates comments to keep rows compact. Empty status displays as "unchanged".
        /// </summary>
        public string ValidTrueSummary  => FormatOutcome(ValidTrueStatus,  ValidTrueComment,  "unchanged");
        public string ValidFalseSummary => FormatOutcome(ValidFalseStatus, ValidFalseComment, "unchanged");

        /// <summary>
        /// A blank status shows the given noStatus text. The comment is appended only when it is
        /// not blank.
        /// </summary>
        private static string FormatOutcome(string? status, string? comment, string noStatus)
        {
            var s = string.IsNullOrWhiteSpace(status) ? noStatus : status!;
            // Comments longer than 120 characters are cut, so a 200-character comment shows its
            // first 120 characters followed by "…".
            return string.IsNullOrWhiteSpace(comment) ? s : $"{s} — {Truncate(comment, 120)}";
        }

        private static string Truncate(string text, int max)
            => text.Length <= max ? text : text[..max] + "…";
    }
}
