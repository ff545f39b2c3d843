/*
 * Holds one table of STIG revisions together with the quarter, year and source file they belong
 * to. Reset returns all of it to empty but keeps the table's columns, so the same instance can be
 * reloaded.
 */
using System;
using System.Data;
using System.Runtime.CompilerServices;

namespace VelriLio.Core.DataStores;

public sealed class STIGRevisionsDataStore
{
    /// <summary>
    /// Quarter and Year are kept as text on the store, while the table's Quarter and Year columns
    /// hold ints.
    /// </summary>
    public string Quarter { get; set; } = string.Empty;
    public string Year { get; set; } = string.Empty;

    public STIGRevisionsDataStore()
    {
        STIGRevisionsTable = CreateTable();
    }

    public DataTable STIGRevisionsTable { get; private set; }
    public string? SourceFilePath { get; set; }

    public void Reset()
    {
        Quarter = string.Empty;
        Year = string.Empty;
        SourceFilePath = null;
        STIGRevisionsTable.Clear();
    }

    private static DataTable CreateTable()
    {
        var dataTable = new DataTable
        {
            Columns =
            {
                { "STIG Name", typeof(string) },
                { "STIG Name ID", typeof(string) },
                { "Quarter", typeof(int) },
                { "Year", typeof(int) },
                { "Version", typeof(int) },
                { "Release", typeof(int) },
                { "STIGID", typeof(string) },
                { "Revision", typeof(string) }
            }
        };

        return dataTable;
    }
}
