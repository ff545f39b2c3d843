namespace VelriLio.Maui.DragDrop;

/// <summary>
/// Stores opaque, bookmark-like data (e.g., macOS security-scoped bookmark bytes)
/// keyed by (isFolder, path).
/// </summary>
public interface IBookmarkStorage
{
    /// <summary>
    /// The same path can hold separate folder and file entries.
    /// </summary>
    bool TryGet(bool isFolder, string path, out byte[] bookmark);

    void Set(bool isFolder, string path, byte[] bookmark);

    void Remove(bool isFolder, string path);

    bool Has(bool isFolder, string path);

    /// <summary>
    /// Moves the entry stored under fromPath to toPath, keeping the same isFolder flag; the bool
    /// reports whether it moved.
    /// </summary>
    bool Move(bool isFolder, string fromPath, string toPath);
}
