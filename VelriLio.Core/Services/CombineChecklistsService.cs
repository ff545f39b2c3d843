using VelriLio.Core.Helpers;
using VelriLio.Core.Models;
using System.Text.Json;

namespace VelriLio.Core.Services;

public class CombineChecklistsService : ICombineChecklistsService
{
    /// <summary>
    /// Null if the selection can be combined; otherwise a human-readable reason.
    /// This is the single source of truth for combine eligibility; CombineFilesAsync
    /// goes through it as well. Gating is computed over the FULL selection, across
    /// every file at once, so no file is silently dropped from the combine.
    /// </summary>
    public static string? WhySelectionCannotCombine(IReadOnlyList<GridFileItem> files)
    {
        if (files == null || files.Count < 2)
        {
            return "Select at least two checklists to combine.";
        }

        var hostnames = files
            .Select(f => (f.Hostname ?? string.Empty).Trim())
            .Distinct(StringComparer.OrdinalIgnoreCase)
            .ToList();

        // The check requires exactly one distinct trimmed hostname, compared case-insensitively,
        // and it must not be blank. A selection where every hostname is blank is refused.
        if (hostnames.Count != 1 || string.IsNullOrWhiteSpace(hostnames[0]))
        {
            return "All selected checklists must have the same hostname.";
        }

        // Two rows built from the same checklist -- e.g. an Apache checklist with two
        // sites, which produces one row per Web/DB site. Those are not two separate
        // checklists and must not be combined with each other.
        if (files.Select(f => f.FilenamePath).Distinct(StringComparer.OrdinalIgnoreCase).Count() < 2)
        {
            return "The selected rows all come from one file, which is already combined.";
        }

        // Integrity check on EVERY selected file. Combining is all-or-nothing: if one
        // checklist can't combine, the whole set stops.
        var corrupt = files.Where(f => f.HasIntegrityIssues).Select(f => f.FileName).ToList();
        if (corrupt.Count > 0)
        {
            return "These files have integrity problems and cannot be combined: " + string.Join(", ", corrupt);
        }

        // Web/database rows are only excluded at this point, so they do not block the combine.
        // Excluded files are still checked for hostname and integrity above.
        var remaining = files.Where(f => !f.IsWebOrDatabase).ToList();

        if (remaining.Count < 2)
        {
            var excludedNames = files.Where(f => f.IsWebOrDatabase).Select(f => f.FileName);
            return "Fewer than two checklists remain after excluding web/database checklists (" +
                   string.Join(", ", excludedNames) + "). Web/database checklists cannot be combined.";
        }

        // Each remaining file's STIG IDs are counted together, case-insensitively. An ID that
        // appears twice, even inside one file's Stigs list, is reported as an overlap.
        var overlaps = remaining
            .SelectMany(f => StigIdsOf(f).Select(id => (StigId: id, f.FileName)))
            .GroupBy(x => x.StigId, StringComparer.OrdinalIgnoreCase)
            .Where(g => g.Count() > 1)
            .ToList();

        if (overlaps.Count > 0)
        {
            return "The same STIG appears in more than one selected file; remove the duplicates first: " +
                   string.Join("; ", overlaps.Select(g => g.Key + " in " + string.Join(", ", g.Select(x => x.FileName))));
        }

        return null;
    }

    public async Task<string> CombineFilesAsync(IReadOnlyList<GridFileItem> files, string outputDirectory)
    {
        // Re-check rather than trusting that the caller checked.
        var refusal = WhySelectionCannotCombine(files);
        if (refusal != null)
        {
            throw new InvalidOperationException(refusal);
        }

        var excluded = files.Where(f => f.IsWebOrDatabase).ToList();
        // The eligibility check guarantees that at least two files remain here, so files[0] below
        // is safe to read.
        files = files.Where(f => !f.IsWebOrDatabase).ToList();

        var excludedNote = excluded.Count > 0
            ? "\n\nExcluded (web/database checklists are never combined): " +
              string.Join(", ", excluded.Select(f => f.FileName))
            : string.Empty;

        var first = files[0];
        var hostname = first.Hostname;
        var filePaths = files.Select(f => f.FilenamePath).ToList();

        var extensions = filePaths
            .Select(path => Path.GetExtension(path)?.ToLowerInvariant())
            .Distinct()
            .ToList();

        var hasCkl = extensions.Contains(".ckl");
        var hasCklb = extensions.Contains(".cklb");

        // When all files share one format, they go straight to that format's combiner. A mix of
        // formats is first converted to CKLB.
        if (hasCkl && !hasCklb)
        {
            return await CombineCKL.CombineAsync(
                filePaths.Where(p => Path.GetExtension(p)?.Equals(".ckl", StringComparison.OrdinalIgnoreCase) == true).ToList(),
                hostname,
                outputDirectory) + excludedNote;
        }

        if (hasCklb && !hasCkl)
        {
            return await CombineCKLB.CombineAsync(
                filePaths.Where(p => Path.GetExtension(p)?.Equals(".cklb", StringComparison.OrdinalIgnoreCase) == true).ToList(),
                hostname,
                outputDirectory) + excludedNote;
        }

        if (hasCkl && hasCklb)
        {
            return await CombineMixedFilesAsync(filePaths, hostname, outputDirectory) + excludedNote;
        }

        // This is reached only when no remaining file has a .ckl or .cklb extension.
        throw new InvalidOperationException("No valid CKL or CKLB files found.");
    }

