using System.Data;

namespace VelriLio.Core.Services;

/// <summary>
/// Holds the in-memory state of the checklist list across view navigations.
/// Stores the loaded DataTable so switching STIG view and back doesn't re-read from disk.
/// </summary>
public class ChecklistStateService : IChecklistStateService
{
    private DataTable? _filesDataTable;

    public DataTable? FilesDataTable
    {
        get => _filesDataTable;
        set => _filesDataTable = value;
    }

    public bool HasLoadedFiles => _filesDataTable is not null && _filesDataTable.Rows.Count > 0;

    public void SaveState(DataTable filesTable)
    {
        if (filesTable is not null)
        {
            // Stores a copy, so later edits to the caller's table don't change the saved state; a
            // null table leaves the existing state untouched.
            _filesDataTable = filesTable.Copy();
        }
    }

    /// <summary>
    /// Returns a fresh copy each call, so callers can change it without touching the stored state.
    /// </summary>
    public DataTable? GetState() => _filesDataTable?.Copy();

    public void ClearState()
    {
        _filesDataTable?.Clear();
        _filesDataTable?.Dispose();
        _filesDataTable = null;
    }
}
