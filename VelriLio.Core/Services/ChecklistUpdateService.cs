/*
 * Migrates an existing .ckl or .cklb checklist onto the newest STIG in the STIG library for a
 * given STIG ID, carrying over its host details and finding results. UpdateChecklistAsync
 * validates the input and reads the old checklist through the parser service. It then asks
 * STIGLibraryFunctions for the newest STIG file and name and generates an empty checklist of the
 * same format at a path that does not collide with an existing file. Host fields and matched
 * finding updates are then written through the save service, pairing findings by Vuln ID first and
 * by normalized Rule ID second. On success the old file is deleted and the new path is returned;
 * an exception thrown after validation becomes a failed result carrying its message.
 */
using Microsoft.Extensions.Logging;
using VelriLio.Core.Helpers;
using VelriLio.Core.Models;

namespace VelriLio.Core.Services;

public sealed class ChecklistUpdateService : IChecklistUpdateService
{
    private readonly ILogger<ChecklistUpdateService> _logger;
    private readonly IChecklistParserService _checklistParserService;
    private readonly IChecklistSaveService _checklistSaveService;
    private readonly ISTIGParserService _stigParserService;
    /// <summary>
    /// Concrete library helper used for two lookups: the newest STIG's file name, which is relative
    /// to the library folder, and the STIG name that goes into the new checklist's file name.
    /// </summary>
    private readonly VelriLio.Core.Helpers.STIGLibraryFunctions _stigLibraryFunctions;

    /// <summary>
    /// The four services are required and throw ArgumentNullException when null; the logger is
    /// optional.
    /// </summary>
    public ChecklistUpdateService(
        IChecklistParserService checklistParserService,
        IChecklistSaveService checklistSaveService,
        ISTIGParserService stigParserService,
        VelriLio.Core.Helpers.STIGLibraryFunctions stigLibraryFunctions,
        ILogger<ChecklistUpdateService>? logger = null)
    {
        _checklistParserService = checklistParserService ?? throw new ArgumentNullException(nameof(checklistParserService));
        _checklistSaveService = checklistSaveService ?? throw new ArgumentNullException(nameof(checklistSaveService));
        _stigParserService = stigParserService ?? throw new ArgumentNullException(nameof(stigParserService));
        _stigLibraryFunctions = stigLibraryFunctions ?? throw new ArgumentNullException(nameof(stigLibraryFunctions));
        // The logger may be null here, so every logging call below goes through ?. and is skipped
        // when no logger was given.
        _logger = logger!;
    }

