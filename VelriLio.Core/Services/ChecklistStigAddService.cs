using System.Text.Json.Nodes;
using System.Xml.Linq;
using VelriLio.Core.Helpers;
using VelriLio.Core.Models;

namespace VelriLio.Core.Services;

public sealed record AddStigToChecklistResult(
    bool Success,
    string Message,
    string? OutputPath = null);

public sealed class ChecklistStigAddService : IChecklistStigAddService
{
    public async Task<AddStigToChecklistResult> AddStigAsync(
        GridFileItem targetChecklist,
        STIGLibraryItemModel stig,
        bool saveAsCopy,
        CancellationToken cancellationToken = default)
    {
        // Wraps the single STIG in a one-item list so both entry points share the same validation
        // and duplicate handling.
        return await AddStigsAsync(targetChecklist, [stig], saveAsCopy, cancellationToken);
    }

    public async Task<AddStigToChecklistResult> AddStigsAsync(
        GridFileItem targetChecklist,
        IReadOnlyList<STIGLibraryItemModel> stigs,
        bool saveAsCopy,
        CancellationToken cancellationToken = default)
    {
        if (targetChecklist is null)
        {
            return new AddStigToChecklistResult(false, "No target checklist was selected.");
        }

        if (stigs is null || stigs.Count == 0)
        {
            return new AddStigToChecklistResult(false, "No STIGs were selected.");
        }

        if (string.IsNullOrWhiteSpace(targetChecklist.FilenamePath) ||
            !File.Exists(targetChecklist.FilenamePath))
        {
            return new AddStigToChecklistResult(false, "The selected checklist file was not found.");
        }

        var libraryPath = filePathFunctions.stiglibPath();
        // Every STIG file is checked before anything is copied or written, so one missing file
        // fails the whole call with no copy left behind.
        foreach (var stig in stigs)
        {
            var stigPath = Path.Combine(libraryPath, stig.Filename);
            if (string.IsNullOrWhiteSpace(stig.Filename) || !File.Exists(stigPath))
            {
                return new AddStigToChecklistResult(false, "The selected STIG XML file was not found: " + stig.Filename);
            }
        }

        // The label only shapes the copy's file name: one STIG gives its id, three give "3_STIGs".
        var stigLabel = stigs.Count == 1 ? stigs[0].STIGId : $"{stigs.Count}_STIGs";
        var outputPath = saveAsCopy
            ? GetUniqueCopyPath(targetChecklist.FilenamePath, stigLabel)
            : targetChecklist.FilenamePath;

        if (saveAsCopy)
        {
            // The copy is made before the format check, so an unsupported extension still leaves
            // the new copy on disk, and the failure result reports its path.
            File.Copy(targetChecklist.FilenamePath, outputPath, overwrite: false);
        }

        return Path.GetExtension(outputPath).ToLowerInvariant() switch
        {
            ".cklb" => await AddStigsToCklbAsync(outputPath, stigs, cancellationToken),
            ".ckl" => await AddStigsToCklAsync(outputPath, stigs, cancellationToken),
            _ => new AddStigToChecklistResult(false, "Only CKL and CKLB files are supported.", outputPath)
        };
    }

    private static async Task<AddStigToChecklistResult> AddStigsToCklbAsync(
        string checklistPath,
        IReadOnlyList<STIGLibraryItemModel> stigs,
        CancellationToken cancellationToken)
    {
        var json = await File.ReadAllTextAsync(checklistPath, cancellationToken);
        var root = JsonNode.Parse(json)?.AsObject();

        if (root is null)
        {
            return new AddStigToChecklistResult(
                false,
                "The CKLB file could not be parsed.",
                checklistPath);
        }

        // A missing "stigs" value, or one that isn't an array, is replaced by an empty array so
        // new STIGs can still be appended.
        if (root["stigs"] is not JsonArray targetStigs)
        {
            targetStigs = [];
            root["stigs"] = targetStigs;
        }

        var added = 0;
        var skipped = 0;
        var libraryPath = filePathFunctions.stiglibPath();

        foreach (var stig in stigs)
        {
            cancellationToken.ThrowIfCancellationRequested();

            if (ContainsCklbStig(targetStigs, stig))
            {
                skipped++;
                continue;
            }

            var stigPath = Path.Combine(libraryPath, stig.Filename);
            var stigXmlString = await File.ReadAllTextAsync(stigPath, cancellationToken);

            var converter = new CreateCKLB();
            var convertedJson = converter.ConvertSTIGToCKLB(stigXmlString);

            // A conversion that yields no STIG is skipped silently and counted neither as added
            // nor as skipped.
            if (convertedJson["stigs"] is not JsonArray sourceStigs || sourceStigs.Count == 0)
            {
                continue;
            }

            // Only the first converted STIG is taken; it is reparsed from text so the new node has
            // no parent and can join the target array.
            var converted = JsonNode.Parse(sourceStigs[0]!.ToJsonString());
            if (converted is null)
            {
                continue;
            }

            targetStigs.Add(converted);
            added++;
        }

        // When nothing was added the file is not rewritten, so an in-place edit leaves the
        // original bytes intact.
        if (added == 0)
        {
            return new AddStigToChecklistResult(
                false,
                "The selected checklist already contains all selected STIGs.",
                checklistPath);
        }

        // Checks the total after adding, so a file that already held one STIG also gets the
        // multi-STIG title.
        if (targetStigs.Count > 1)
        {
            root["title"] = "Multiple-STIGs";
        }

        var options = new System.Text.Json.JsonSerializerOptions
        {
            WriteIndented = true
        };

        await File.WriteAllTextAsync(
            checklistPath,
            root.ToJsonString(options),
            cancellationToken);

        var message = skipped == 0
            ? $"Added {added} STIG(s) successfully."
            : $"Added {added} STIG(s). Skipped {skipped} duplicate STIG(s).";

        return new AddStigToChecklistResult(true, message, checklistPath);
    }

