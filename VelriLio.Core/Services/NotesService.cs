/*
 * Holds each opened notes file in memory, keyed by its full path. Edits change the in-memory
 * document and then rewrite the whole file through SaveAsync, which also runs while loading, and
 * the settings list of note paths is rewritten from the loaded keys whenever a file is registered
 * or closed. That is how InitializeAsync reopens the same files on the next start. Registering or
 * closing sends a files-changed message; adding, editing or deleting a note sends a notes-changed
 * message carrying the STIG ID.
 */
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using VelriLio.Core.Helpers;
using VelriLio.Core.Messages;
using VelriLio.Core.Models;

namespace VelriLio.Core.Services;

/// <summary>
/// Manages opening, editing and saving of <c>.notes</c> files: JSON <see cref="NotesFileDocument"/>s
/// holding notes per STIG ID for one STIG. A single instance shares its open files across the
/// application and announces every added, edited or removed note through the messenger.
/// </summary>
public sealed class NotesService : INotesService
{
    /// <summary>
    /// Populate keeps the document's case-insensitive NotesByStigId dictionary when reading.
    /// </summary>
    private static readonly JsonSerializerOptions JsonOptions = new()
    {
        WriteIndented = true,
        PropertyNameCaseInsensitive = true,
        PreferredObjectCreationHandling = JsonObjectCreationHandling.Populate
    };