    /// <summary>
    /// Validation problems are reported through ChecklistUpdateResult.Failed rather than
    /// exceptions. The version and release arguments appear only in the final log message.
    /// </summary>
    public async Task<ChecklistUpdateResult> UpdateChecklistAsync(
        string filePath,
        string stigId,
        float version,
        float release,
        string? outputDirectory = null)
    {
        if (string.IsNullOrWhiteSpace(filePath))
        {
            return ChecklistUpdateResult.Failed("File path is required.");
        }

        if (!File.Exists(filePath))
        {
            return ChecklistUpdateResult.Failed("Checklist file does not exist.");
        }

        if (string.IsNullOrWhiteSpace(stigId))
        {
            return ChecklistUpdateResult.Failed("STIGID is required.");
        }

        // The extension is checked case-insensitively, so ".CKL" passes. It also picks the
        // generator below and is reused as written in the new file name.
        var ext = Path.GetExtension(filePath);
        if (!string.Equals(ext, ".ckl", StringComparison.OrdinalIgnoreCase) &&
            !string.Equals(ext, ".cklb", StringComparison.OrdinalIgnoreCase))
        {
            return ChecklistUpdateResult.Failed("Unsupported checklist file type: " + ext);
        }

        try
        {
            // 1. Capture the old checklist's host info and findings before anything else.
            var (oldHost, _, oldFindings) = await _checklistParserService.ReadChecklistRawAsync(filePath);
            // An empty string when the old checklist has no hostname; it feeds both the new file
            // name and the success log.
            var hostname = oldHost.Hostname ?? string.Empty;

            // 2. Resolve the newest STIG file for this STIGID in the STIG library.
            var newestStigFileName = _stigLibraryFunctions.GetNewestSTIGFilePath(stigId);
            if (string.IsNullOrWhiteSpace(newestStigFileName))
            {
                return ChecklistUpdateResult.Failed("No matching STIG was found in the STIG Library.");
            }

            // The library helper returns only a file name, so it is joined with the library folder
            // before the existence check.
            var newestStigFullPath = Path.Combine(filePathFunctions.stiglibPath(), newestStigFileName);
            if (!File.Exists(newestStigFullPath))
            {
                return ChecklistUpdateResult.Failed("Newest STIG file was not found on disk: " + newestStigFullPath);
            }

            // 3. Output directory: supplied, else the old file's directory. The new
            //    checklist's format always matches the old one.
            var outDir = !string.IsNullOrWhiteSpace(outputDirectory)
                ? outputDirectory
                : Path.GetDirectoryName(filePath);

            if (string.IsNullOrWhiteSpace(outDir))
            {
                return ChecklistUpdateResult.Failed("Could not determine output directory.");
            }

            // MACHINENAME = hostname from the old checklist, sanitized for filenames.
            var machineName = hostname.Trim();
            // A blank or whitespace-only hostname falls back to "UNKNOWN" so the file name never
            // starts with a bare underscore.
            if (string.IsNullOrWhiteSpace(machineName))
            {
                machineName = "UNKNOWN";
            }
            // Each character that is invalid in file names becomes an underscore. For example, "
            // web/01 " is trimmed to "web/01" and then becomes "web_01".
            foreach (var c in Path.GetInvalidFileNameChars())
            {
                machineName = machineName.Replace(c, '_');
            }

            // STIGNAME = name of the newest STIG library entry for this STIGID.
            var stigName = _stigLibraryFunctions.GetNewestSTIGFileName(stigId);

            // MACHINENAME_STIGNAME = <ext>
            var newFileName = machineName + "_" + stigName + ext;
            // With machine name "HOST1" and STIG name "X", the result is "HOST1_X.ckl" in the
            // chosen output directory.
            var newFilePath = Path.Combine(outDir, newFileName);

            // If the name is taken, numbered variants are tried in turn: "HOST1_X (1).ckl", then
            // "HOST1_X (2).ckl", and so on, stopping at the first free name. An existing checklist
            // is therefore never used as the generation target.
            if (File.Exists(newFilePath))
            {
                var directory = Path.GetDirectoryName(newFilePath)!;
                var name = Path.GetFileNameWithoutExtension(newFilePath);
                var extension = Path.GetExtension(newFilePath);

                var counter = 1;
                do
                {
                    newFilePath = Path.Combine(directory, $"{name} ({counter}){extension}");
                    counter++;
                }
                while (File.Exists(newFilePath));
            }

            // 5. Generate the new, empty checklist from the newest STIG -- same format
            //    as the old checklist.
            bool generated;
            if (string.Equals(ext, ".ckl", StringComparison.OrdinalIgnoreCase))
            {
                // CKL generation takes the STIG library file name; CKLB takes the full path.
                generated = await _stigParserService.GenerateCKLAsync(newestStigFileName, newFilePath, null);
            }
            else
            {
                generated = await _stigParserService.GenerateCKLBAsync(newestStigFullPath, newFilePath, null);
            }

            // Both the generator's return value and the file's presence on disk must confirm
            // success before anything is written into the new checklist.
            if (!generated || !File.Exists(newFilePath))
            {
                return ChecklistUpdateResult.Failed("Failed to create the updated checklist from the newest STIG.");
            }

            // 6. Copy host-level info from the old checklist onto the new one.
            var hostFields = new Dictionary<string, object>
            {
                ["host_hostname"] = oldHost.Hostname ?? "",
                ["host_ipaddress"] = oldHost.HostIP ?? "",
                ["host_macaddress"] = oldHost.HostMAC ?? "",
                ["host_fqdn"] = oldHost.HostFQDN ?? "",
                ["host_targetcomments"] = oldHost.TargetComment ?? "",
                ["host_role"] = oldHost.Role ?? "",
                ["host_technologyarea"] = oldHost.TechnologyArea ?? "",
                ["host_assettype"] = oldHost.AssetType ?? "",
                ["host_iswebordatabasestig"] = string.Equals(oldHost.IsWebOrDatabase, "true", StringComparison.OrdinalIgnoreCase),
                ["host_webdbsite"] = oldHost.WebDBSite ?? "",
                ["host_webdbinstance"] = oldHost.WebDBInstance ?? "",
                ["host_classification"] = oldHost.Classification ?? "",
            };

            // All host fields go to the save service in one call, keyed by "host_" names.
            // IsWebOrDatabase becomes a boolean that is true only for a case-insensitive "true";
            // any other value, including null, gives false.
            await _checklistSaveService.SaveChecklistAsync(newFilePath, hostFields);

            // 7. Carry each old finding's status, details and comments over to the
            //    matching finding in the new checklist (by Vuln ID, else by Rule ID).
            var byVulnId = oldFindings
                .Where(f => !string.IsNullOrWhiteSpace(f.VulnId))
                .GroupBy(f => f.VulnId!, StringComparer.OrdinalIgnoreCase)
                .ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);

            // Rule IDs are keyed after NormalizeRuleId, so "SV-1r2_rule" and "SV-1r2" share a key.
            // In both lookups, when several old findings share a key, GroupBy keeps the first one
            // in file order.
            var byRuleId = oldFindings
                .Where(f => !string.IsNullOrWhiteSpace(f.RuleId))
                .GroupBy(f => NormalizeRuleId(f.RuleId!), StringComparer.OrdinalIgnoreCase)
                .ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);

