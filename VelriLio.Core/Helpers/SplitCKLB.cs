using System.IO;
using System.Text.Json.Nodes;

namespace VelriLio.Core.Helpers;

/// <summary>
/// Splits a multi-STIG .cklb checklist into one .cklb per stigs[] entry, the inverse of
/// CombineCKLB. Each output keeps the source's target_data and is named
/// <c>&lt;host&gt;_&lt;stig_id&gt;.cklb</c>.
/// </summary>
public static class SplitCKLB
{
    /// <summary>
    /// Returns the path of the first file written; throws when the file cannot be split.
    /// </summary>
    public static async Task<string> SplitAsync(string filePath, string outputDirectory)
    {
        if (string.IsNullOrWhiteSpace(outputDirectory) || !Directory.Exists(outputDirectory))
            throw new ArgumentException("Valid output directory is required.");

        var root = JsonNode.Parse(await File.ReadAllTextAsync(filePath))?.AsObject()
            ?? throw new InvalidOperationException("The CKLB file could not be parsed.");
        var stigs = root["stigs"] as JsonArray;
        if (stigs is null || stigs.Count < 2)
            throw new InvalidOperationException("The checklist holds fewer than two STIGs, so there is nothing to split.");

        var hostname = root["target_data"]?["host_name"]?.GetValue<string>();
        var written = new List<string>();

        foreach (var stig in stigs)
        {
            // Cloned from the source so each output is an independent tree with one stig.
            var output = root.DeepClone().AsObject();
            output["stigs"] = new JsonArray(stig!.DeepClone());
            output["id"] = CKLBfunctions.GenerateUUID();

            var path = filePathFunctions.NewFilenameFromDuplicate(Path.Combine(outputDirectory,
                SplitCKL.FileNameFor(filePath, hostname, stig["stig_id"]?.GetValue<string>()) + ".cklb"));
            // The title follows the file name, as CombineCKLB does.
            output["title"] = Path.GetFileNameWithoutExtension(path);

            var options = new System.Text.Json.JsonSerializerOptions { WriteIndented = true };
            await File.WriteAllTextAsync(path, output.ToJsonString(options));
            written.Add(path);
        }

        return written[0];
    }
}
