using VelriLio.Core.Helpers;
using VelriLio.Maui.DragDrop;

namespace STIGreviewerMAUI.Services;

/// <summary>
/// The drag-and-drop library's bookmark storage kept across starts: the core's
/// <see cref="BookmarkStore"/>, persisted as JSON under the app data folder.
/// </summary>
public sealed class PersistentBookmarkStorage : IBookmarkStorage
{
    private readonly BookmarkStore _store;

    private PersistentBookmarkStorage(BookmarkStore store)
    {
        _store = store;
    }

    /// <summary>Loads the saved bookmarks and makes them the storage every later access uses.</summary>
    public static void Install(string appDataDirectory)
    {
        var store = new BookmarkStore(Path.Combine(appDataDirectory, "bookmarks.json"));
        store.Load();
        VelriLio.Maui.DragDrop.SecurityScopedFileAccess.Storage = new PersistentBookmarkStorage(store);
    }

    private static BookmarkStore.Kind KindOf(bool isFolder) => isFolder ? BookmarkStore.Kind.Folder : BookmarkStore.Kind.File;

    public bool TryGet(bool isFolder, string path, out byte[] bookmark) => _store.TryGet(KindOf(isFolder), path, out bookmark);

    public void Set(bool isFolder, string path, byte[] bookmark) => _store.Set(KindOf(isFolder), path, bookmark);

    public void Remove(bool isFolder, string path) => _store.Remove(KindOf(isFolder), path);

    public bool Has(bool isFolder, string path) => _store.Has(KindOf(isFolder), path);

    public bool Move(bool isFolder, string fromPath, string toPath) => _store.Move(KindOf(isFolder), fromPath, toPath);
}
