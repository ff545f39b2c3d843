/*
 * Writes a Benchmark model as XCCDF 1.2 XML, either to a file or to a string, with indented UTF-8
 * settings that omit a byte-order mark. Both public methods emit the same sequence by hand: the
 * Benchmark start with id, status and title, then version, target facts, a publisher reference,
 * description and each rule. Because the sequence is repeated in both methods, a change to element
 * order or content must be made in both. The writer settings are built once in the constructor and
 * only read afterward.
 */
using System.Xml;
using System.Text;
using VelriLio.Core.Xccdf.Models;
using System.Collections.Concurrent;

namespace VelriLio.Core.Xccdf;

/// <summary>
/// Exports benchmarks to XCCDF 1.2 format
/// </summary>
public class XccdfExporter
{
    private const string Xccdf12Namespace = "http://checklists.nist.gov/xccdf/1.2";
    private readonly System.Xml.XmlWriterSettings _settings;

    /// <summary>
    /// Initializes a new instance of XccdfExporter
    /// </summary>
    public XccdfExporter()
    {
        // When writing to a TextWriter, the Encoding here does not set the text's encoding; the
        // declaration takes the TextWriter's own encoding.
        _settings = new System.Xml.XmlWriterSettings
        {
            Indent = true,
            Encoding = new System.Text.UTF8Encoding(encoderShouldEmitUTF8Identifier: false)
        };
    }

    /// <summary>
    /// Exports a benchmark to an XCCDF 1.2 file
    /// </summary>
    /// <param name="benchmark">The benchmark to export</param>
    /// <param name="filePath">The output file path</param>
    public void ExportToFile(Benchmark? benchmark, string filePath)
    {
        // Arguments are checked before the file is created, so bad input leaves no partial file
        // behind.
        if (benchmark == null)
            throw new ArgumentNullException(nameof(benchmark));

        if (string.IsNullOrWhiteSpace(filePath))
            throw new ArgumentException("File path cannot be empty", nameof(filePath));

        // Disposing the writer at method end flushes the buffered output and closes the file.
        using var writer = System.Xml.XmlWriter.Create(filePath, _settings);
        writer.WriteStartDocument();

        WriteBenchmarkStart(writer, benchmark);

        // Write version first
        if (benchmark.Version > 0)
        {
            // Written only when Version is positive; for example, Version 3 produces a version
            // element with the text "3", while 0 omits the element.
            writer.WriteStartElement("version", Xccdf12Namespace);
            writer.WriteValue(benchmark.Version.ToString());
            writer.WriteEndElement();
        }

        // Write target facts
        foreach (var fact in benchmark.TargetFacts)
        {
            WriteTargetFact(writer, fact);
        }

        // Write metadata
        if (!string.IsNullOrWhiteSpace(benchmark.Publisher))
        {
            writer.WriteStartElement("reference", Xccdf12Namespace);
            // The publisher goes in a dc-prefixed attribute on an otherwise empty reference
            // element.
            writer.WriteAttributeString("dc", "publisher", "http://purl.org/dc/elements/1.1/", benchmark.Publisher);
            writer.WriteEndElement();
        }

        if (!string.IsNullOrWhiteSpace(benchmark.Description))
        {
            writer.WriteStartElement("description", Xccdf12Namespace);
            writer.WriteValue(benchmark.Description);
            writer.WriteEndElement();
        }

        // Write rules
        foreach (var rule in benchmark.Rules)
        {
            WriteRule(writer, rule);
        }

        // Closes the Benchmark element that WriteBenchmarkStart left open.
        writer.WriteEndElement(); // benchmark
        
        writer.WriteEndDocument();
    }

