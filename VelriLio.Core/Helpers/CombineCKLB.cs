/*
 * Reads each input .cklb as JSON, takes the stig_id of its first stigs entry, and groups the files
 * by that id; files without a readable id are skipped silently. The first valid file is the
 * template: its top-level fields are copied into every output, with its stigs array replaced and
 * its title rewritten. Output N collects all stigs of the N-th file in every group, so the number
 * of outputs equals the largest group size. Each source is read from disk again for every output
 * that uses it.
 */
using System.Text.Json.Nodes;

namespace VelriLio.Core.Helpers;

/// <summary>
/// Combines multiple .cklb checklists for the same host/asset. Same grouping as
/// CombineCKL: files are grouped by stig_id and output file N holds the N-th
/// file's stigs from each group.
/// </summary>
public static class CombineCKLB
{
    public static async Task<string> CombineAsync(
        List<string> filePaths,
        string hostname,
        string outputDirectory)
    {
        if (filePaths == null || filePaths.Count < 2)
            throw new ArgumentException("At least two CKLB files are required to combine.");

        if (string.IsNullOrWhiteSpace(hostname))
            throw new ArgumentException("Hostname is required for combining CKLB files.");

        if (string.IsNullOrWhiteSpace(outputDirectory) || !Directory.Exists(outputDirectory))
            throw new ArgumentException("Valid output directory is required.");

        var hostckls = new List<(string File, string Stigid)>();

        foreach (var file in filePaths)
        {
            try
            {
                var json = await File.ReadAllTextAsync(file);
                var jsonNode = JsonNode.Parse(json);
                var stigs = jsonNode?["stigs"]?.AsArray();

                if (stigs != null && stigs.Count > 0)
                {
                    // Only the first stig's id is used for grouping.
                    var stigid = stigs[0]?["stig_id"]?.GetValue<string>();
                    if (!string.IsNullOrWhiteSpace(stigid))
                        hostckls.Add((file, stigid));
                }
            }
            catch
            {
                // Skip invalid files
            }
        }

        // Two valid files are required even if they share a stig_id, in which case each output
        // holds one file's stigs.
        if (hostckls.Count < 2)
            throw new InvalidOperationException("At least two valid CKLB files with STIGID are required.");

        var stigidGroups = hostckls.GroupBy(g => g.Stigid).ToList();
        // Example: groups A=[a1,a2,a3] and B=[b1] give maxCount 3, so output 1 holds a1 and b1,
        // and outputs 2 and 3 hold only a2 and a3.
        var maxCount = stigidGroups.Max(g => g.Count());

        var templateJsonString = await File.ReadAllTextAsync(hostckls.First().File);
        var templateJson = JsonNode.Parse(templateJsonString);

        var createdFiles = new List<string>();

        for (int fileIndex = 0; fileIndex < maxCount; fileIndex++)
        {
            // Reparsing the template text gives each iteration its own tree, so replacing stigs
            // here does not affect later outputs.
            var outputJson = JsonNode.Parse(templateJson!.ToJsonString())!;

            outputJson["stigs"] = new JsonArray();

            foreach (var group in stigidGroups)
            {
                var groupFiles = group.ToList();

                if (fileIndex < groupFiles.Count)
                {
                    var sourceJsonString = await File.ReadAllTextAsync(groupFiles[fileIndex].File);
                    var sourceJson = JsonNode.Parse(sourceJsonString);
                    var sourceStigs = sourceJson?["stigs"]?.AsArray();

                    if (sourceStigs != null && sourceStigs.Count > 0)
                    {
                        // DeepClone is needed because a JsonNode already attached to sourceJson
                        // cannot be added to another parent. Null entries are skipped.
                        foreach (var stigData in sourceStigs.Where(s => s != null))
                            outputJson["stigs"]!.AsArray().Add(stigData!.DeepClone());
                    }
                }
            }

            var filename = filePathFunctions.NewFilenameFromDuplicate(maxCount == 1
                ? Path.Combine(outputDirectory, $"{hostname}_Multiple_STIGs.cklb")
                : Path.Combine(outputDirectory, $"{hostname}_Multiple_STIGs_{fileIndex + 1}.cklb"));

            // The title follows the same suffix rule as the filename but uses a hyphen after the
            // hostname.
            outputJson["title"] = maxCount == 1
                ? $"{hostname}-Multiple_STIGs"
                : $"{hostname}-Multiple_STIGs_{fileIndex + 1}";

            var options = new System.Text.Json.JsonSerializerOptions { WriteIndented = true };
            // A name already taken got a copy counter above, so no existing file is overwritten.
            await File.WriteAllTextAsync(filename, outputJson.ToJsonString(options));

            createdFiles.Add(filename);
        }

        // The reported count covers all paths passed in, including any skipped as unreadable.
        return $"Successfully combined {filePaths.Count} CKLB file(s) into {createdFiles.Count} output file(s):\n" +
               string.Join("\n", createdFiles.Select(f => Path.GetFileName(f)));
    }
}
