using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
#if IOS || MACCATALYST
using Foundation;
#endif

namespace VelriLio.Maui.DragDrop;

/// <summary>
/// Remembers security-scoped bookmarks for the app-private working copies of
/// dropped files (and for folders), so that saving a working copy can write it
/// back to the ORIGINAL location it came from.
///
/// IN-PROCESS ONLY by default -- the bookmarks are kept in memory and are
/// never persisted.
/// </summary>
public static class SecurityScopedFileAccess
{
    /// <summary>
    /// Default storage: a process-local, thread-safe map. isFolder picks
    /// the file or the folder map.
    /// </summary>
    private sealed class InMemoryBookmarkStorage : IBookmarkStorage
    {
        /// <summary>
        /// Keys are compared with exact case. The same path in a different case is a separate
        /// entry.
        /// </summary>
        private readonly ConcurrentDictionary<string, byte[]> _files =
            new(StringComparer.Ordinal);
        private readonly ConcurrentDictionary<string, byte[]> _folders =
            new(StringComparer.Ordinal);

        private ConcurrentDictionary<string, byte[]> Map(bool isFolder) =>
            isFolder ? _folders : _files;

        /// <summary>
        /// Blank paths map to the empty key, which every operation treats as "no entry". Trailing
        /// slashes are stripped, so "/a/b/" and "/a/b" share one entry.
        /// </summary>
        private static string Key(string? path) =>
            string.IsNullOrWhiteSpace(path)
                ? string.Empty
                : path.Trim().TrimEnd('/', '\\');

        public bool TryGet(bool isFolder, string path, out byte[] bookmark)
        {
            bookmark = Array.Empty<byte>();
            var key = Key(path);
            if (key.Length == 0)
                return false;

            if (!Map(isFolder).TryGetValue(key, out var found) || found is null)
                return false;

            bookmark = found;
            return true;
        }

        public void Set(bool isFolder, string path, byte[] bookmark)
        {
            var key = Key(path);
            // Empty bookmarks are never stored, so TryGet only ever returns non-empty data.
            if (key.Length == 0 || bookmark is null || bookmark.Length == 0)
                return;

            Map(isFolder)[key] = bookmark;
        }

        public void Remove(bool isFolder, string path)
        {
            var key = Key(path);
            if (key.Length != 0)
                Map(isFolder).TryRemove(key, out _);
        }

        public bool Has(bool isFolder, string path) => TryGet(isFolder, path, out _);

        public bool Move(bool isFolder, string fromPath, string toPath)
        {
            var from = Key(fromPath);
            var to = Key(toPath);
            // Moving a path onto itself returns false, even when an entry exists.
            if (from.Length == 0 || to.Length == 0 || from == to)
                return false;

            // The remove and the insert are two steps. Between them, a concurrent reader sees
            // neither key.
            if (!Map(isFolder).TryRemove(from, out var bookmark) || bookmark is null)
                return false;

            Map(isFolder)[to] = bookmark;
            return true;
        }
    }

    /// <summary>
    /// Replacing Storage swaps the store for every later call. Bookmarks held by the previous store
    /// are not carried over.
    /// </summary>
    public static IBookmarkStorage Storage { get; set; } = new InMemoryBookmarkStorage();

    /// <summary>
    /// The null-forgiving operator only silences the compiler. The default store's Key maps null to
    /// "no entry", so this returns false.
    /// </summary>
    public static bool HasOriginal(string? workingPath) => Storage.Has(false, workingPath!);

    public static void Register(string workingPath, byte[] bookmark) =>
        Storage.Set(false, workingPath, bookmark);

    public static void Unregister(string workingPath) => Storage.Remove(false, workingPath);

    /// <summary>
    /// Moves the registered write-back bookmark of a working copy from its
    /// pre-rename path to its post-rename path.
    /// </summary>
    public static bool FollowRename(string oldWorkingPath, string newWorkingPath) =>
        Storage.Move(false, oldWorkingPath, newWorkingPath);

    public static void RegisterFolder(string folderPath, byte[] bookmark) =>
        Storage.Set(true, folderPath, bookmark);

    public static bool HasFolder(string folderPath) => Storage.Has(true, folderPath);

    /// <summary>
    /// Creates a security-scoped bookmark for the given path and stores it.
    /// Returns false when the path is empty or no bookmark could be created.
    /// </summary>
    public static bool CaptureBookmark(string? path, bool isFolder = false)
    {
        if (string.IsNullOrWhiteSpace(path))
            return false;

#if IOS || MACCATALYST
        try
        {
            // The path is bookmarked as given. This only works while the process already has
            // access to it.
            using var url = NSUrl.FromFilename(path);
            var data = url.CreateBookmarkData(
                NSUrlBookmarkCreationOptions.WithSecurityScope,
                Array.Empty<string>(),
                null,
                out var error);

            if (error is not null || data is null || data.Length == 0)
                return false;

            // Data is stored under the caller's path, replacing any earlier bookmark for it.
            Storage.Set(isFolder, path, data.ToArray());
            return true;
        }
        catch
        {
            return false;
        }
#else
        // Security-scoped bookmarks exist only on Apple platforms.
        return false;
#endif
    }

