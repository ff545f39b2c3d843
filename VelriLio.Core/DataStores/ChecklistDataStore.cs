/*
 * Defines the table schemas for checklist data. One long-lived table has a row per checklist file,
 * holding its host details, STIG identity, file facts and open-finding counts. Two factory methods
 * each return a new empty table for rule-level rows. The files table can be swapped out whole
 * through RestoreFilesDataTable. The factory tables are not stored, so each call gives the caller
 * an independent instance.
 */
using System.Data;

namespace VelriLio.Core.DataStores
{
    public class ChecklistDataStore
    {
        /// <summary>
        /// Starts as an empty, column-less table from the initializer; the constructor replaces it
        /// with the schema built below, and RestoreFilesDataTable may replace it again later.
        /// </summary>
        public DataTable _dtFiles { get; private set; } = new DataTable();

        public ChecklistDataStore()
        {
            _dtFiles = new DataTable();
            // Defaults apply to rows created with NewRow, so a new file row reads 0 percent
            // complete and "No" update until the caller sets real values.
            _dtFiles.Columns.Add("%Complete", typeof(decimal)).DefaultValue = 0;
            _dtFiles.Columns.Add("Updated STIG Version Available?", typeof(string)).DefaultValue = "No";

            _dtFiles.Columns.Add("Hostname", typeof(string));
            _dtFiles.Columns.Add("HostIP", typeof(string));
            _dtFiles.Columns.Add("HostMAC", typeof(string));
            _dtFiles.Columns.Add("HostFQDN", typeof(string));
            _dtFiles.Columns.Add("Web Site or DB Instance", typeof(string));
            _dtFiles.Columns.Add("Target Comment", typeof(string));
            _dtFiles.Columns.Add("Asset Type", typeof(string));
            _dtFiles.Columns.Add("Technology Area", typeof(string));
            _dtFiles.Columns.Add("Is Web or Database", typeof(string));

            _dtFiles.Columns.Add("Title", typeof(string));
            // Version and Release hold floats, so a string assigned to these cells is converted on
            // assignment, and a value that does not convert, such as "R3", throws.
            _dtFiles.Columns.Add("Version", typeof(float));
            _dtFiles.Columns.Add("Release", typeof(float));
            _dtFiles.Columns.Add("STIG Release Date", typeof(DateTime));

            _dtFiles.Columns.Add("STIGID", typeof(string));
            _dtFiles.Columns.Add("STIGFilename", typeof(string));
            _dtFiles.Columns.Add("Filename", typeof(string));
            _dtFiles.Columns.Add("Filename/Path", typeof(string));
            _dtFiles.Columns.Add("Classification", typeof(string));
            _dtFiles.Columns.Add("File Modified Date", typeof(DateTime));

            // The four counters default to 0, so a file row with no overrides or open findings in
            // a category still holds a number rather than DBNull.
            _dtFiles.Columns.Add("Severity Override Count", typeof(int)).DefaultValue = 0;
            _dtFiles.Columns.Add("Open CAT I", typeof(int)).DefaultValue = 0;
            _dtFiles.Columns.Add("Open CAT II", typeof(int)).DefaultValue = 0;
            _dtFiles.Columns.Add("Open CAT III", typeof(int)).DefaultValue = 0;

            // An empty string, not DBNull, marks a file with no integrity issues recorded.
            _dtFiles.Columns.Add("Integrity Issues", typeof(string)).DefaultValue = "";
        }

        /// <summary>
        /// Returns a new twelve-column table on each call for rule-level rows; it carries rule
        /// identity and control mapping but no host, status or finding text, and nothing is kept on
        /// the instance.
        /// </summary>
        public DataTable CreateChecklistDataTable()
        {
            return new DataTable
            {
                Columns =
                {
                    { "VulnID", typeof(string) },
                    { "Severity", typeof(string) },
                    { "RuleID", typeof(string) },
                    { "STIGID", typeof(string) },
                    { "Title", typeof(string) },
                    { "Control Family", typeof(string) },
                    { "Control", typeof(string) },
                    { "AP", typeof(string) },
                    { "rev4AP", typeof(string) },
                    { "Source", typeof(string) },
                    { "Revised?", typeof(string) },
                    { "In eMASS POA&M?", typeof(string) }
                }
            };
        }

        /// <summary>
        /// Returns a new 37-column, all-string table on each call that places host fields, rule
        /// text, status and comments, control mapping and file identity side by side in each row;
        /// no reference to it is kept.
        /// </summary>
        public DataTable CreateChecklistGridDataTable()
        {
            return new DataTable
            {
                Columns =
                {
                    { "Hostname", typeof(string) },
                    { "HostIP", typeof(string) },
                    { "HostMAC", typeof(string) },
                    { "HostFQDN", typeof(string) },
                    { "Web Site or DB Instance", typeof(string) },
                    { "Target Comment", typeof(string) },
                    { "Asset Type", typeof(string) },
                    { "Role", typeof(string) },
                    { "Technology Area", typeof(string) },
                    { "Is Web or Database", typeof(string) },
                    { "VulnID", typeof(string) },
                    { "Severity", typeof(string) },
                    { "RuleID", typeof(string) },
                    { "STIGID", typeof(string) },
                    { "Title", typeof(string) },
                    { "Discussion", typeof(string) },
                    { "Check", typeof(string) },
                    { "Fix", typeof(string) },
                    { "Status", typeof(string) },
                    { "Finding Details", typeof(string) },
                    { "Finding Details Classification", typeof(string) },
                    { "Finding Comments", typeof(string) },
                    { "Comments Classification", typeof(string) },
                    { "CCI", typeof(string) },
                    { "Control Family", typeof(string) },
                    { "Control", typeof(string) },
                    { "Reference", typeof(string) },
                    { "AP", typeof(string) },
                    { "rev4AP", typeof(string) },
                    { "Source", typeof(string) },
                    { "STIGFilename", typeof(string) },
                    { "Filename", typeof(string) },
                    { "Classification", typeof(string) },
                    { "Severity Override", typeof(string) },
                    { "Severity Justification", typeof(string) },
                    { "Revised?", typeof(string) },
                    { "In eMASS POA&M?", typeof(string) }
                }
            };
        }

        /// <summary>
        /// Restores the checklist files DataTable with a new one
        /// </summary>
        public void RestoreFilesDataTable(DataTable dataTable)
        {
            // A null argument is ignored and the current table stays; a non-null table is held by
            // reference as is, with no check that its columns match the schema above.
            if (dataTable != null)
            {
                _dtFiles = dataTable;
            }
        }
    }
}
