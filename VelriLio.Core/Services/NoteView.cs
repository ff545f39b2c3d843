using VelriLio.Core.Models;

namespace VelriLio.Core.Services;

/// <summary>
/// Pairs one note with the file it came from and the STIG ID it belongs to.
/// </summary>
public sealed record NoteView(
    string FilePath,
    string StigId,
    NoteEntry Note,
    string FileDisplayName
);
