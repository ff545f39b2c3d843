using VelriLio.Core.Models;
using System.Collections.ObjectModel;

namespace VelriLio.Core.Services;

/// <summary>
/// Service for managing reference file state (read-only checklist references).
/// </summary>
public interface IReferenceFileStateService
{
    /// <summary>
    /// Gets or sets the list of loaded reference files.
    /// </summary>
    ObservableCollection<ReferenceFileItem>? LoadedReferenceFiles { get; set; }

    /// <summary>
    /// Gets whether any reference files are currently loaded.
    /// </summary>
    bool HasLoadedFiles { get; }

    /// <summary>
    /// Clears all state.
    /// </summary>
    void ClearState();

    /// <summary>
    /// Saves the current reference files collection.
    /// </summary>
    void SaveState(ObservableCollection<ReferenceFileItem> referenceFiles);

    /// <summary>
    /// Gets the currently saved reference files collection, or null if none exists.
    /// </summary>
    ObservableCollection<ReferenceFileItem>? GetState();
}
