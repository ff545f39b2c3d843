using System.Collections.Concurrent;
using System.Text.Json;
using VelriLio.Maui.DataGridKit.Models;

namespace VelriLio.Maui.DataGridKit.Stores;

/// <summary>
/// Single-file-per-key JSON persistence. All profiles for a key live in one file:
/// { "Profile Name": GridState, ... }. Writes go to a .tmp file first and then replace the target.
/// </summary>
public sealed partial class JsonFileGridStateStore : IGridStateStore
{
    /// <summary>
    /// Root directory for all key files; created once in the constructor so later writes can assume
    /// it exists.
    /// </summary>
    private readonly string _root;
    /// <summary>
    /// One gate per raw key, so two keys that sanitize to the same file name get separate gates.
    /// </summary>
    private readonly ConcurrentDictionary<string, AsyncLock> _locks = new(StringComparer.Ordinal);

    private static readonly JsonSerializerOptions JsonOptions = new()
    {
        WriteIndented = true,
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
    };

    public JsonFileGridStateStore(string? rootDirectory = null)
    {
        _root = rootDirectory ?? Path.Combine(FileSystem.AppDataDirectory, "GridStates");
        Directory.CreateDirectory(_root);
    }

    private string PathFor(string key) => Path.Combine(_root, SanitizeFileName(key) + ".json");

    public async Task<GridState?> LoadAsync(string key, string profile, CancellationToken ct = default)
    {
        var bag = await ReadBagAsync(key, ct).ConfigureAwait(false);
        return bag.TryGetValue(profile, out var state) ? state : null;
    }

    public async Task SaveAsync(string key, string profile, GridState state, CancellationToken ct = default)
    {
        // Read-modify-write under the key's gate so concurrent saves to different profiles of one
        // key never lose each other's entries.
        var gate = _locks.GetOrAdd(key, _ => new AsyncLock());
        using (await gate.LockAsync(ct).ConfigureAwait(false))
        {
            var bag = await ReadBagAsyncNoLock(key, ct).ConfigureAwait(false);
            bag[profile] = state;
            await WriteBagAsyncNoLock(key, bag, ct).ConfigureAwait(false);
        }
    }

    public async Task DeleteAsync(string key, string profile, CancellationToken ct = default)
    {
        var gate = _locks.GetOrAdd(key, _ => new AsyncLock());
        using (await gate.LockAsync(ct).ConfigureAwait(false))
        {
            var bag = await ReadBagAsyncNoLock(key, ct).ConfigureAwait(false);
            // Only rewrite when a profile was actually removed; deleting a missing profile leaves
            // the file untouched.
            if (bag.Remove(profile))
                await WriteBagAsyncNoLock(key, bag, ct).ConfigureAwait(false);
        }
    }

    public async Task<IReadOnlyList<string>> ListProfilesAsync(string key, CancellationToken ct = default)
    {
        var bag = await ReadBagAsync(key, ct).ConfigureAwait(false);
        // hide the internal auto-snapshot slot from the user-facing list
        return bag.Keys
            .Where(k => k != "__auto__")
            .OrderBy(k => k, StringComparer.OrdinalIgnoreCase)
            .ToList();
    }

    // --- helpers ---

    // Acquires the key's gate itself. Save/Delete hold the gate in the public method and
    // call the no-lock variants; AsyncLock is non-reentrant, so they must never re-enter LockAsync.
    private async Task<Dictionary<string, GridState>> ReadBagAsync(string key, CancellationToken ct)
    {
        var gate = _locks.GetOrAdd(key, _ => new AsyncLock());
        using (await gate.LockAsync(ct).ConfigureAwait(false))
            return await ReadBagAsyncNoLock(key, ct).ConfigureAwait(false);
    }

    private async Task<Dictionary<string, GridState>> ReadBagAsyncNoLock(string key, CancellationToken ct)
    {
        var path = PathFor(key);
        // A missing file means no profiles yet, not an error.
        if (!File.Exists(path))
            return new Dictionary<string, GridState>(StringComparer.Ordinal);

        try
        {
            using var fs = File.OpenRead(path);
            var bag = await JsonSerializer.DeserializeAsync<Dictionary<string, GridState>>(fs, JsonOptions, ct).ConfigureAwait(false);
            // A file holding JSON null deserializes to null; treat it as an empty set.
            return bag ?? new Dictionary<string, GridState>(StringComparer.Ordinal);
        }
        catch (Exception)
        {
            // Corrupt or unreadable file: fall back to an empty profile set.
            return new Dictionary<string, GridState>(StringComparer.Ordinal);
        }
    }

    private async Task WriteBagAsyncNoLock(string key, Dictionary<string, GridState> bag, CancellationToken ct)
    {
        var path = PathFor(key);
        // Serialize fully into the .tmp file first so a failed or cancelled write leaves the
        // existing file intact.
        var tmp = path + ".tmp";
        await using (var fs = File.Create(tmp))
            await JsonSerializer.SerializeAsync(fs, bag, JsonOptions, ct).ConfigureAwait(false);

        // Move cannot overwrite an existing target, so an existing file goes through the replace
        // path instead.
        if (File.Exists(path))
        {
            await ReplaceWithRetryAsync(tmp, path, ct).ConfigureAwait(false);
        }
        else
        {
            File.Move(tmp, path);
        }
    }

    /// <summary>
    /// Replaces <paramref name="path"/> with <paramref name="tmp"/>, retrying a few times while
    /// another process briefly holds the file.
    /// </summary>
    private static async Task ReplaceWithRetryAsync(string tmp, string path, CancellationToken ct)
    {
        for (int attempt = 1; ; attempt++)
        {
            try
            {
                File.Move(tmp, path, overwrite: true);
                return;
            }
            catch (Exception ex) when (attempt < 5 && ex is IOException or UnauthorizedAccessException)
            {
                await Task.Delay(50 * attempt, ct).ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Collapse key chars not safe on the file system to '_'. Used only for the file name;
    /// the dictionary keys and the per-key gates use the raw key.
    /// </summary>
    private static string SanitizeFileName(string key)
    {
        var invalid = Path.GetInvalidFileNameChars();
        var sanitized = new string(key.Select(c => invalid.Contains(c) ? '_' : c).ToArray());
        // A key made only of whitespace, or an empty key, still yields a usable file name, e.g. "
        // " becomes "_".
        return string.IsNullOrWhiteSpace(sanitized) ? "_" : sanitized;
    }

    /// <summary>Minimal async mutex per key (no external deps).</summary>
    private sealed class AsyncLock
    {
        /// <summary>
        /// Initial and max count 1 makes this a mutex; it is not reentrant, so a holder must never
        /// wait on it again.
        /// </summary>
        private readonly SemaphoreSlim _sem = new(1, 1);

        public async Task<Releaser> LockAsync(CancellationToken ct)
        {
            await _sem.WaitAsync(ct).ConfigureAwait(false);
            return new Releaser(_sem);
        }

        public readonly struct Releaser : IDisposable
        {
            private readonly SemaphoreSlim _sem;
            public Releaser(SemaphoreSlim sem) => _sem = sem;
            /// <summary>
            /// Releases on dispose, so the using block frees the gate even when the body throws.
            /// </summary>
            public void Dispose() => _sem.Release();
        }
    }
}
