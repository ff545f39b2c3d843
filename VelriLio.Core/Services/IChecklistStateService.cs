using System.Data;

namespace VelriLio.Core.Services;

/// <summary>
/// Service for managing checklist grid state (open checklists).
/// </summary>
public interface IChecklistStateService
{
    /// <summary>
    /// Gets or sets the DataTable containing the files grid data.
    /// </summary>
    DataTable? FilesDataTable { get; set; }

    /// <summary>
    /// Gets whether any files are currently loaded.
    /// </summary>
    bool HasLoadedFiles { get; }

    /// <summary>
    /// Clears all state.
    /// </summary>
    void ClearState();

    /// <summary>
    /// Saves the current files DataTable.
    /// </summary>
    void SaveState(DataTable filesTable);

    /// <summary>
    /// Gets the currently saved files DataTable, or null if none exists.
    /// </summary>
    DataTable? GetState();
}