    // The checklist's own STIG(s). Multi-STIG files carry a Stigs list; single-STIG
    // files only have the STIGID column. Either way this is the effective STIG id
    // list, so overlap can't hide behind the Stigs count.
    private static IEnumerable<string> StigIdsOf(GridFileItem f)
    {
        // A non-empty Stigs list takes precedence, and STIGID is used only when that list is
        // empty. Blank IDs are dropped, so they never count as an overlap.
        var ids = f.Stigs.Count > 0
            ? f.Stigs.Select(s => s.StigId)
            : new[] { f.STIGID };

        return ids.Where(id => !string.IsNullOrWhiteSpace(id));
    }

    private async Task<string> CombineMixedFilesAsync(
        IReadOnlyList<string> filePaths,
        string hostname,
        string outputDirectory)
    {
        var cklbFiles = filePaths
            .Where(p => Path.GetExtension(p)?.Equals(".cklb", StringComparison.OrdinalIgnoreCase) == true)
            .ToList();

        var cklFiles = filePaths
            .Where(p => Path.GetExtension(p)?.Equals(".ckl", StringComparison.OrdinalIgnoreCase) == true)
            .ToList();

        // Converted copies go into a fresh GUID-named temp folder. This avoids name clashes with
        // other runs and leaves the source .ckl files untouched.
        var tempDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(tempDir);

        var allCklbFiles = new List<string>(cklbFiles);
        var converter = new ConvertCKLtoCKLB();

        try
        {
            foreach (var cklFile in cklFiles)
            {
                try
                {
                    var cklContent = await File.ReadAllTextAsync(cklFile);
                    var jsonRoot = converter.ConvertXmlToJson(cklContent);

                    // Each conversion gets its own numbered subfolder, so two .ckl files with the same
                    // base name from different folders keep separate temp paths.
                    var tempSubDir = Path.Combine(tempDir, allCklbFiles.Count.ToString());
                    Directory.CreateDirectory(tempSubDir);
                    var tempCklbPath = Path.Combine(tempSubDir, Path.GetFileNameWithoutExtension(cklFile) + ".cklb");
                    var jsonContent = JsonSerializer.Serialize(jsonRoot, new JsonSerializerOptions { WriteIndented = true });

                    await File.WriteAllTextAsync(tempCklbPath, jsonContent);
                    allCklbFiles.Add(tempCklbPath);
                }
                catch (Exception ex)
                {
                    // A single failed conversion stops the whole combine, which keeps the combine
                    // all-or-nothing.
                    throw new InvalidOperationException($"Failed to convert CKL file '{Path.GetFileName(cklFile)}' to CKLB: {ex.Message}", ex);
                }
            }

            if (allCklbFiles.Count < 2)
            {
                throw new InvalidOperationException("After conversion, not enough files to combine.");
            }

            var result = await CombineCKLB.CombineAsync(allCklbFiles, hostname, outputDirectory);

            return $"Successfully combined {cklbFiles.Count} CKLB file(s) and {cklFiles.Count} CKL file(s) (converted to CKLB).\n\n{result}";
        }
        finally
        {
            // Cleanup runs whether the combine succeeded or not, and any error during cleanup is
            // ignored so it cannot hide the combine's own result or exception.
            try
            {
                if (Directory.Exists(tempDir))
                {
                    Directory.Delete(tempDir, true);
                }
            }
            catch
            {
                // Ignore cleanup errors.
            }
        }
    }
}
