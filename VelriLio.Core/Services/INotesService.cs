using VelriLio.Core.Models;

namespace VelriLio.Core.Services;

/// <summary>
/// Loads, mutates, and persists JSON <c>.notes</c> files — the per-STIG
/// notes.
/// </summary>
public interface INotesService
{
    /// <summary>Backed-by-disk notes files currently in memory, in insertion order.</summary>
    IReadOnlyList<LoadedNotesFile> LoadedFiles { get; }

    /// <summary>Recover any notes-file paths persisted by a previous session
    /// and re-open them.</summary>
    Task InitializeAsync();

    /// <summary>Parse the <c>.notes</c> file at <paramref name="filePath"/> and add it
    /// to the in-memory model. Returns the loaded model on success; null +
    /// <see cref="LastOpenError"/> on failure.</summary>
    Task<LoadedNotesFile?> OpenAsync(string filePath);

    /// <summary>Create a fresh empty notes file at <paramref name="filePath"/>,
    /// populated with the supplied <paramref name="stig"/> identity, and add it
    /// to <see cref="LoadedFiles"/>.</summary>
    Task<LoadedNotesFile> CreateAsync(string filePath, NotesStigInfo stig);

    /// <summary>
    /// Add an already-parsed notes-file model to the in-memory set without
    /// re-parsing the source.
    /// </summary>
    LoadedNotesFile? RegisterLoaded(string filePath, NotesFileDocument document);

    /// <summary>Drop a file from the loaded set (doesn't touch disk).</summary>
    void Close(string filePath);

    /// <summary>
    /// Pluck every note attached to <paramref name="stigId"/> across all loaded
    /// notes files.
    /// </summary>
    IReadOnlyList<NoteView> GetNotes(string stigId);

    /// <summary>
    /// Decide which loaded notes file a finding should be routed into.
    /// Returns the chosen file path, or null if none applies.
    /// </summary>
    string? ResolveTargetFilePath(string stigId, NotesStigInfo? findingStig);

    /// <summary>Append a new note to the in-memory copy of <paramref name="filePath"/>.</summary>
    Task<NoteEntry?> AddNoteAsync(string filePath, string stigId, string text,
        string? title = null, string? author = null);

    /// <summary>Update an existing note by id.</summary>
    Task<bool> UpdateNoteAsync(string filePath, string noteId, string text,
        string? title = null);

    /// <summary>Remove the note at the given id.</summary>
    Task<bool> DeleteNoteAsync(string filePath, string noteId);

    /// <summary>Persist mutations to disk. False when the file is not open or could not be written.</summary>
    Task<bool> SaveAsync(string filePath);

    /// <summary>Most recent open error message, or null if none.</summary>
    string? LastOpenError { get; }
}
