/*
 * Holds one process-wide eMASS POA&M table whose columns a static constructor sets up once, and
 * finds a row in it by Vuln ID. The table starts with no rows; the finder reads whatever rows have
 * been added, matching against the column named by POAMColumnConstants.SecurityChecks.
 */
using System.Data;

namespace VelriLio.Core.DataStores
{
    public class ReferenceDataStore
    {


        /// <summary>
        /// Static, so every user of the class sees the same table; the private setter keeps the
        /// instance fixed from outside, while rows can still be added through the returned
        /// reference.
        /// </summary>
        public static DataTable _dteMASSPOAM { get; private set; }

        /// <summary>
        /// The runtime runs this once, before the first access to any static member, so the table
        /// always has its columns when FindMassPoamRowByVulnId reads it.
        /// </summary>
        static ReferenceDataStore()
        {
            _dteMASSPOAM = new DataTable();

            // eMASS fields (Column), which combine several other fields for Question-For-Analysis Sheet.

            _dteMASSPOAM.Columns.Add("ID");
            // Columns added by name alone become string columns.
            _dteMASSPOAM.Columns.Add("POA&M Item ID");
            _dteMASSPOAM.Columns.Add("POA&M Status");
            _dteMASSPOAM.Columns.Add("Summary");
            _dteMASSPOAM.Columns.Add("Vulnerability Description");
            _dteMASSPOAM.Columns.Add("Controls / APs");
            _dteMASSPOAM.Columns.Add("Security Checks");
            _dteMASSPOAM.Columns.Add("Date Identified");
            _dteMASSPOAM.Columns.Add("POA&M Scheduled Completion Date");
            _dteMASSPOAM.Columns.Add("POA&M Requested Risk Accepted Expiration Date");
            _dteMASSPOAM.Columns.Add("POA&M Completion Date");
            _dteMASSPOAM.Columns.Add("Milestone ID");
            _dteMASSPOAM.Columns.Add("Milestone Status");
            _dteMASSPOAM.Columns.Add("Milestone Description");
            _dteMASSPOAM.Columns.Add("Milestone Status Comments");
            _dteMASSPOAM.Columns.Add("Milestone Scheduled Completion Date");
            _dteMASSPOAM.Columns.Add("Milestone Completion Date");
            _dteMASSPOAM.Columns.Add("Identification Source");
            _dteMASSPOAM.Columns.Add("Identification Source Details");
            _dteMASSPOAM.Columns.Add("Office/Org");
            _dteMASSPOAM.Columns.Add("Comments");
            _dteMASSPOAM.Columns.Add("Raw Severity");
            _dteMASSPOAM.Columns.Add("Devices Affected");
            _dteMASSPOAM.Columns.Add("Mitigations (in-house and in conjunction with the Navy CSSP)");
            _dteMASSPOAM.Columns.Add("Predisposing Conditions");
            _dteMASSPOAM.Columns.Add("Severity");
            _dteMASSPOAM.Columns.Add("Relevance of Threat");
            _dteMASSPOAM.Columns.Add("Threat Description");
            _dteMASSPOAM.Columns.Add("Likelihood");
            _dteMASSPOAM.Columns.Add("Impact");
            _dteMASSPOAM.Columns.Add("Impact Description");
            _dteMASSPOAM.Columns.Add("Residual Risk Level");
            _dteMASSPOAM.Columns.Add("Resulting Residual Risk after Proposed Mitigations");
            _dteMASSPOAM.Columns.Add("Recommendations");
            _dteMASSPOAM.Columns.Add("Resources");
            _dteMASSPOAM.Columns.Add("Actual Cost");


        }

        /// <summary>
        /// Finds the first row in the _dteMASSPOAM reference table whose "Security Checks" cell
        /// contains the given Vuln ID (case-insensitive).
        /// </summary>
        public static DataRow? FindMassPoamRowByVulnId(string vulnId)
        {
            // A null, empty or whitespace ID returns null at once; without this check, an empty ID
            // would match every row, since any string contains the empty string.
            if (string.IsNullOrWhiteSpace(vulnId) || _dteMASSPOAM.Rows.Count == 0)
            {
                return null;
            }

            foreach (DataRow row in _dteMASSPOAM.Rows)
            {
                // An unset cell holds DBNull, whose text is empty, so such rows never match a
                // non-empty ID.
                string securityChecks = row[POAMColumnConstants.SecurityChecks]?.ToString() ?? string.Empty;
                // Substring match that ignores case: a cell reading "V-1001, V-1002" matches
                // "v-1002", and the first such row in table order is returned.
                if (securityChecks.Contains(vulnId, StringComparison.OrdinalIgnoreCase))
                {
                    return row;
                }
            }

            return null;
        }



    }
}
