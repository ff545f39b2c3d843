using System.IO;
using System.Xml.Linq;

namespace VelriLio.Core.Helpers;

/// <summary>
/// Combines multiple .ckl checklists for the same host/asset. Files are grouped by
/// STIGID; output file N holds the N-th file's iSTIGs from each group, and the
/// method returns a status message listing the created files.
/// </summary>
public static class CombineCKL
{
    public static async Task<string> CombineAsync(
        List<string> filePaths,
        string hostname,
        string outputDirectory)
    {
        if (filePaths == null || filePaths.Count < 2)
            throw new ArgumentException("At least two CKL files are required to combine.");

        if (string.IsNullOrWhiteSpace(hostname))
            throw new ArgumentException("Hostname is required for combining CKL files.");

        if (string.IsNullOrWhiteSpace(outputDirectory) || !Directory.Exists(outputDirectory))
            throw new ArgumentException("Valid output directory is required.");

        var filenameList = new List<(string File, string Stigid)>();

        foreach (var file in filePaths)
        {
            try
            {
                var doc = SafeXml.LoadXDocument(file);
                // Only the first iSTIG of each input is used to read the stigid; files without one
                // are dropped silently.
                var stigid = doc.Root?
                    .Element("STIGS")?
                    .Element("iSTIG")?
                    .Element("STIG_INFO")?
                    .Elements("SI_DATA")?
                    .FirstOrDefault(si => si.Element("SID_NAME")?.Value == "stigid")?
                    .Element("SID_DATA")?.Value;

                if (!string.IsNullOrWhiteSpace(stigid))
                    filenameList.Add((file, stigid));
            }
            catch (Exception)
            {
                // Skip invalid files
            }
        }

        // Counted after skipping unreadable files, so two paths in may still fail here.
        if (filenameList.Count < 2)
            throw new InvalidOperationException("At least two valid CKL files with STIGID are required.");

        var stigidGroups = filenameList.GroupBy(g => g.Stigid).ToList();
        // Header and ASSET data come from the first valid file only; other files contribute just
        // their iSTIG.
        var templateDoc = SafeXml.LoadXDocument(filenameList.First().File);
        // The largest group sets the output count: groups of 3 and 1 give three files, the smaller
        // group appearing only in the first.
        var maxCount = stigidGroups.Max(g => g.Count());
        var createdFiles = new List<string>();

        for (int fileIndex = 0; fileIndex < maxCount; fileIndex++)
        {
            // Copies the template so each output starts from the same header with STIGS emptied.
            var outputDoc = new XDocument(templateDoc);
            outputDoc.Root?.Element("STIGS")?.RemoveAll();

            foreach (var group in stigidGroups)
            {
                var groupFiles = group.ToList();
                if (fileIndex < groupFiles.Count)
                {
                    var sourceDoc = SafeXml.LoadXDocument(groupFiles[fileIndex].File);
                    foreach (var istig in sourceDoc.Root?.Element("STIGS")?.Elements("iSTIG") ?? [])
                        outputDoc.Root?.Element("STIGS")?.Add(new XElement(istig));
                }
            }

            var targetKey = outputDoc.Root?.Element("ASSET")?.Element("TARGET_KEY");
            // Cleared because the combined file no longer belongs to a single source target.
            if (targetKey is not null) targetKey.Value = "";

            // A numeric suffix is added only when more than one file is produced; a name already
            // taken gets a copy counter, so an existing file is never overwritten.
            var filename = filePathFunctions.NewFilenameFromDuplicate(maxCount == 1
                ? Path.Combine(outputDirectory, $"{hostname}_Multiple_STIGs.ckl")
                : Path.Combine(outputDirectory, $"{hostname}_Multiple_STIGs_{fileIndex + 1}.ckl"));

            await Task.Run(() => XMLfunctions.SaveUtf8NoBom(outputDoc, filename));
            createdFiles.Add(filename);
        }

        // The count reports all input paths, including ones skipped as invalid.
        return $"Successfully combined {filePaths.Count} CKL file(s) into {createdFiles.Count} output file(s):\n" +
               string.Join("\n", createdFiles.Select(f => Path.GetFileName(f)));
    }
}
