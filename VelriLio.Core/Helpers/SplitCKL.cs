using System.IO;
using System.Xml.Linq;

namespace VelriLio.Core.Helpers;

/// <summary>
/// Splits a multi-STIG .ckl checklist into one .ckl per iSTIG, the inverse of CombineCKL. Each
/// output keeps the source's ASSET and is named <c>&lt;host&gt;_&lt;stigid&gt;.ckl</c>.
/// </summary>
public static class SplitCKL
{
    /// <summary>
    /// Returns the path of the first file written; throws when the file cannot be split.
    /// </summary>
    public static async Task<string> SplitAsync(string filePath, string outputDirectory)
    {
        if (string.IsNullOrWhiteSpace(outputDirectory) || !Directory.Exists(outputDirectory))
            throw new ArgumentException("Valid output directory is required.");

        var doc = SafeXml.LoadXDocument(filePath);
        var istigs = doc.Root?.Element("STIGS")?.Elements("iSTIG").ToList() ?? new List<XElement>();
        if (istigs.Count < 2)
            throw new InvalidOperationException("The checklist holds fewer than two STIGs, so there is nothing to split.");

        var hostname = doc.Root?.Element("ASSET")?.Element("HOST_NAME")?.Value;
        var written = new List<string>();

        foreach (var istig in istigs)
        {
            // Copies the source so each output starts from the same header with one iSTIG.
            var outputDoc = new XDocument(doc);
            var stigs = outputDoc.Root!.Element("STIGS")!;
            stigs.RemoveAll();
            stigs.Add(new XElement(istig));

            // The single-STIG file belongs to that STIG's target again (CombineCKL cleared it).
            var targetKey = outputDoc.Root.Element("ASSET")?.Element("TARGET_KEY");
            var vulnTargetKey = istig.Elements("VULN").Elements("STIG_DATA")
                .FirstOrDefault(d => d.Element("VULN_ATTRIBUTE")?.Value == "TargetKey")?.Element("ATTRIBUTE_DATA")?.Value;
            if (targetKey is not null && vulnTargetKey is not null) targetKey.Value = vulnTargetKey;

            var stigId = istig.Element("STIG_INFO")?.Elements("SI_DATA")
                .FirstOrDefault(si => si.Element("SID_NAME")?.Value == "stigid")?.Element("SID_DATA")?.Value;
            var path = filePathFunctions.NewFilenameFromDuplicate(
                Path.Combine(outputDirectory, FileNameFor(filePath, hostname, stigId) + ".ckl"));

            await Task.Run(() => XMLfunctions.SaveUtf8NoBom(outputDoc, path));
            written.Add(path);
        }

        return written[0];
    }

    /// <summary>
    /// "&lt;host&gt;_&lt;stigid&gt;", with the source file's name standing in for a blank host;
    /// characters invalid in file names become '_'.
    /// </summary>
    internal static string FileNameFor(string sourcePath, string? hostname, string? stigId)
    {
        var host = string.IsNullOrWhiteSpace(hostname) ? Path.GetFileNameWithoutExtension(sourcePath) : hostname.Trim();
        var name = $"{host}_{(string.IsNullOrWhiteSpace(stigId) ? "STIG" : stigId.Trim())}";
        return string.Join("_", name.Split(Path.GetInvalidFileNameChars()));
    }
}
