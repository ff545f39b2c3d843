using System.Data;

namespace VelriLio.Core.DataStores
{
    /// <summary>
    /// Known eMASS POA&amp;M / Security Checks checklist column names.
    /// eMASS has historically used different capitalizations / names across exports, so callers
    /// should resolve a column by trying a list of known synonyms until one exists on the imported table.
    /// See <see cref="Resolve"/>.
    /// </summary>
    public static class POAMColumnConstants
    {
        public const string SecurityChecks = "Security Checks";
        public const string DevicesAffected = "Devices Affected";

        public const string POAMItemID = "POA&M Item ID";
        public const string ID = "ID";
        public const string VulnID = "VulnID";

        public const string POAMStatus = "POA&M Status";
        public const string Status = "Status";
        public const string VulnerabilityDescription = "Vulnerability Description";
        public const string ControlVulnerabilityDescription = "Control Vulnerability Description";
        public const string Resources = "Resources";
        public const string ResourcesRequired = "Resources Required";

        // Some exports use "POA&M Status", others just "Status".
        public static readonly string[] StatusNames = new[] { "POA&M Status", "Status" };

        // Some exports use a leading "Control".
        public static readonly string[] VulnerabilityDescriptionNames = new[] { "Vulnerability Description", "Control Vulnerability Description" };

        // Some exports use a trailing "Required".
        public static readonly string[] ResourcesNames = new[] { "Resources", "Resources Required" };
        public const string Summary = "Summary";
        public const string DateIdentified = "Date Identified";
        public const string ActualCost = "Actual Cost";

        /// <summary>
        /// Returns the first synonym from <paramref name="names"/> that exists as a column on
        /// <paramref name="table"/>, or null if none do.
        /// </summary>
        public static string? Resolve(DataTable table, params string[] names)
        {
            foreach (string name in names)
            {
                if (table.Columns.Contains(name))
                {
                    return name;
                }
            }
            return null;
        }
    }
}
