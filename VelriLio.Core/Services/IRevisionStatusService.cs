using System.Data;

namespace VelriLio.Core.Services;

/// <summary>
/// Marks checklist rows where the current vuln rule differs from what
/// the loaded STIG revisions say it should be.
/// </summary>
public interface IRevisionStatusService
{
    /// <summary>
    /// Applies the revision status to every row in <paramref name="checklistTable"/>.
    /// Revisions must be loaded ahead of time via <see cref="ISTIGRevisionsLoader"/>.
    /// </summary>
    void ApplyRevisionStatus(DataTable checklistTable);

    /// <summary>
    /// Asynchronous form of <see cref="ApplyRevisionStatus"/>.
    /// </summary>
    Task ApplyRevisionStatusAsync(DataTable checklistTable, CancellationToken cancellationToken = default);
}
