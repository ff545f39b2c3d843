/*
 * Reads STIG benchmarks in XCCDF form into STIGBenchmark and STIGRule objects. ParseFileAsync and
 * ParseZipAsync load whole documents and pass them to ParseDocument. ParseDocument reads the
 * benchmark metadata and profiles, then calls ParseRule for each Rule in each top-level Group, and
 * ParseRule splits the description through ApplyDescription and ExtractDescriptionField. ParseRule
 * also writes to the benchmark it is given, filling DcIdentifier from rule references when the
 * benchmark's own reference had none. ParseMetadataAsync and ParseMetadataFromBytes instead stream
 * through the header elements only and stop at the first Group, building no rules.
 */
using System.Xml.Linq;
using VelriLio.Core.Models;

namespace VelriLio.Core.Services;

public static class XccdfParser
{
    public static async Task<STIGBenchmark> ParseFileAsync(string filePath)
    {
        // The blocking load runs on the thread pool, and ConfigureAwait(false) lets the parse
        // continue on any thread.
        var xdoc = await Task.Run(() => Helpers.SafeXml.LoadXDocument(filePath)).ConfigureAwait(false);
        return ParseDocument(xdoc);
    }

    public static STIGBenchmark ParseDocument(XDocument xdoc)
    {
        // An unprefixed root namespace is used as is. A root with no default namespace gets XCCDF
        // 1.1 if it has a 1.1 title child, and 1.2 otherwise.
        var ns = xdoc.Root?.GetDefaultNamespace() ?? XNamespace.None;
        
        if (ns == XNamespace.None)
        {
            ns = "http://checklists.nist.gov/xccdf/1.1";
            if (xdoc.Root?.Element(ns + "title") == null)
                ns = "http://checklists.nist.gov/xccdf/1.2";
        }

        var benchmark = xdoc.Root;
        if (benchmark == null)
        {
            throw new InvalidOperationException("Invalid STIG XML file - root element is null");
        }
        
        if (!benchmark.Name.LocalName.Equals("Benchmark", StringComparison.OrdinalIgnoreCase))
        {
            if (benchmark.Name.LocalName.Equals("CHECKLIST", StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException("This appears to be a CKL checklist file, not a STIG XCCDF file. Please select STIG XML files (XCCDF format).");
            }
            throw new InvalidOperationException("Invalid STIG XML file - expected Benchmark element, found " + benchmark.Name.LocalName);
        }

        var stigBenchmark = new STIGBenchmark
        {
            Id = benchmark.Attribute("id")?.Value ?? "",
            Title = benchmark.Element(ns + "title")?.Value ?? "",
            Description = benchmark.Element(ns + "description")?.Value ?? "",
            Version = benchmark.Element(ns + "version")?.Value ?? "",
            Status = benchmark.Element(ns + "status")?.Value ?? ""
        };

        // Parsed with the current culture's formats; an absent or unparseable date leaves
        // StatusDate unset.
        if (DateTime.TryParse(benchmark.Element(ns + "status")?.Attribute("date")?.Value, out var stigReleaseDate))
        {
            stigBenchmark.StatusDate = stigReleaseDate;
        }

        stigBenchmark.ReleaseInfo = benchmark.Elements(ns + "plain-text")
            .FirstOrDefault(e => e.Attribute("id")?.Value == "release-info")?.Value ?? "";

        // The benchmark-level reference is read before any rule, so its identifier wins over the
        // ones ParseRule finds in rule references.
        var reference = benchmark.Element(ns + "reference");
        if (reference != null)
        {
            XNamespace dc = "http://purl.org/dc/elements/1.1/";
            stigBenchmark.Publisher = reference.Element(dc + "publisher")?.Value ?? "";
            stigBenchmark.Source = reference.Element(dc + "source")?.Value ?? "";
            stigBenchmark.DcIdentifier = reference.Element(dc + "identifier")?.Value ?? "";
        }

        var profiles = benchmark.Elements(ns + "Profile");
        foreach (var profile in profiles)
        {
            var profileId = profile.Attribute("id")?.Value ?? "";
            // Only select elements whose selected attribute is exactly "true" count; a missing
            // idref becomes an empty string in the list.
            var selectedRules = profile.Elements(ns + "select")
                .Where(s => s.Attribute("selected")?.Value == "true")
                .Select(s => s.Attribute("idref")?.Value ?? "")
                .ToList();
            stigBenchmark.Profiles[profileId] = selectedRules;
        }

        // Only Groups directly under Benchmark, and Rules directly under those Groups, are
        // visited; rules keep document order.
        var groups = benchmark.Elements(ns + "Group");
        foreach (var group in groups)
        {
            var groupId = group.Attribute("id")?.Value ?? "";
            var rules = group.Elements(ns + "Rule");

            foreach (var rule in rules)
            {
                var stigRule = ParseRule(rule, ns, groupId, stigBenchmark);
                stigBenchmark.Rules.Add(stigRule);
            }
        }

        return stigBenchmark;
    }

    private static STIGRule ParseRule(XElement rule, XNamespace ns, string groupId, STIGBenchmark benchmark)
    {
        var stigRule = new STIGRule
        {
            GroupId = groupId,
            RuleId = rule.Attribute("id")?.Value ?? "",
            Title = rule.Element(ns + "title")?.Value ?? "",
            Severity = rule.Attribute("severity")?.Value ?? "",
            Weight = rule.Attribute("weight")?.Value ?? "",
            Version = rule.Element(ns + "version")?.Value ?? ""
        };

        // Value joins all text under description, so escaped markup arrives as literal tags for
        // ExtractDescriptionField. Real child elements would lose their tags and give empty
        // fields.
        var description = rule.Element(ns + "description");
        if (description != null)
        {
            ApplyDescription(stigRule, description.Value);
        }

        var check = rule.Element(ns + "check");
        if (check != null)
        {
            stigRule.CheckContent = check.Element(ns + "check-content")?.Value ?? "";

            var checkContentRef = check.Element(ns + "check-content-ref");
            if (checkContentRef != null)
            {
                stigRule.CheckContentRefHref = checkContentRef.Attribute("href")?.Value ?? "";
                stigRule.CheckContentRefName = checkContentRef.Attribute("name")?.Value ?? "";
            }
        }

        var fixText = rule.Element(ns + "fixtext");
        if (fixText != null)
        {
            stigRule.FixText = fixText.Value;
        }

        // An ident whose system contains "cci" in any case is a CCI reference. Others keep their
        // system as a prefix, so system "legacy" with value "V-1" becomes "legacy:V-1".
        var idents = rule.Elements(ns + "ident");
        foreach (var ident in idents)
        {
            var system = ident.Attribute("system")?.Value ?? "";
            if (system.Contains("cci", StringComparison.OrdinalIgnoreCase))
            {
                stigRule.CCIRefs.Add(ident.Value);
            }
            else
            {
                stigRule.Identifiers.Add($"{system}:{ident.Value}");
            }
        }

        var references = rule.Elements(ns + "reference");
        foreach (var reference in references)
        {
            var href = reference.Attribute("href")?.Value ?? "";
            XNamespace dc = "http://purl.org/dc/elements/1.1/";
            var title = reference.Element(dc + "title")?.Value ?? "";
            // Falls back to an unqualified title element when there is no Dublin Core title.
            if (string.IsNullOrEmpty(title))
            {
                title = reference.Element("title")?.Value ?? "";
            }
            stigRule.References.Add($"{title}: {href}");
            
            // The first rule reference with a non-empty identifier fills an empty benchmark
            // DcIdentifier. Later ones are ignored because the field is then set.
            if (string.IsNullOrEmpty(benchmark.DcIdentifier))
            {
                var refId = reference.Element(dc + "identifier")?.Value ?? "";
                if (!string.IsNullOrEmpty(refId))
                {
                    benchmark.DcIdentifier = refId;
                }
            }
        }

        return stigRule;
    }

    private static void ApplyDescription(STIGRule stigRule, string descText)
    {
        stigRule.VulnDiscussion = ExtractDescriptionField(descText, "VulnDiscussion");
        stigRule.FalsePositives = ExtractDescriptionField(descText, "FalsePositives");
        stigRule.FalseNegatives = ExtractDescriptionField(descText, "FalseNegatives");
        stigRule.Documentable = ExtractDescriptionField(descText, "Documentable");
        stigRule.Mitigations = ExtractDescriptionField(descText, "Mitigations");
        stigRule.SeverityOverrideGuidance = ExtractDescriptionField(descText, "SeverityOverrideGuidance");
        stigRule.PotentialImpacts = ExtractDescriptionField(descText, "PotentialImpacts");
        stigRule.ThirdPartyTools = ExtractDescriptionField(descText, "ThirdPartyTools");
        stigRule.MitigationControl = ExtractDescriptionField(descText, "MitigationControl");
        stigRule.Responsibility = ExtractDescriptionField(descText, "Responsibility");
        stigRule.IAControls = ExtractDescriptionField(descText, "IAControls");

        // Blank descriptions are never marked degraded. Otherwise the raw text is kept when
        // VulnDiscussion is missing or the markup is not well-formed, so the text is still
        // available when the fields come out empty or partial.
        var isFragment = !string.IsNullOrWhiteSpace(descText);
        if (isFragment &&
            (string.IsNullOrEmpty(stigRule.VulnDiscussion) || !IsWellFormedFragment(descText)))
        {
            stigRule.ParseDegraded = true;
            stigRule.DescriptionRaw = descText;
        }
    }

    private static bool IsWellFormedFragment(string fragment)
    {
        try
        {
            // Wrapping the text in <d> lets several sibling tags and loose text form one document.
            // Reading to the end raises any XmlException, which means the markup is not
            // well-formed; other exception types are not caught.
            using var sr = new StringReader("<d>" + fragment + "</d>");
            using var reader = System.Xml.XmlReader.Create(sr, Helpers.SafeXml.CreateSafeReaderSettings());
            while (reader.Read())
            {
            }

            return true;
        }
        catch (System.Xml.XmlException)
        {
            return false;
        }
    }

    /// <summary>
    /// Takes the text between the first exact &lt;field&gt; and the first &lt;/field&gt; after it,
    /// trimmed; "&lt;A&gt; x &lt;/A&gt;" for A gives "x". A missing tag gives "". So do tags with
    /// attributes or different casing, since the search is ordinal.
    /// </summary>
    public static string ExtractDescriptionField(string description, string fieldName)
    {
        var startTag = $"<{fieldName}>";
        var endTag = $"</{fieldName}>";
        
        var startIndex = description.IndexOf(startTag, StringComparison.Ordinal);
        if (startIndex == -1) return "";
        
        startIndex += startTag.Length;
        var endIndex = description.IndexOf(endTag, startIndex, StringComparison.Ordinal);
        if (endIndex == -1) return "";
        
        return description.Substring(startIndex, endIndex - startIndex).Trim();
    }

    /// <summary>
    /// Every entry whose file name ends in .xml is copied to a temp file and parsed in archive
    /// order. A failure in any entry ends the whole call with that exception, and the temp file is
    /// still deleted.
    /// </summary>
    public static async Task<List<STIGBenchmark>> ParseZipAsync(string zipPath)
    {
        var benchmarks = new List<STIGBenchmark>();

        using var archive = System.IO.Compression.ZipFile.OpenRead(zipPath);
        foreach (var entry in archive.Entries.Where(e => e.Name.EndsWith(".xml", StringComparison.OrdinalIgnoreCase)))
        {
            // GetTempFileName creates an empty file, which File.Create below overwrites.
            var tempPath = System.IO.Path.GetTempFileName();
            try
            {
                using (var entryStream = entry.Open())
                using (var fileStream = File.Create(tempPath))
                {
                    await entryStream.CopyToAsync(fileStream).ConfigureAwait(false);
                }

                var benchmark = await ParseFileAsync(tempPath).ConfigureAwait(false);
                benchmarks.Add(benchmark);
            }
            finally
            {
                if (File.Exists(tempPath))
                {
                    File.Delete(tempPath);
                }
            }
        }

        return benchmarks;
    }

    public static async Task<STIGBenchmark> ParseMetadataAsync(string filePath)
    {
        var bytes = await File.ReadAllBytesAsync(filePath).ConfigureAwait(false);
        return ParseMetadataFromBytes(bytes);
    }

    public static STIGBenchmark ParseMetadataFromBytes(byte[] bytes)
    {
        var benchmark = new STIGBenchmark();

        // DTDs are ignored and no resolver is set, so no external resources are resolved. Skipping
        // comments, whitespace and processing instructions leaves fewer nodes for the loop.
        var readerSettings = new System.Xml.XmlReaderSettings
        {
            DtdProcessing = System.Xml.DtdProcessing.Ignore,
            XmlResolver = null,
            IgnoreComments = true,
            IgnoreWhitespace = true,
            IgnoreProcessingInstructions = true
        };

        using var ms = new System.IO.MemoryStream(bytes, writable: false);
        using var reader = System.Xml.XmlReader.Create(ms, readerSettings);

        // Compares the qualified name, so the first element named exactly "Benchmark" is used
        // wherever it sits.
        if (!reader.ReadToFollowing("Benchmark"))
        {
            throw new InvalidOperationException("Not an XCCDF Benchmark file.");
        }

        benchmark.Id = reader.GetAttribute("id") ?? "";

        // Moves off the Benchmark start tag to its first child.
        reader.Read();

        // Each handled case consumes its whole element, so the loop only calls Read for nodes that
        // are not elements. Skip passes unknown elements with their subtrees, which keeps the loop
        // on Benchmark's direct children.
        while (!reader.EOF)
        {
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            // Names match on local name in any namespace.
            switch (reader.LocalName)
            {
                case "title":
                    benchmark.Title = reader.ReadElementContentAsString();
                    break;

                case "description":
                    benchmark.Description = reader.ReadElementContentAsString();
                    break;

                case "version":
                    benchmark.Version = reader.ReadElementContentAsString();
                    break;

                case "status":
                    // The date attribute must be read before ReadElementContentAsString moves the
                    // reader past the element.
                    var statusDate = reader.GetAttribute("date");
                    if (DateTime.TryParse(statusDate, out DateTime date))
                    {
                        benchmark.StatusDate = date;
                    }
                    benchmark.Status = reader.ReadElementContentAsString();
                    break;

                case "plain-text":
                    if (reader.GetAttribute("id") == "release-info")
                    {
                        benchmark.ReleaseInfo = reader.ReadElementContentAsString();
                    }
                    else
                    {
                        reader.Skip();
                    }
                    break;

                case "reference":
                    // ReadFrom consumes the whole reference element and leaves the reader on the
                    // next node.
                    var reference = System.Xml.Linq.XElement.ReadFrom(reader) as System.Xml.Linq.XElement;
                    var dc = (System.Xml.Linq.XNamespace)"http://purl.org/dc/elements/1.1/";
                    benchmark.Publisher = (string?)reference?.Element(dc + "publisher") ?? "";
                    benchmark.Source = (string?)reference?.Element(dc + "source") ?? "";
                    benchmark.DcIdentifier = (string?)reference?.Element(dc + "identifier") ?? "";
                    break;

                // Returning at the first Group stops before any rule content, and any header
                // elements after it are not read. A file with no Group ends at EOF instead.
                case "Group":
                    return benchmark;

                default:
                    reader.Skip();
                    break;
            }
        }

        return benchmark;
    }
}
