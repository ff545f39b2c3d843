using System.Data;
using VelriLio.Core.Constants;
using VelriLio.Core.DataStores;
using Rev = VelriLio.Core.Constants.DataTableConstants.STIGRevisionsTable;

namespace VelriLio.Core.Services;

/// <summary>
/// Fills the grid's "Revised?" column from the loaded STIG revisions: a row whose STIG ID (rule
/// version) appears in the revisions table gets the newest revision text for it.
/// </summary>
public sealed class RevisionStatusService : IRevisionStatusService
{
    private readonly STIGRevisionsDataStore _dataStore;

    public RevisionStatusService(STIGRevisionsDataStore dataStore)
    {
        _dataStore = dataStore;
    }

    public void ApplyRevisionStatus(DataTable checklistTable)
    {
        // Newest cycle first, so the first entry seen for a STIG ID is the one kept.
        var revisions = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        var rows = _dataStore.STIGRevisionsTable.Rows.Cast<DataRow>()
            .OrderByDescending(r => (int)r[Rev.Year]).ThenByDescending(r => (int)r[Rev.Quarter])
            .ThenByDescending(r => (int)r[Rev.Version]).ThenByDescending(r => (int)r[Rev.Release]);
        foreach (var row in rows)
            revisions.TryAdd(row[Rev.STIGID]?.ToString() ?? string.Empty, row[Rev.Revision]?.ToString() ?? string.Empty);

        foreach (DataRow row in checklistTable.Rows)
        {
            var stigId = row[DataTableConstants.ChecklistGridTable.STIGID]?.ToString() ?? string.Empty;
            row[DataTableConstants.ChecklistGridTable.Revised] =
                revisions.TryGetValue(stigId, out var text) ? text : string.Empty;
        }
    }

    public Task ApplyRevisionStatusAsync(DataTable checklistTable, CancellationToken cancellationToken = default) =>
        Task.Run(() => ApplyRevisionStatus(checklistTable), cancellationToken);
}
