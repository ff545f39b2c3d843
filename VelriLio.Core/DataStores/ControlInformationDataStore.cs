/*
 * Builds two empty lookup tables for control data: one per CCI with its title, definition, family,
 * control and reference text, and a narrower one holding only CCI-to-AP pairs.
 */
using System.Data;
namespace VelriLio.Core.DataStores
{
    public class ControlInformationDataStore
    {
        public DataTable _dtCCI { get; private set; } = new DataTable();
        public DataTable _dtAP { get; private set; } = new DataTable();

        public ControlInformationDataStore()
        {
            _dtCCI = new DataTable();
            _dtCCI.Columns.Add("cci", typeof(string));
            _dtCCI.Columns.Add("title", typeof(string));
            _dtCCI.Columns.Add("definition", typeof(string));
            _dtCCI.Columns.Add("index", typeof(string));
            _dtCCI.Columns.Add("family", typeof(string));
            _dtCCI.Columns.Add("control", typeof(string));
            _dtCCI.Columns.Add("reference", typeof(string));
            // Rows created with NewRow read "No AP available" in both AP columns until a value is
            // assigned, so a CCI with no mapping still shows text.
            _dtCCI.Columns.Add("ap", typeof(string)).DefaultValue = "No AP available";
            _dtCCI.Columns.Add("rev4ap", typeof(string)).DefaultValue = "No AP available";
            _dtCCI.Columns.Add("controlkey", typeof(string));

            _dtAP = new DataTable();
            _dtAP.Columns.Add("cci", typeof(string));
            _dtAP.Columns.Add("ap", typeof(string));
            _dtAP.Columns.Add("rev4ap", typeof(string));
        }
    }
}
