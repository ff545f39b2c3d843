/*
 * One flag per checklist field, choosing which fields are included when copying. Every flag starts
 * true, so an instance whose flags are never set includes every field.
 */
namespace VelriLio.Core.Models
{
    public class CopyFieldPreferences
    {
        /// <summary>
        /// Default true means a field is excluded only when its flag is explicitly set to false.
        /// </summary>
        public bool IncludeVulnID { get; set; } = true;
        public bool IncludeRuleID { get; set; } = true;
        public bool IncludeControl { get; set; } = true;
        public bool IncludeSTIGID { get; set; } = true;
        public bool IncludeSeverity { get; set; } = true;
        public bool IncludeCCI { get; set; } = true;
        public bool IncludeTitle { get; set; } = true;
        public bool IncludeDiscussion { get; set; } = true;
        public bool IncludeCheck { get; set; } = true;
        public bool IncludeFix { get; set; } = true;
        public bool IncludeRevisions { get; set; } = true;
        public bool IncludeReferences { get; set; } = true;
        public bool IncludeFindingDetails { get; set; } = true;
        public bool IncludeComments { get; set; } = true;
    }
}
