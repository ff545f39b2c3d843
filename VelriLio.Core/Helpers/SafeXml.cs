using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace VelriLio.Core.Helpers;

/// <summary>
/// STIG-hardened XML parsing helpers.
/// Blocks XXE, DTD processing, external entity resolution, and entity expansion (billion-laughs).
/// </summary>
public static class SafeXml
{
    /// <summary>
    /// Reader settings configured to block all known XML attack vectors.
    /// </summary>
    public static XmlReaderSettings CreateSafeReaderSettings() => new()
    {
        DtdProcessing = DtdProcessing.Prohibit,       // Blocks DOCTYPE/ENTITY declarations entirely
        XmlResolver = null,                            // Blocks external resource resolution (XXE)
        MaxCharactersFromEntities = 1024,              // Caps entity expansion (billion-laughs mitigation)
        MaxCharactersInDocument = 64 * 1024 * 1024,    // 64 MB cap on single document size
        CloseInput = false
    };

    /// <summary>
    /// Loads through the shared safe reader settings, so any DOCTYPE in the file makes the load
    /// throw instead of being processed.
    /// </summary>
    public static XDocument LoadXDocument(string path)
    {
        // CloseInput is false in the settings, but this reader opened the file itself, so
        // disposing it still releases the file handle.
        using var reader = XmlReader.Create(path, CreateSafeReaderSettings());
        return XDocument.Load(reader);
    }

    public static XDocument LoadXDocument(Stream stream)
    {
        // CloseInput is false, so the caller's stream stays open after the load and the caller
        // keeps ownership of it.
        using var reader = XmlReader.Create(stream, CreateSafeReaderSettings());
        return XDocument.Load(reader);
    }

    public static XDocument ParseXDocument(string xml)
    {
        using var stringReader = new StringReader(xml);
        using var reader = XmlReader.Create(stringReader, CreateSafeReaderSettings());
        return XDocument.Load(reader);
    }

    /// <summary>
    /// XmlResolver on the document is cleared as well as on the reader, so neither layer resolves
    /// external resources.
    /// </summary>
    public static XmlDocument LoadXmlDocument(string path)
    {
        var doc = new XmlDocument { XmlResolver = null };
        using var reader = XmlReader.Create(path, CreateSafeReaderSettings());
        doc.Load(reader);
        return doc;
    }

    public static XmlDocument LoadXmlDocumentFromString(string xml)
    {
        var doc = new XmlDocument { XmlResolver = null };
        using var stringReader = new StringReader(xml);
        using var reader = XmlReader.Create(stringReader, CreateSafeReaderSettings());
        doc.Load(reader);
        return doc;
    }

    /// <summary>
    /// Escape hatch: create an XmlReader with the safe settings against an arbitrary stream
    /// (for readers that need streaming control).
    /// </summary>
    public static XmlReader CreateReader(Stream stream) => XmlReader.Create(stream, CreateSafeReaderSettings());
    /// <summary>
    /// The caller owns the returned reader and must dispose it; with CloseInput false, the
    /// underlying reader stays open.
    /// </summary>
    public static XmlReader CreateReader(TextReader textReader) => XmlReader.Create(textReader, CreateSafeReaderSettings());
}
