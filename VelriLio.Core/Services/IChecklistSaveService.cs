using VelriLio.Core.Models;
using System.Threading;

namespace VelriLio.Core.Services;

/// <summary>
/// Interface for saving checklist data back to .ckl and .cklb files
/// </summary>
public interface IChecklistSaveService
{
    /// <summary>
    /// Saves checklist updates to file
    /// </summary>
    /// <param name="filePath">Full path to the checklist file</param>
    /// <param name="updates">Dictionary of field updates (field name → new value)</param>
    /// <returns>True if save succeeded, false otherwise</returns>
    Task<bool> SaveChecklistAsync(string filePath, Dictionary<string, object> updates);

    /// <summary>
    /// Updates a single field in the checklist HOST/ASSET INFO section
    /// </summary>
    /// <param name="filePath">Full path to the checklist file</param>
    /// <param name="fieldName">Field name (Hostname, HostIP, HostMAC, HostFQDN, etc.)</param>
    /// <param name="value">New value</param>
    /// <returns>True if update succeeded, false otherwise</returns>
    Task<bool> UpdateHostInfoAsync(string filePath, string fieldName, string value);

    /// <summary>
    /// Updates a single finding field in the checklist
    /// </summary>
    /// <param name="filePath">Full path to the checklist file</param>
    /// <param name="vulnId">Vulnerability ID to update</param>
    /// <param name="fieldName">Field name (FindingDetails, Status, Comments, SeverityOverride, etc.)</param>
    /// <param name="value">New value</param>
    /// <returns>True if update succeeded, false otherwise</returns>
    Task<bool> UpdateFindingAsync(string filePath, string vulnId, string fieldName, string value);

    /// <summary>
    /// Updates multiple findings in one pass. Each <see cref="FindingUpdate"/> names its own
    /// vulnerability ID.
    /// </summary>
    /// <param name="filePath">Full path to the checklist file</param>
    /// <param name="updates">Field updates to apply</param>
    /// <param name="cancellationToken">Token to cancel the batch</param>
    /// <returns>The number of findings actually updated (0 if nothing applied)</returns>
    Task<int> UpdateFindingsAsync(string filePath, IEnumerable<FindingUpdate> updates, CancellationToken cancellationToken = default);

    /// <summary>
    /// Applies a batch of finding updates, for callers that need all-or-nothing semantics.
    /// </summary>
    /// <returns><c>Success</c> together with the count of updates that applied.</returns>
    Task<(bool Success, int UpdatedCount)> TryUpdateFindingsAsync(string filePath, IEnumerable<FindingUpdate> updates, CancellationToken cancellationToken = default);

    /// <summary>
    /// Updates the Classification field at the checklist root level
    /// </summary>
    /// <param name="filePath">Full path to the checklist file</param>
    /// <param name="classification">Classification value</param>
    /// <returns>True if update succeeded, false otherwise</returns>
    Task<bool> UpdateClassificationAsync(string filePath, string classification);
}
