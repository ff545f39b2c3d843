#if IOS || MACCATALYST
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Foundation;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using UIKit;

namespace VelriLio.Maui.DragDrop;

/// <summary>
/// Mac Catalyst implementation that reads file URLs out of a UIDragItem's
/// NSItemProvider and then copies those files into private app storage.
///
/// When the provider hands over the file in place, a security-scoped bookmark
/// of the original is registered against the copy (see SecurityScopedFileAccess),
/// so the copy can later be written back to the original location.
/// </summary>
public sealed class DragDropFileHelper : IDragDropHelper
{
    /// <summary>
    /// The file-URL type is always tried last, after every other type the provider registers. See
    /// CopyDroppedFileAsync.
    /// </summary>
    private const string FileUrlType = "public.file-url";
    private const string ItemType = "public.item";
    private const string DropWorkingSubdirectory = "DroppedFiles";

    /// <inheritdoc />
    public bool IsFileDrag(DragEventArgs e)
    {
        // Any failure while inspecting the session counts as "not a file drag". It never reaches
        // the caller.
        try
        {
            var session = GetDropSession(e);
            if (session is null)
                return false;

            foreach (var item in session.Items)
            {
                var provider = item.ItemProvider;
                // One matching item is enough to treat the whole session as a file drag.
                if (provider.HasItemConformingTo(ItemType)
                    || provider.HasItemConformingTo(FileUrlType))
                    return true;
            }

            return false;
        }
        catch
        {
            return false;
        }
    }

    /// <inheritdoc />
    public async Task<IReadOnlyList<string>> GetDroppedPathsAsync(
        DropEventArgs e,
        IReadOnlySet<string> allowedExtensions)
    {
        // Any exception during the copy yields an empty list rather than a partial one, so callers
        // see all or nothing.
        try
        {
            return await GetDroppedPathsCoreAsync(e, allowedExtensions).ConfigureAwait(false);
        }
        catch
        {
            return Array.Empty<string>();
        }
    }

    private static async Task<IReadOnlyList<string>> GetDroppedPathsCoreAsync(
        DropEventArgs e,
        IReadOnlySet<string> allowedExtensions)
    {
        var session = GetDropSession(e);
        if (session is null)
            return Array.Empty<string>();

        var destDir = Path.Combine(FileSystem.AppDataDirectory, DropWorkingSubdirectory);
        // The directory is created before the copies start in parallel, so no copy races to create
        // it.
        Directory.CreateDirectory(destDir);

        // Every item is copied concurrently. Task.WhenAll keeps the results in session order.
        var copyTasks = session.Items
            .Select(item => CopyDroppedFileAsync(item.ItemProvider, destDir, allowedExtensions))
            .ToArray();

        var copiedPaths = await Task.WhenAll(copyTasks).ConfigureAwait(false);

        // Items that were skipped, rejected or failed produce null and are dropped here. The
        // result holds only working-copy paths that exist.
        return copiedPaths
            .Where(path => path is not null)
            .Select(path => path!)
            .ToList();
    }

    /// <summary>
    /// Derives a STABLE subdirectory from the dropped file's ORIGINAL location.
    /// The same source file always maps to the same slot, on every platform
    /// and every launch -- crucially it does NOT depend on when the file was
    /// dropped, so launch order and earlier drops cannot change it.
    /// </summary>
    private static string SlotFor(string sourcePath)
    {
        // Normalize, so the same file resolves to the same slot whether or not
        // there is a trailing slash, or what case the path comes back in.
        var normalized = (sourcePath ?? string.Empty).Trim()
            .TrimEnd('/', '\\').ToLowerInvariant();
        // Only the first 4 bytes of the hash are kept. The slot name is therefore 8 lowercase hex
        // characters, e.g. a hash starting 0x3F 0xA0 0x01 0xBC gives "3fa001bc".
        var hash = SHA256.HashData(Encoding.UTF8.GetBytes(normalized));
        return Convert.ToHexString(hash, 0, 4).ToLowerInvariant();
    }

    private static async Task<string?> CopyDroppedFileAsync(
        NSItemProvider provider,
        string destinationDirectory,
        IReadOnlySet<string> allowedExtensions)
    {
        // Both "public.file-url" and "public.url" are filtered out, and "public.file-url" is
        // appended again at the end. It is tried last, and exactly once, even when the provider
        // never registered it.
        var typeIdentifiers = (provider.RegisteredTypeIdentifiers ?? Array.Empty<string>())
            .Where(t => t != FileUrlType && t != "public.url")
            .Append(FileUrlType)
            .ToArray();

        // Types are tried one at a time. The first attempt that reports Loaded ends the loop,
        // including a rejection by extension.
        foreach (var typeIdentifier in typeIdentifiers)
        {
            var (loaded, workingPath) = await TryLoadInPlaceAsync(
                provider, typeIdentifier, destinationDirectory, allowedExtensions).ConfigureAwait(false);
            if (loaded)
                return workingPath;
        }

        return null;
    }