    private readonly ISettingsService _settings;
    private readonly ILogger<NotesService>? _logger;
    /// <summary>
    /// Keys come from Normalize and ignore case, so "C:\a\x.notes" and "c:\A\x.notes" are one
    /// entry.
    /// </summary>
    private readonly ConcurrentDictionary<string, LoadedNotesFile> _loaded = new(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Only SaveAsync waits on this, so writes to notes files run one at a time.
    /// </summary>
    private readonly SemaphoreSlim _fileLock = new(1, 1);

    public NotesService(ISettingsService settings, ILogger<NotesService>? logger = null)
    {
        _settings = settings;
        _logger = logger;
    }

    /// <summary>
    /// A copied list, so callers can iterate it while files open or close.
    /// </summary>
    public IReadOnlyList<LoadedNotesFile> LoadedFiles => _loaded.Values.ToList();

    /// <summary>
    /// Cleared at the start of each OpenAsync and set only there.
    /// </summary>
    public string? LastOpenError { get; private set; }

    private static void RaiseFilesChanged() => WeakReferenceMessenger.Default.Send(new NotesFilesChangedMessage());
    private static void RaiseNotesChanged(string stigId) => WeakReferenceMessenger.Default.Send(new NotesChangedMessage(stigId));

    /// <summary>
    /// A relative path is resolved against the current directory.
    /// </summary>
    private static string Normalize(string path) => Path.GetFullPath(path);

    public async Task InitializeAsync()
    {
        // The settings list is copied first because each successful open calls RememberOpenFiles,
        // which replaces NotesFilePaths during the loop.
        foreach (var path in _settings.NotesFilePaths.ToList())
        {
            if (!_loaded.ContainsKey(Normalize(path)))
                await OpenAsync(path);
        }
        // Paths that failed to open vanish from settings.
        RememberOpenFiles();
    }

    public async Task<LoadedNotesFile?> OpenAsync(string filePath)
    {
        LastOpenError = null;
        if (string.IsNullOrWhiteSpace(filePath))
        {
            LastOpenError = "No file path was provided.";
            return null;
        }
        if (!File.Exists(filePath))
        {
            LastOpenError = $"File not found:\n{filePath}";
            return null;
        }

        try
        {
            JsonNode? node;
            using (SecurityScopedFileAccess.BeginFolderAccess(Path.GetDirectoryName(filePath) ?? string.Empty))
            {
                await using var stream = File.OpenRead(filePath);
                node = await JsonNode.ParseAsync(stream, new JsonNodeOptions { PropertyNameCaseInsensitive = true });
            }
            // Only a document with NotesByStigId is a notes file: any other JSON (a .cklb) would be
            // overwritten by the next note saved to it.
            var doc = (node as JsonObject)?["NotesByStigId"] is JsonObject ? node.Deserialize<NotesFileDocument>(JsonOptions) : null;
            if (doc is null)
            {
                LastOpenError = "Not a notes file.";
                return null;
            }
            // Registering replaces any entry already held under the same full path.
            return RegisterLoaded(filePath, doc);
        }
        catch (Exception ex)
        {
            LastOpenError = ex.Message;
            _logger?.LogError(ex, "Failed to open notes file {FilePath}", filePath);
            return null;
        }
    }

    public async Task<LoadedNotesFile> CreateAsync(string filePath, NotesStigInfo stig)
    {
        // The file is registered and announced before it is written; it stays loaded whatever
        // SaveAsync returns.
        var file = RegisterLoaded(filePath, new NotesFileDocument { Stig = stig });
        await SaveAsync(file.FilePath);
        return file;
    }

    public LoadedNotesFile RegisterLoaded(string filePath, NotesFileDocument document)
    {
        // The stored FilePath is the full path, so later calls may name the file by any spelling
        // that normalizes to it.
        var key = Normalize(filePath);
        var file = new LoadedNotesFile(key, document);
        _loaded[key] = file;
        RememberOpenFiles();
        RaiseFilesChanged();
        return file;
    }

    public void Close(string filePath)
    {
        if (_loaded.TryRemove(Normalize(filePath), out _))
        {
            RememberOpenFiles();
            RaiseFilesChanged();
        }
    }

    /// <summary>
    /// Collects matching notes across every open file; the NoteView objects wrap the live NoteEntry
    /// instances, not copies.
    /// </summary>
    public IReadOnlyList<NoteView> GetNotes(string stigId)
    {
        var result = new List<NoteView>();
        if (string.IsNullOrWhiteSpace(stigId)) return result;

        foreach (var file in _loaded.Values)
        {
            if (file.Document.NotesByStigId.TryGetValue(stigId, out var notes))
                result.AddRange(notes.Select(n => new NoteView(file.FilePath, stigId, n, file.DisplayName)));
        }
        return result;
    }

    /// <summary>
    /// The file for the finding's STIG (same benchmark id) wins, then a file that already holds
    /// notes for the STIG ID, then the only open file.
    /// </summary>
    public string? ResolveTargetFilePath(string stigId, NotesStigInfo? findingStig)
    {
        // For example, with two files open and neither matching the benchmark id nor holding notes
        // for the STIG ID, the result is null; with one file open it is that file.
        var files = _loaded.Values.ToList();
        if (!string.IsNullOrWhiteSpace(findingStig?.BenchmarkId))
        {
            var match = files.FirstOrDefault(f => string.Equals(f.Document.Stig?.BenchmarkId, findingStig.BenchmarkId, StringComparison.OrdinalIgnoreCase));
            if (match is not null) return match.FilePath;
        }
        var holder = files.FirstOrDefault(f => !string.IsNullOrWhiteSpace(stigId) && f.Document.NotesByStigId.ContainsKey(stigId));
        if (holder is not null) return holder.FilePath;
        return files.Count == 1 ? files[0].FilePath : null;
    }

    public async Task<NoteEntry?> AddNoteAsync(string filePath, string stigId, string text, string? title = null, string? author = null)
    {
        // A blank STIG ID or a file that is not loaded returns null without saving anything.
        if (string.IsNullOrWhiteSpace(stigId) || !_loaded.TryGetValue(Normalize(filePath), out var file)) return null;

        var note = new NoteEntry { Text = text ?? string.Empty, Title = title, Author = author };
        if (!file.Document.NotesByStigId.TryGetValue(stigId, out var notes))
        {
            notes = new List<NoteEntry>();
            file.Document.NotesByStigId[stigId] = notes;
        }
        notes.Add(note);
        // The message is sent after the save whether or not the save succeeded.
        await SaveAsync(file.FilePath);
        RaiseNotesChanged(stigId);
        return note;
    }

    public async Task<bool> UpdateNoteAsync(string filePath, string noteId, string text, string? title = null)
    {
        if (!_loaded.TryGetValue(Normalize(filePath), out var file)) return false;

        var (stigId, note) = FindNote(file.Document, noteId);
        if (note is null) return false;

        note.Text = text ?? string.Empty;
        // A null title leaves the existing one.
        note.Title = title ?? note.Title;
        // Modified is set in local time.
        note.Modified = DateTime.Now;
        await SaveAsync(file.FilePath);
        RaiseNotesChanged(stigId);
        return true;
    }

    public async Task<bool> DeleteNoteAsync(string filePath, string noteId)
    {
        if (!_loaded.TryGetValue(Normalize(filePath), out var file)) return false;

        var (stigId, note) = FindNote(file.Document, noteId);
        if (note is null) return false;

        // FindNote returned the key under which this note was found, so the indexer finds the
        // list.
        var notes = file.Document.NotesByStigId[stigId];
        notes.Remove(note);
        // A STIG ID left without notes is pruned from the file.
        if (notes.Count == 0) file.Document.NotesByStigId.Remove(stigId);
        await SaveAsync(file.FilePath);
        RaiseNotesChanged(stigId);
        return true;
    }

    public async Task<bool> SaveAsync(string filePath)
    {
        var key = Normalize(filePath);
        if (!_loaded.TryGetValue(key, out var file)) return false;

        // The lock spans only the write, so two saves of the same file cannot interleave their
        // output.
        await _fileLock.WaitAsync();
        try
        {
            using (SecurityScopedFileAccess.BeginFolderAccess(Path.GetDirectoryName(key) ?? string.Empty))
            {
                // File.Create truncates an existing file, so the whole document is rewritten on
                // each save.
                await using var stream = File.Create(key);
                await JsonSerializer.SerializeAsync(stream, file.Document, JsonOptions);
            }
            return true;
        }
        catch (Exception ex)
        {
            // Errors are logged and reported through the false result, as for answer files.
            _logger?.LogError(ex, "Failed to save notes file {FilePath}", key);
            return false;
        }
        finally { _fileLock.Release(); }
    }

    /// <summary>
    /// Returns the first note with that id in dictionary order, or an empty STIG ID and a null note
    /// when no list holds it.
    /// </summary>
    private static (string StigId, NoteEntry? Note) FindNote(NotesFileDocument document, string noteId)
    {
        foreach (var (stigId, notes) in document.NotesByStigId)
        {
            var note = notes.FirstOrDefault(n => n.Id == noteId);
            if (note is not null) return (stigId, note);
        }
        return (string.Empty, null);
    }

    private void RememberOpenFiles()
    {
        // Settings therefore always hold full paths, in the loaded files' key order.
        _settings.NotesFilePaths = _loaded.Keys.ToList();
    }
}
