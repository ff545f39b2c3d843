using VelriLio.Core.Models;

namespace VelriLio.Core.Services;

/// <summary>
/// Adds STIGs into a target checklist.
/// </summary>
public interface IChecklistStigAddService
{
    /// <summary>Adds a single STIG to the target checklist.</summary>
    Task<AddStigToChecklistResult> AddStigAsync(
        GridFileItem targetChecklist,
        STIGLibraryItemModel stig,
        bool saveAsCopy,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Adds multiple STIGs to the target checklist.
    /// </summary>
    Task<AddStigToChecklistResult> AddStigsAsync(
        GridFileItem targetChecklist,
        IReadOnlyList<STIGLibraryItemModel> stigs,
        bool saveAsCopy,
        CancellationToken cancellationToken = default);
}