    private static Task<(bool Loaded, string? WorkingPath)> TryLoadInPlaceAsync(
        NSItemProvider provider,
        string typeIdentifier,
        string destinationDirectory,
        IReadOnlySet<string> allowedExtensions)
    {
        // Each branch of the callback calls TrySetResult exactly once. The returned task therefore
        // always completes, even when the callback throws.
        var tcs = new TaskCompletionSource<(bool, string?)>();

        provider.LoadInPlaceFileRepresentation(typeIdentifier, (url, isInPlace, error) =>
        {
            var accessing = false;
            try
            {
                if (error is not null || url is null)
                {
                    tcs.TrySetResult((false, null));
                    return;
                }

                // The result is remembered so that access is released in finally only when it was
                // actually granted.
                accessing = url.StartAccessingSecurityScopedResource();
                var sourcePath = url.Path;

                // A URL that does not point at an existing file, such as a directory, is not
                // loaded. The next type identifier is then tried.
                if (string.IsNullOrEmpty(sourcePath) || !File.Exists(sourcePath))
                {
                    tcs.TrySetResult((false, null));
                    return;
                }

                var extension = Path.GetExtension(sourcePath);
                // An empty set means every extension is allowed. Otherwise the set's own comparer
                // decides, and the extension includes its leading dot, e.g. ".txt".
                if (allowedExtensions.Count > 0 && !allowedExtensions.Contains(extension))
                {
                    // Wrong type: report the item as handled so no other type
                    // identifier is tried, but return no path.
                    tcs.TrySetResult((true, null));
                    return;
                }

                // Work in a COPY inside a slot derived from the source path, so
                // the same source always lands in the same place.
                var suggestedName = Path.GetFileName(provider.SuggestedName ?? string.Empty);
                // SuggestedName is used when it is a real file name. Without an extension it takes
                // the source's extension, e.g. "Report" from "/x/Report.pdf" becomes "Report.pdf".
                // Otherwise the source's own file name is used.
                var fileName = !string.IsNullOrWhiteSpace(suggestedName)
                    && suggestedName != "." && suggestedName != ".."
                    ? (Path.HasExtension(suggestedName) ? suggestedName : suggestedName + extension)
                    : Path.GetFileName(sourcePath);
                // The slot depends only on the source path. Dropping the same file again
                // overwrites the earlier working copy.
                var destinationFolder = Path.Combine(destinationDirectory, SlotFor(sourcePath));
                Directory.CreateDirectory(destinationFolder);
                var destination = Path.Combine(destinationFolder, fileName);

                // The copy is rejected unless the resolved destination sits directly inside the
                // slot folder. A name that resolves elsewhere is never written.
                var fullFolder = Path.GetFullPath(destinationFolder).TrimEnd(Path.DirectorySeparatorChar);
                var fullDestination = Path.GetFullPath(destination);
                if (!string.Equals(Path.GetDirectoryName(fullDestination), fullFolder, StringComparison.Ordinal))
                {
                    tcs.TrySetResult((false, null));
                    return;
                }

                // The copy happens while security-scoped access to the source is still open. It
                // overwrites any earlier copy in the same slot.
                File.Copy(sourcePath, destination, overwrite: true);

                // A bookmark is registered only for in-place URLs. A copy from a provider-supplied
                // temporary file gets no write-back.
                if (isInPlace)
                {
                    // Capture the write-back bookmark NOW, while the provider's
                    // access is still valid, and register it against the
                    // working copy so it can be written back to the original.
                    var bookmark = url.CreateBookmarkData(
                        NSUrlBookmarkCreationOptions.WithSecurityScope,
                        null,
                        null,
                        out var bookmarkError);

                    // If the bookmark fails, the drop still succeeds, but the working copy has no
                    // way to reach its original.
                    if (bookmarkError is null && bookmark is not null)
                    {
                        SecurityScopedFileAccess.Register(destination, bookmark.ToArray());
                    }
                }

                tcs.TrySetResult((true, destination));
            }
            catch
            {
                tcs.TrySetResult((false, null));
            }
            finally
            {
                // This runs on every path, including early returns, so access is never left open
                // after the callback.
                if (accessing && url is not null)
                    url.StopAccessingSecurityScopedResource();
            }
        });

        return tcs.Task;
    }

    private static IUIDropSession? GetDropSession(DragEventArgs e)
    {
        return e.PlatformArgs?.DropSession;
    }

    private static IUIDropSession? GetDropSession(DropEventArgs e)
    {
        return e.PlatformArgs?.DropSession;
    }
}
#else
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;

namespace VelriLio.Maui.DragDrop;

/// <summary>
/// Portable implementation: the drop hands over the file paths of its DataPackage, either as
/// the "FilePaths" property (a list of paths) or as its text, one path or file URL a line. The
/// files are used where they are, so no working copy and no bookmark is made.
/// </summary>
public sealed class DragDropFileHelper : IDragDropHelper
{
    private const string FilePathsProperty = "FilePaths";

    /// <inheritdoc />
    public bool IsFileDrag(DragEventArgs e)
        => e.Data.Properties.ContainsKey(FilePathsProperty) || ParsePaths(e.Data.Text).Any();

    /// <inheritdoc />
    public async Task<IReadOnlyList<string>> GetDroppedPathsAsync(
        DropEventArgs e,
        IReadOnlySet<string> allowedExtensions)
    {
        try
        {
            var paths = e.Data.Properties.TryGetValue(FilePathsProperty, out var listed) && listed is IEnumerable<string> list
                ? list
                : ParsePaths(await e.Data.GetTextAsync().ConfigureAwait(false));
            // Only existing files pass, and an empty set means every extension is allowed.
            return paths
                .Where(File.Exists)
                .Where(p => allowedExtensions.Count == 0 || allowedExtensions.Contains(Path.GetExtension(p)))
                .ToList();
        }
        catch
        {
            return Array.Empty<string>();
        }
    }

    private static IEnumerable<string> ParsePaths(string? text)
        => (text ?? string.Empty)
            .Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Select(l => Uri.TryCreate(l, UriKind.Absolute, out var u) && u.IsFile ? u.LocalPath : l)
            .Where(Path.IsPathRooted);
}
#endif
