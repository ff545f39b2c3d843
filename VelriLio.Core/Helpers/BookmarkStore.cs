/*
 * Keeps one byte-array bookmark per normalized path, in separate maps for files and folders, and
 * mirrors every change to an optional JSON file. Every lookup and mutation first runs its path
 * through Normalize, so "C:\Docs\" and "C:\Docs" share a key, while differences in case do not.
 * Each change calls Persist, which rewrites the whole file under a lock with both maps stored as
 * base64 strings. Load and Deserialize go the other way and replace the current contents.
 * Persistence failures are swallowed, so the in-memory maps stay the working copy.
 */
using System.Collections.Concurrent;
using System.Text.Json;

namespace VelriLio.Core.Helpers;

/// <summary>
/// Security-scoped bookmarks for files and folders, keyed by normalized path and
/// optionally persisted as JSON.
/// </summary>
public sealed class BookmarkStore
{
    public enum Kind
    {
        File,
        Folder,
    }

    /// <summary>
    /// Keys are non-empty normalized paths compared ordinally. Values are never empty because Set
    /// and Deserialize drop empty bookmarks.
    /// </summary>
    private readonly ConcurrentDictionary<string, byte[]> _files = new(StringComparer.Ordinal);
    private readonly ConcurrentDictionary<string, byte[]> _folders = new(StringComparer.Ordinal);
    // Serializes writes to the persisted JSON file.
    private readonly object _writeLock = new();
    // Nullable: with no persist path, every Persist()/Load() call no-ops below.
    private readonly string? _persistPath;

    public BookmarkStore() : this(null) { }

    public BookmarkStore(string? persistPath)
    {
        _persistPath = persistPath;
    }

    /// <summary>
    /// A path tracked as both a file and a folder counts twice.
    /// </summary>
    public int Count => _files.Count + _folders.Count;

    public static string Normalize(string? path)
    {
        if (string.IsNullOrWhiteSpace(path)) return string.Empty;
        var trimmed = path.Trim();
        var normalized = trimmed.TrimEnd('/', '\\');
        // Trimming a path made only of separators, such as "/" or "//", would leave nothing, so
        // the first character is kept: "//" becomes "/" rather than the empty key that callers
        // treat as invalid.
        return normalized.Length == 0 ? trimmed[..1] : normalized;
    }

    private ConcurrentDictionary<string, byte[]> Map(Kind kind) =>
        kind == Kind.File ? _files : _folders;

    public void Set(Kind kind, string? path, byte[]? bookmark)
    {
        var key = Normalize(path);
        if (key.Length == 0 || bookmark is null || bookmark.Length == 0) return;
        // Overwrites any bookmark already stored for this key.
        Map(kind)[key] = bookmark;
        Persist();
    }

    public bool TryGet(Kind kind, string? path, out byte[] bookmark)
    {
        bookmark = Array.Empty<byte>();
        var key = Normalize(path);
        if (key.Length == 0) return false;
        if (!Map(kind).TryGetValue(key, out var found) || found is null) return false;
        bookmark = found;
        return true;
    }

    public bool Has(Kind kind, string? path) => TryGet(kind, path, out _);

    /// <summary>Paths currently tracked for the given kind.</summary>
    public IReadOnlyCollection<string> TrackedPaths(Kind kind) =>
        Map(kind).Keys.ToArray();

    public bool Move(Kind kind, string? fromPath, string? toPath)
    {
        var from = Normalize(fromPath);
        var to = Normalize(toPath);
        // A move onto the same key returns false without touching the map or the file. A bookmark
        // already stored at the target is overwritten.
        if (from.Length == 0 || to.Length == 0 || from == to) return false;
        var map = Map(kind);
        if (!map.TryRemove(from, out var bookmark) || bookmark is null) return false;
        map[to] = bookmark;
        Persist();
        return true;
    }

    public void Remove(Kind kind, string? path)
    {
        var key = Normalize(path);
        if (key.Length == 0) return;
        if (Map(kind).TryRemove(key, out _)) Persist();
    }

    // Drops bookmark entries whose target no longer exists on disk. An entry whose
    // existence check throws is treated as still present (never pruned on a
    // transient failure).
    public int Prune(Func<Kind, string, bool>? exists = null)
    {
        exists ??= (kind, path) => kind == Kind.File
            ? File.Exists(path)
            : Directory.Exists(path);
        int removed = 0;
        foreach (var kind in new[] { Kind.File, Kind.Folder })
        {
            var map = Map(kind);
            // Keys are copied to an array first so entries can be removed during the loop.
            foreach (var path in map.Keys.ToArray())
            {
                bool present;
                try { present = exists(kind, path); }
                catch { present = true; }
                if (!present && map.TryRemove(path, out _)) removed++;
            }
        }
        // The file is rewritten once at the end rather than once per removed entry.
        if (removed > 0) Persist();
        return removed;
    }

    // === Persistence ===
    private sealed class Snapshot
    {
        public Dictionary<string, string> Files { get; set; } = new();
        public Dictionary<string, string> Folders { get; set; } = new();
    }

    public string Serialize()
    {
        var snapshot = new Snapshot
        {
            Files = _files.ToDictionary(k => k.Key, v => Convert.ToBase64String(v.Value), StringComparer.Ordinal),
            Folders = _folders.ToDictionary(k => k.Key, v => Convert.ToBase64String(v.Value), StringComparer.Ordinal),
        };
        return JsonSerializer.Serialize(snapshot);
    }

    public void Deserialize(string json)
    {
        void Load(Dictionary<string, string> src, ConcurrentDictionary<string, byte[]> dest)
        {
            foreach (var (path, b64) in src)
            {
                // Keys are normalized again, so JSON keys such as "/a" and "/a/" collapse into one
                // entry and only one of their bookmarks survives.
                var key = Normalize(path);
                if (key.Length == 0) continue;
                try
                {
                    var bytes = Convert.FromBase64String(b64);
                    if (bytes.Length > 0) dest[key] = bytes;
                }
                catch (FormatException)
                {
                    // A corrupt entry must not abort the whole restore.
                }
            }
        }

        // Both maps are emptied before parsing, so blank, malformed or null JSON leaves the store
        // empty rather than keeping the old entries.
        _files.Clear();
        _folders.Clear();
        if (string.IsNullOrWhiteSpace(json)) return;
        Snapshot? snapshot;
        try { snapshot = JsonSerializer.Deserialize<Snapshot>(json); }
        catch (JsonException) { return; }
        if (snapshot is null) return;
        Load(snapshot.Files, _files);
        Load(snapshot.Folders, _folders);
    }

    public void Load()
    {
        // Loading never calls Persist, so a restore does not rewrite the file.
        if (string.IsNullOrEmpty(_persistPath)) return;
        try
        {
            if (File.Exists(_persistPath))
                Deserialize(File.ReadAllText(_persistPath));
        }
        catch { /* cache is best-effort */ }
    }

    private void Persist()
    {
        if (string.IsNullOrEmpty(_persistPath)) return;
        try
        {
            // The lock stops concurrent mutations from interleaving file writes. Each writer
            // serializes the maps as they stand when it takes the lock.
            lock (_writeLock)
            {
                var dir = Path.GetDirectoryName(_persistPath);
                if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                File.WriteAllText(_persistPath, Serialize());
            }
        }
        catch { /* cache is best-effort */ }
    }
}
