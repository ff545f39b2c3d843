/*
 * Builds one empty table for STIG entries with typed columns: Version and Release as floats, the
 * release date as a DateTime, an int ID, and a separate Date column kept as plain text.
 */
using System.Data;

namespace VelriLio.Core.DataStores
{
    internal class STIGDataStore
    {
        public DataTable _dtSTIGs { get; private set; } = new DataTable();
        public STIGDataStore()
        {
            _dtSTIGs = new System.Data.DataTable();
            _dtSTIGs.Columns.Add("STIGID", typeof(string));
            _dtSTIGs.Columns.Add("Date", typeof(string));
            _dtSTIGs.Columns.Add("Title", typeof(string));
            _dtSTIGs.Columns.Add("Filename", typeof(string));
            _dtSTIGs.Columns.Add("Version", typeof(float));
            _dtSTIGs.Columns.Add("Release", typeof(float));
            _dtSTIGs.Columns.Add("STIG Release Date", typeof(DateTime));
            _dtSTIGs.Columns.Add("STIG Release Info", typeof(string));
            _dtSTIGs.Columns.Add("ID", typeof(int));
        }

    }
}