            // Read the new findings through the same typed extractor we'll update them
            // with, so the returned indexes are guaranteed to match.
            var (_, _, newFindings) = await _checklistParserService.ReadChecklistRawAsync(newFilePath);
            // Capacity matches the new finding count, but only new findings that found an old
            // match get an entry.
            var updates = new List<FindingUpdate>(newFindings.Count);
            foreach (var f in newFindings)
            {
                // FindBestMatch tries the Vuln ID first and uses the Rule ID only when the Vuln ID
                // is blank or unmatched.
                var match = FindBestMatch(f, byVulnId, byRuleId);
                if (match != null)
                {
                    // The update is keyed by the new finding's Vuln ID. Blank old values are
                    // passed as null instead of empty or whitespace strings.
                    updates.Add(new FindingUpdate(
                        f.VulnId,
                        string.IsNullOrWhiteSpace(match.Status) ? null : match.Status,
                        string.IsNullOrWhiteSpace(match.FindingDetails) ? null : match.FindingDetails,
                        string.IsNullOrWhiteSpace(match.Comments) ? null : match.Comments));
                }
            }

            // The finding updates are written after the host fields, in one call against the newly
            // generated file.
            await _checklistSaveService.UpdateFindingsAsync(newFilePath, updates);

            try
            {
                // The old checklist is deleted only after the new one has been generated and
                // filled. A failed delete is logged as a warning, success is still returned, and
                // both files remain on disk.
                File.Delete(filePath);
            }
            catch (Exception deleteEx)
            {
                _logger?.LogWarning(deleteEx, "New checklist created but failed to delete old file: {OldFilePath}", filePath);
            }

            _logger?.LogInformation(
                "Checklist updated. Old: {OldFilePath} New: {NewFilePath} STIG: {StigId} v{Version} r{Release} Hostname: {Hostname}",
                filePath, newFilePath, stigId, version, release, hostname);

            return ChecklistUpdateResult.Succeeded(newFilePath);
        }
        catch (Exception ex)
        {
            // Failures from parsing, generation or saving end up here. If the failure comes after
            // generation, the new file may already exist on disk even though a failed result is
            // returned.
            _logger?.LogError(ex, "Checklist update failed: {FilePath}", filePath);
            return ChecklistUpdateResult.Failed(ex.Message);
        }
    }

    /// <summary>
    /// Writes each host field with its own UpdateHostInfoAsync call keyed by field name; a missing
    /// IsWebOrDatabase value is written as "false", and other missing values as empty strings.
    /// </summary>
    private async Task CopyHostInfoAsync(string newFilePath, ChecklistHostInfo host)
    {
        await _checklistSaveService.UpdateHostInfoAsync(newFilePath, "Hostname", host.Hostname ?? "");
        await _checklistSaveService.UpdateHostInfoAsync(newFilePath, "IPAddress", host.HostIP ?? "");
        await _checklistSaveService.UpdateHostInfoAsync(newFilePath, "MACAddress", host.HostMAC ?? "");
        await _checklistSaveService.UpdateHostInfoAsync(newFilePath, "FQDN", host.HostFQDN ?? "");
        await _checklistSaveService.UpdateHostInfoAsync(newFilePath, "TargetComments", host.TargetComment ?? "");
        await _checklistSaveService.UpdateHostInfoAsync(newFilePath, "Role", host.Role ?? "");
        await _checklistSaveService.UpdateHostInfoAsync(newFilePath, "TechnologyArea", host.TechnologyArea ?? "");
        await _checklistSaveService.UpdateHostInfoAsync(newFilePath, "AssetType", host.AssetType ?? "");
        await _checklistSaveService.UpdateHostInfoAsync(newFilePath, "IsWebOrDatabaseSTIG", host.IsWebOrDatabase ?? "false");
        await _checklistSaveService.UpdateHostInfoAsync(newFilePath, "WebDBSite", host.WebDBSite ?? "");
        await _checklistSaveService.UpdateHostInfoAsync(newFilePath, "WebDBInstance", host.WebDBInstance ?? "");
    }

    /// <summary>
    /// Returns the old finding for a new one, or null when neither key matches. For example, a new
    /// finding with Vuln ID "V-1" and Rule ID "SV-1r3_rule" matches an old "V-1" entry directly;
    /// otherwise it falls back to the old entry keyed "SV-1r3".
    /// </summary>
    private static ChecklistFinding? FindBestMatch(
        ChecklistFinding newFinding,
        IReadOnlyDictionary<string, ChecklistFinding> byVulnId,
        IReadOnlyDictionary<string, ChecklistFinding> byRuleId)
    {
        if (!string.IsNullOrWhiteSpace(newFinding.VulnId) &&
            byVulnId.TryGetValue(newFinding.VulnId, out var byVuln))
        {
            return byVuln;
        }

        if (!string.IsNullOrWhiteSpace(newFinding.RuleId) &&
            byRuleId.TryGetValue(NormalizeRuleId(newFinding.RuleId), out var byRule))
        {
            return byRule;
        }

        return null;
    }

    /// <summary>
    /// Trims the ID and removes one trailing "_rule" in any letter case, so " SV-1r2_RULE " becomes
    /// "SV-1r2". The argument must not be null; both callers filter out blank IDs first.
    /// </summary>
    internal static string NormalizeRuleId(string ruleId)
    {
        var trimmed = ruleId.Trim();
        return trimmed.EndsWith("_rule", StringComparison.OrdinalIgnoreCase)
            ? trimmed[..^"_rule".Length]
            : trimmed;
    }
}