    /// <summary>
    /// Gets XCCDF content as a string
    /// </summary>
    /// <param name="benchmark">The benchmark to export</param>
    /// <returns>XCCDF XML content as a string</returns>
    public string ExportToString(Benchmark? 		 benchmark)
    {
        if (benchmark == null)
            throw new ArgumentNullException(nameof(benchmark));

        using var stringWriter = new System.IO.StringWriter();
        // Declared after stringWriter, so it is disposed first, but only after the return value
        // has been built.
        using var writer = System.Xml.XmlWriter.Create(stringWriter, _settings);

        writer.WriteStartDocument();
        WriteBenchmarkStart(writer, benchmark);

        // Write metadata
        if (benchmark.Version > 0)
        {
            writer.WriteStartElement("version", Xccdf12Namespace);
            writer.WriteValue(benchmark.Version.ToString());
            writer.WriteEndElement();
        }

        foreach (var fact in benchmark.TargetFacts)
        {
            WriteTargetFact(writer, fact);
        }

        if (!string.IsNullOrWhiteSpace(benchmark.Publisher))
        {
            writer.WriteStartElement("reference", Xccdf12Namespace);
            writer.WriteAttributeString("dc", "publisher", "http://purl.org/dc/elements/1.1/", benchmark.Publisher);
            writer.WriteEndElement();
        }

        if (!string.IsNullOrWhiteSpace(benchmark.Description))
        {
            writer.WriteStartElement("description", Xccdf12Namespace);
            writer.WriteValue(benchmark.Description);
            writer.WriteEndElement();
        }

        foreach (var rule in benchmark.Rules)
        {
            WriteRule(writer, rule);
        }

        writer.WriteEndElement(); // benchmark
        writer.WriteEndDocument();
        // Disposal happens after ToString, so without this flush the buffered end of the document
        // would be missing from the returned string.
        writer.Flush();
        
        return stringWriter.ToString();
    }

    /// <summary>
    /// Leaves the Benchmark element open; the caller must write its children and then close it. A
    /// null Status omits the attribute, but an empty one is written as an empty attribute.
    /// </summary>
    private void WriteBenchmarkStart(System.Xml.XmlWriter writer, Benchmark benchmark)
    {
        writer.WriteStartElement("Benchmark", Xccdf12Namespace);
        // The id attribute is written unconditionally and without a namespace prefix.
        writer.WriteAttributeString("id", benchmark.Id);

        if (benchmark.Status != null)
        {
            writer.WriteAttributeString("status", benchmark.Status);
        }

        if (!string.IsNullOrWhiteSpace(benchmark.Title))
        {
            writer.WriteStartElement("title", Xccdf12Namespace);
            writer.WriteValue(benchmark.Title);
            writer.WriteEndElement();
        }
    }

    private void WriteTargetFact(System.Xml.XmlWriter writer, TargetFact fact)
    {
        // One target-facts element per fact: the FactRef goes in the name attribute and the value
        // becomes the text content.
        writer.WriteStartElement("target-facts", Xccdf12Namespace);
        writer.WriteAttributeString("name", fact.FactRef);
        writer.WriteValue(fact.Value);
        writer.WriteEndElement();
    }

    private void WriteRule(System.Xml.XmlWriter writer, Rule rule)
    {
        writer.WriteStartElement("Rule", Xccdf12Namespace);
        writer.WriteAttributeString("id", rule.Id);

        if (rule.Severity != Severity.Unknown)
        {
            // Uses the enum member's name in lower case; Unknown omits the attribute.
            writer.WriteAttributeString("severity", rule.Severity.ToString().ToLower());
        }

        // Omitted only when Weight is exactly empty; a whitespace-only weight is still written.
        if (rule.Weight != string.Empty)
        {
            writer.WriteAttributeString("weight", rule.Weight);
        }

        if (!string.IsNullOrWhiteSpace(rule.Version))
        {
            writer.WriteAttributeString("version", rule.Version);
        }

        // Child elements always follow the order title, description, rationale, and blank values
        // are skipped.
        if (!string.IsNullOrWhiteSpace(rule.Title))
        {
            writer.WriteStartElement("title", Xccdf12Namespace);
            writer.WriteValue(rule.Title);
            writer.WriteEndElement();
        }

        if (!string.IsNullOrWhiteSpace(rule.Description))
        {
            writer.WriteStartElement("description", Xccdf12Namespace);
            writer.WriteValue(rule.Description);
            writer.WriteEndElement();
        }

        if (!string.IsNullOrWhiteSpace(rule.Rationale))
        {
            writer.WriteStartElement("rationale", Xccdf12Namespace);
            writer.WriteValue(rule.Rationale);
            writer.WriteEndElement();
        }

        writer.WriteEndElement(); // Rule
    }
}