    /// <summary>Opens folder access scope for a registered write-back folder, or no-op scope.</summary>
    public static IDisposable BeginFolderAccess(string? folderPath)
    {
        return BeginAccess(folderPath, isFolder: true);
    }

    /// <summary>Opens write-back file scope for a registered working copy, or no-op scope.</summary>
    public static IDisposable BeginFileAccess(string? filePath)
    {
        return BeginAccess(filePath, isFolder: false);
    }

    private static IDisposable BeginAccess(string? path, bool isFolder)
    {
#if IOS || MACCATALYST
        // Without a registered bookmark, or when access is refused, the caller gets a scope whose
        // Dispose does nothing. Callers can always use a using block.
        if (!string.IsNullOrEmpty(path)
            && Storage.TryGet(isFolder, path, out var bytes))
        {
            var url = Resolve(bytes, path, isFolder);
            if (url is not null && url.StartAccessingSecurityScopedResource())
                return new ScopedUrlReleaser(url);
        }
#endif

        return NullScope.Instance;
    }

#if IOS || MACCATALYST
    private static NSUrl? Resolve(byte[] bytes, string path, bool isFolder)
    {
        try
        {
            using var data = NSData.FromArray(bytes);
            var url = NSUrl.FromBookmarkData(
                data,
                NSUrlBookmarkResolutionOptions.WithSecurityScope,
                null,
                out var stale,
                out var error);

            if (error is not null || url is null)
                return null;

            // Only a stale bookmark is rewritten. The resolved URL is still returned and used.
            if (stale)
                RefreshStale(url, path, isFolder);

            return url;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// The bookmark resolved as stale. Re-bookmark the resolved URL while
    /// access is open, so the next resolution gets a fresh bookmark.
    /// </summary>
    private static void RefreshStale(NSUrl url, string path, bool isFolder)
    {
        // Creating a security-scoped bookmark needs open access. That access is released again
        // here, independent of any scope the caller opens later.
        var accessing = url.StartAccessingSecurityScopedResource();
        try
        {
            var data = url.CreateBookmarkData(
                NSUrlBookmarkCreationOptions.WithSecurityScope,
                Array.Empty<string>(),
                null,
                out var error);

            if (error is null && data is not null && data.Length > 0)
                Storage.Set(isFolder, path, data.ToArray());
        }
        catch
        {
            // Best effort: the existing bookmark stays registered.
        }
        finally
        {
            if (accessing)
                url.StopAccessingSecurityScopedResource();
        }
    }
#endif

    /// <summary>
    /// Copies a dropped file's working copy back over its original source
    /// location. Returns true when no bookmark is registered for the working
    /// copy, when the original is the working copy itself, or when the copy
    /// succeeds; false when the bookmark cannot be resolved or the copy fails.
    /// </summary>
    public static bool SyncBackToOriginal(string workingPath)
    {
        if (string.IsNullOrEmpty(workingPath)
            || !Storage.TryGet(false, workingPath, out var bytes))
        {
            // No registered bookmark counts as success, so saving plain working copies does not
            // report a failure.
            return true;
        }

#if IOS || MACCATALYST
        var url = Resolve(bytes, workingPath, isFolder: false);
        if (url is null)
            return false;

        var accessing = url.StartAccessingSecurityScopedResource();
        try
        {
            var originalPath = url.Path;
            if (string.IsNullOrEmpty(originalPath))
                return false;

            // The paths are compared exactly. When the bookmark resolves to the working copy
            // itself, nothing is copied.
            if (string.Equals(originalPath, workingPath, StringComparison.Ordinal))
                return true;

            // This overwrites the original. It runs only while the bookmark's access is open, and
            // a failure returns false, not an exception.
            File.Copy(workingPath, originalPath, overwrite: true);
            return true;
        }
        catch
        {
            return false;
        }
        finally
        {
            if (accessing)
                url.StopAccessingSecurityScopedResource();
        }
#else
        // Off Apple a bookmark cannot be resolved to its original.
        return false;
#endif
    }

#if IOS || MACCATALYST
    private sealed class ScopedUrlReleaser : IDisposable
    {
        private NSUrl? _url;

        public ScopedUrlReleaser(NSUrl url) => _url = url;

        /// <summary>
        /// The reference is cleared first. Disposing twice then stops access only once.
        /// </summary>
        public void Dispose()
        {
            var url = _url;
            _url = null;
            url?.StopAccessingSecurityScopedResource();
        }
    }
#endif

    private sealed class NullScope : IDisposable
    {
        /// <summary>
        /// This single instance is shared by every call. Its Dispose holds no state, so reusing it
        /// is harmless.
        /// </summary>
        public static readonly NullScope Instance = new();
        public void Dispose() { }
    }
}
