using System.IO;
using System.Xml.Linq;
using VelriLio.Core.Services;

namespace VelriLio.Core.Services;

/// <summary>
/// A loaded/resolved answer file: the resolved path plus its parsed XML.
/// </summary>
public sealed class LoadedAnswerFile {
    /// <summary>
    /// Arguments are stored without checks; a null document would make StigName throw on first
    /// access.
    /// </summary>
    public LoadedAnswerFile(string filePath, XDocument document) {
        FilePath = filePath;
        Document = document;
    }

    /// <summary>Fully-resolved on-disk path of the answer file.</summary>
    public string FilePath { get; }

    /// <summary>Parsed XML.</summary>
    public XDocument Document { get; }

    /// <summary>STIG name as stored in the file (the root's <c>Name="..."</c> attribute).</summary>
    public string StigName => Document.Root?.Attribute("Name")?.Value ?? string.Empty;

    /// <summary>What the grid shows: the STIG name, falling back to the filename.</summary>
    public string DisplayName =>
        string.IsNullOrWhiteSpace(StigName)
            ? Path.GetFileNameWithoutExtension(FilePath)
            : $"{StigName} ({Path.GetFileName(FilePath)})";
}
