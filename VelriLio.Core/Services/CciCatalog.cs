/*
 * Loads the CCI list embedded in the assembly and maps each item to its definition and a NIST SP
 * 800-53 control. LoadAsync parses the resource on the thread pool, hands it to Read and then
 * disposes the stream. Nothing is cached, so each call reads and parses again. Read prefers a
 * Revision 5 reference, then Revision 4, then the one with no revision, and ToControl cuts its
 * index down to a control name.
 */
using System.Reflection;
using System.Xml.Linq;
using VelriLio.Core.Helpers;

namespace VelriLio.Core.Services;

public sealed record CciEntry(string CciId, string Definition, string NistControl, string NistRevision, string ControlIndex);

public static class CciCatalog
{
    private const string ResourceName = "VelriLio.Core.Resources.DataFiles.cci.xml";
    private static readonly XNamespace Ns = "http://iase.disa.mil/cci";
    private static readonly string[] SubParagraphSuffixes = new[] { "(a)", "(b)", "(c)", "(d)", "(e)" };

    public static async Task<IReadOnlyList<CciEntry>> LoadAsync()
    {
        var assembly = typeof(CciCatalog).Assembly;
        // A missing resource comes back as null here and is turned into FileNotFoundException.
        var stream = assembly.GetManifestResourceStream(ResourceName)
            ?? throw new FileNotFoundException($"Embedded resource '{ResourceName}' not found.");

        try
        {
            var xdoc = await Task.Run(() => SafeXml.LoadXDocument(stream)).ConfigureAwait(false);
            return Read(xdoc);
        }
        finally
        {
            await stream.DisposeAsync();
        }
    }

    private static List<CciEntry> Read(XDocument xdoc)
    {
        var items = new List<CciEntry>();

        foreach (var item in xdoc.Descendants(Ns + "cci_items").Elements(Ns + "cci_item"))
        {
            var cciId = item.Attribute("id")?.Value;
            // Items without a usable id are dropped rather than added with an empty key.
            if (string.IsNullOrWhiteSpace(cciId))
            {
                continue;
            }

            var definition = item.Element(Ns + "definition")?.Value ?? string.Empty;
            var refs = item.Elements(Ns + "references").Elements(Ns + "reference").ToList();

            var ref80053 =
                refs.FirstOrDefault(r => r.Attribute("title")?.Value == "NIST SP 800-53 Revision 5")
                ?? refs.FirstOrDefault(r => r.Attribute("title")?.Value == "NIST SP 800-53 Revision 4")
                ?? refs.FirstOrDefault(r => r.Attribute("title")?.Value == "NIST SP 800-53");

            var index = ref80053?.Attribute("index")?.Value ?? string.Empty;
            var control = ToControl(index);
            // NistRevision stores the chosen reference's title. With no 800-53 reference it is
            // empty, and so are the control and index.
            var revision = ref80053?.Attribute("title")?.Value ?? string.Empty;

            items.Add(new CciEntry(cciId, definition, control, revision, index));
        }

        return items;
    }

    /// <summary>
    /// Examples: "AC-2 (4)" becomes "AC-2(4)", and "AC-1 (a)" becomes "AC-1". "AC-1 a 1 (b)" has a
    /// space before its "(", so it is cut to "AC-1", and "AC-2 a" keeps its first word. Only (a) to
    /// (e) are stripped, so "AC-1 (f)" gives "AC-1(f)".
    /// </summary>
    private static string ToControl(string index)
    {
        if (string.IsNullOrEmpty(index))
        {
            return string.Empty;
        }

        var cut = index.Contains(')')
            ? index.Split(')')[0] + ")"
            : index.Split(' ')[0];
        if (cut.Split('(')[0].Trim().Contains(' '))
        {
            cut = cut.Split(' ')[0];
        }

        cut = cut.Replace(" (", "(");
        foreach (var suffix in SubParagraphSuffixes)
        {
            cut = cut.Replace(suffix, string.Empty);
        }

        return cut;
    }
}