    private static async Task<AddStigToChecklistResult> AddStigsToCklAsync(
        string checklistPath,
        IReadOnlyList<STIGLibraryItemModel> stigs,
        CancellationToken cancellationToken)
    {
        // Yields first so the synchronous XML load and transform below run after the caller
        // regains control.
        await Task.Yield();

        cancellationToken.ThrowIfCancellationRequested();

        var targetDoc = SafeXml.LoadXDocument(checklistPath);
        var targetStigs = targetDoc.Root?.Element("STIGS");

        if (targetStigs is null)
        {
            return new AddStigToChecklistResult(
                false,
                "The CKL file does not contain a STIGS element.",
                checklistPath);
        }

        // Duplicates are filtered before conversion, so only new STIGs are transformed.
        var stigsToAdd = stigs
            .Where(stig => !ContainsCklStig(targetStigs, stig))
            .ToList();

        if (stigsToAdd.Count == 0)
        {
            return new AddStigToChecklistResult(
                false,
                "The selected checklist already contains all selected STIGs.",
                checklistPath);
        }

        var xslt = CreateCKL.cklXSLT();

        var stigsPathList = stigsToAdd
            .Select(s => s.Filename)
            .ToList();

        var convertedDoc = new CreateCKL().TransformMultipleCKLXDOC(stigsPathList, xslt);

        var convertedStigs = convertedDoc?.Root?
            .Element("STIGS")?
            .Elements("iSTIG")
            .Select(e => new XElement(e))
            .ToList();

        if (convertedStigs is null || convertedStigs.Count == 0)
        {
            return new AddStigToChecklistResult(
                false,
                "The selected STIGs could not be converted.",
                checklistPath);
        }

        targetStigs.Add(convertedStigs);

        XMLfunctions.SaveUtf8NoBom(targetDoc, checklistPath);

        // Counts as skipped only the duplicates found up front, taking the difference between the
        // requested and the filtered lists.
        var skipped = stigs.Count - stigsToAdd.Count;

        var message = skipped == 0
            ? $"Added {stigsToAdd.Count} STIG(s) successfully."
            : $"Added {stigsToAdd.Count} STIG(s). Skipped {skipped} duplicate STIG(s).";

        return new AddStigToChecklistResult(true, message, checklistPath);
    }

    private static bool ContainsCklbStig(JsonArray targetStigs, STIGLibraryItemModel stig)
    {
        foreach (var item in targetStigs.OfType<JsonObject>())
        {
            var id = item["stig_id"]?.GetValue<string>() ?? "";
            var version = item["version"]?.GetValue<string>() ?? "";
            var releaseInfo = item["release_info"]?.GetValue<string>() ?? "";

            // A STIG counts as present only when id and version match exactly, ignoring case, and
            // the release text contains "Release: " plus the release; with release 1, text holding
            // "Release: 12" also matches.
            if (string.Equals(id, stig.STIGId, StringComparison.OrdinalIgnoreCase) &&
                string.Equals(version, stig.Version, StringComparison.OrdinalIgnoreCase) &&
                releaseInfo.Contains("Release: " + stig.Release, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }

        return false;
    }

    private static bool ContainsCklStig(XElement targetStigs, STIGLibraryItemModel stig)
    {
        foreach (var iStig in targetStigs.Elements("iSTIG"))
        {
            var stigInfo = iStig.Element("STIG_INFO");

            var id = GetStigInfoValue(stigInfo, "stigid");
            var version = GetStigInfoValue(stigInfo, "version");
            var releaseInfo = GetStigInfoValue(stigInfo, "releaseinfo");

            if (string.Equals(id, stig.STIGId, StringComparison.OrdinalIgnoreCase) &&
                string.Equals(version, stig.Version, StringComparison.OrdinalIgnoreCase) &&
                releaseInfo.Contains("Release: " + stig.Release, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }

        return false;
    }

    private static string GetStigInfoValue(XElement? stigInfo, string name)
    {
        // Any missing level (STIG_INFO, the named SI_DATA entry, or its SID_DATA) yields an empty
        // string instead of null.
        return stigInfo?
            .Elements("SI_DATA")
            .FirstOrDefault(e => string.Equals(e.Element("SID_NAME")?.Value, name, StringComparison.OrdinalIgnoreCase))?
            .Element("SID_DATA")?
            .Value
        ?? "";
    }

    private static string GetUniqueCopyPath(string sourcePath, string stigId)
    {
        var directory = Path.GetDirectoryName(sourcePath) ?? "";
        var name = Path.GetFileNameWithoutExtension(sourcePath);
        var extension = Path.GetExtension(sourcePath);
        // Invalid file name characters are replaced with underscores, so the id can be used in a
        // path.
        var safeStigId = string.Join("_", stigId.Split(Path.GetInvalidFileNameChars()));

        var candidate = Path.Combine(directory, $"{name}_with_{safeStigId}{extension}");
        var index = 1;

        // Tries "name_with_id.ext", then "name_with_id_1.ext", "_2" and so on until no such file
        // exists.
        while (File.Exists(candidate))
        {
            candidate = Path.Combine(directory, $"{name}_with_{safeStigId}_{index}{extension}");
            index++;
        }

        return candidate;
    }
}
