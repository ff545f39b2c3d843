using System.IO;
using VelriLio.Core.Models;

namespace VelriLio.Core.Services;

/// <summary>
/// A loaded notes file: the resolved path plus its parsed JSON document.
/// </summary>
public sealed class LoadedNotesFile
{
    public LoadedNotesFile(string filePath, NotesFileDocument document)
    {
        FilePath = filePath;
        Document = document;
    }

    /// <summary>Fully-resolved on-disk path of the notes file.</summary>
    public string FilePath { get; }

    /// <summary>Parsed notes document.</summary>
    public NotesFileDocument Document { get; }

    /// <summary>What the grid shows: the STIG title, falling back to the filename.</summary>
    public string DisplayName =>
        string.IsNullOrWhiteSpace(Document.Stig?.Title)
            ? Path.GetFileNameWithoutExtension(FilePath)
            : $"{Document.Stig.Title} ({Path.GetFileName(FilePath)})";
}
