using System.Collections.Generic;

namespace VelriLio.Maui.DragDrop;

/// <summary>
/// Event payload for a file drop.
/// Contains the paths of the files that were dropped.
/// </summary>
public sealed class FilesDroppedEventArgs : System.EventArgs
{
    public IReadOnlyList<string> FilePaths { get; }

    public FilesDroppedEventArgs(IReadOnlyList<string> filePaths)
    {
        // A null list is rejected here, so handlers can read FilePaths without a null check. An
        // empty list is accepted.
        FilePaths = filePaths ?? throw new System.ArgumentNullException(nameof(filePaths));
    }
}
