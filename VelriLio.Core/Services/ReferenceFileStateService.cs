using System.Collections.ObjectModel;
using VelriLio.Core.Models;

namespace VelriLio.Core.Services;

/// <summary>
/// Holds the loaded reference files across view navigations, so switching views and back doesn't
/// re-read them from disk.
/// </summary>
public class ReferenceFileStateService : IReferenceFileStateService
{
    public ObservableCollection<ReferenceFileItem>? LoadedReferenceFiles { get; set; }

    public bool HasLoadedFiles => LoadedReferenceFiles is not null && LoadedReferenceFiles.Count > 0;

    public void SaveState(ObservableCollection<ReferenceFileItem> referenceFiles)
    {
        if (referenceFiles is not null)
        {
            // Stores a copy of the list, so later adds and removes on the caller's collection
            // don't change the saved state.
            LoadedReferenceFiles = new ObservableCollection<ReferenceFileItem>(referenceFiles);
        }
    }

    public ObservableCollection<ReferenceFileItem>? GetState() =>
        LoadedReferenceFiles is null ? null : new ObservableCollection<ReferenceFileItem>(LoadedReferenceFiles);

    public void ClearState()
    {
        LoadedReferenceFiles?.Clear();
        LoadedReferenceFiles = null;
    }
}
