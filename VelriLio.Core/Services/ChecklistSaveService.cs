/*
 * Applies field updates to checklist files on disk, in either the JSON `.cklb` format or the XML
 * `.ckl` format. Every public method reduces its arguments to a flat dictionary keyed
 * `host_<field>` or `finding_<id>_<field>` and passes it to SaveChecklistAsync. That method holds
 * one lock, picks a writer by file extension, and reports the outcome as a bool. Each writer first
 * copies the file to a backup, then rewrites the whole file, deletes the backup on success and
 * restores it on failure. The CKLB writer streams the parsed JSON back out, replacing only matched
 * values, while the CKL writer edits an XDocument and saves it.
 */
using System.Text;
using System.Text.Json;
using System.Xml.Linq;
using System.Xml;
using Microsoft.Extensions.Logging;
using VelriLio.Core.Helpers;

namespace VelriLio.Core.Services;

public class ChecklistSaveService : IChecklistSaveService
{
    /// <summary>
    /// Optional: every log call goes through `?.`, so a null logger makes the service silent rather
    /// than failing.
    /// </summary>
    private readonly ILogger<ChecklistSaveService>? _logger;
    /// <summary>
    /// Single-slot gate shared by every save through this instance, whatever the file path, so two
    /// saves never rewrite or back up files at the same time.
    /// </summary>
    private readonly SemaphoreSlim _fileLock = new(1, 1);

    public ChecklistSaveService(ILogger<ChecklistSaveService>? logger = null)
    {
        _logger = logger;
    }

    /// <summary>
    /// Drops the success flag, so a failed save and a batch with nothing to write both come back as
    /// 0.
    /// </summary>
    public async Task<int> UpdateFindingsAsync(string filePath, IEnumerable<FindingUpdate> updates, CancellationToken cancellationToken = default)
        => (await TryUpdateFindingsAsync(filePath, updates, cancellationToken)).UpdatedCount;

    public async Task<(bool Success, int UpdatedCount)> TryUpdateFindingsAsync(string filePath, IEnumerable<FindingUpdate> updates, CancellationToken cancellationToken = default)
    {
        // A blank path or null sequence fails at once without touching the file.
        if (string.IsNullOrWhiteSpace(filePath) || updates == null)
        {
            return (false, 0);
        }

        // A later update with the same id and field replaces an earlier one's value, because both
        // map to the same key.
        var updateDict = new Dictionary<string, object>();
        var updated = 0;
        foreach (var update in updates)
        {
            cancellationToken.ThrowIfCancellationRequested();

            // Ids are trimmed before use; for example " V-100 " becomes "V-100", and an id that is
            // null or all blank skips the whole update.
            var vulnId = (update.VulnId ?? string.Empty).Trim();
            if (string.IsNullOrWhiteSpace(vulnId))
            {
                continue;
            }

            if (!string.IsNullOrWhiteSpace(update.Status))
            {
                // The count covers each update that carries a non-blank status, repeats included:
                // two updates for V-1 that both set a status give a count of 2 but only one key.
                // Details and comments never add to the count.
                updateDict[$"finding_{vulnId}_findingstatus"] = update.Status!;
                updated++;
            }

            // Null means "leave unchanged", while an empty string is written and clears the field.
            if (update.FindingDetails != null)
            {
                updateDict[$"finding_{vulnId}_findingdetails"] = update.FindingDetails;
            }

            if (update.Comments != null)
            {
                updateDict[$"finding_{vulnId}_comments"] = update.Comments;
            }
        }

        // With nothing to write, the file is left alone and the call still counts as a success;
        // SaveChecklistAsync itself would return false for an empty dictionary.
        if (updateDict.Count == 0)
        {
            return (true, 0);
        }

        var ok = await SaveChecklistAsync(filePath, updateDict);
        // The count is reported only when the save succeeded. For CKL files it reflects the
        // requested statuses, not the rules actually found.
        return (ok, ok ? updated : 0);
    }

    public async Task<bool> SaveChecklistAsync(string filePath, Dictionary<string, object> updates)
    {
        // Unlike TryUpdateFindingsAsync, an empty dictionary counts as a failure here.
        if (string.IsNullOrWhiteSpace(filePath) || updates == null || updates.Count == 0)
        {
            return false;
        }

        // Waits with no timeout and no cancellation token, so a slow save delays every later save
        // on this instance.
        await _fileLock.WaitAsync();
        try
        {
            // The extension is lower-cased, so ".CKLB" and ".cklb" behave the same; any other
            // extension gives false and nothing is written.
            var extension = Path.GetExtension(filePath).ToLower();
            bool saved;
            // The folder scope opens before the file scope, and both are disposed in reverse order
            // once the format writer returns, before the sync-back step.
            using (SecurityScopedFileAccess.BeginFolderAccess(Path.GetDirectoryName(filePath) ?? string.Empty))
            using (SecurityScopedFileAccess.BeginFileAccess(filePath))
            {
                saved = extension switch
                {
                    ".cklb" => await SaveCKLBAsync(filePath, updates),
                    ".ckl" => await SaveCKLAsync(filePath, updates),
                    _ => false,
                };
            }

            // A sync-back failure is only logged; the method still returns true because the
            // working copy was written.
            if (saved && !SecurityScopedFileAccess.SyncBackToOriginal(filePath))
            {
                _logger?.LogWarning("Saved working copy but failed to sync back to the original file: {FilePath}", filePath);
            }

            return saved;
        }
        catch (Exception ex)
        {
            // Any exception, including one from opening the access scopes, becomes a false result
            // instead of propagating.
            _logger?.LogError(ex, "Error saving checklist to {FilePath}", filePath);
            return false;
        }
        finally
        {
            // Released in finally so a throwing save cannot leave the gate held and block every
            // later save.
            _fileLock.Release();
        }
    }

    public async Task<bool> UpdateHostInfoAsync(string filePath, string fieldName, string value)
    {
        if (string.IsNullOrWhiteSpace(filePath) || string.IsNullOrWhiteSpace(fieldName))
        {
            return false;
        }

        // The field name is trimmed and lower-cased: " HostName" becomes key "host_hostname".
        var normalizedField = fieldName.Trim().ToLowerInvariant();
        var key = $"host_{normalizedField}";

        Dictionary<string, object> updates;
        // This one field is stored as a bool. "TRUE " gives true, and anything else, null
        // included, gives false. CKLB writes it as a JSON boolean, and CKL gets "True"/"False",
        // which UpdateCKLHostInfo lower-cases.
        if (normalizedField == "iswebordatabasestig")
        {
            var boolVal = string.Equals(value?.Trim(), "true", StringComparison.OrdinalIgnoreCase);
            updates = new Dictionary<string, object> { { key, boolVal } };
        }
        else
        {
            // A null value is stored as an empty string, so the field is cleared rather than
            // skipped.
            updates = new Dictionary<string, object> { { key, value ?? string.Empty } };
        }

        return await SaveChecklistAsync(filePath, updates);
    }

    public Task<bool> UpdateClassificationAsync(string filePath, string classification)
    {
        if (string.IsNullOrWhiteSpace(filePath))
        {
            return Task.FromResult(false);
        }

        // Becomes key "host_classification", which CKL maps to MARKING and CKLB writes as
        // "classification" in target_data.
        return UpdateHostInfoAsync(filePath, "Classification", classification ?? string.Empty);
    }

    public async Task<bool> UpdateFindingAsync(string filePath, string vulnId, string fieldName, string value)
    {
        if (string.IsNullOrWhiteSpace(vulnId) || string.IsNullOrWhiteSpace(fieldName))
        {
            return false;
        }

        // The vuln id is not trimmed here, unlike the batch path. The field is lower-cased, so
        // "Status" gives "finding_V-1_status", which both writers treat as the finding status.
        var updates = new Dictionary<string, object> { { $"finding_{vulnId}_{fieldName.ToLower()}", value ?? "" } };
        return await SaveChecklistAsync(filePath, updates);
    }

    // Storage format:  <AppData>/SaveBackups/<filename>.<slot>.bak
    private static string BackupPathFor(string filePath)
    {
        // CreateDirectory does nothing when the folder already exists, so this is safe to call on
        // every save.
        var backupDir = Path.Combine(filePathFunctions.AppDataDirectory, "SaveBackups");
        Directory.CreateDirectory(backupDir);
        var baseName = Path.GetFileName(filePath);
        var slot = WorkingCopyPaths.SlotFor(filePath);
        return Path.Combine(backupDir, $"{baseName}.{slot}.bak");
    }

    /// <summary>
    /// The outer catch logs and returns false for every failure. If the backup copy itself fails
    /// (for example, a missing source file), the inner block never runs, so no restore is
    /// attempted.
    /// </summary>
    private async Task<bool> SaveCKLBAsync(string filePath, Dictionary<string, object> updates)
    {
        try
        {
            // Backup original file
            var backupPath = BackupPathFor(filePath);
            File.Copy(filePath, backupPath, overwrite: true);

            try
            {
                var jsonContent = await File.ReadAllTextAsync(filePath);
                // The whole file is read and parsed in memory; the rewritten JSON is built
                // separately and written only once it is complete.
                using var document = JsonDocument.Parse(jsonContent);
                var root = document.RootElement;

                // Build updated JSON structure
                using var stream = new MemoryStream();
                using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
                {
                    WriteCKLBWithUpdates(writer, root, updates);
                }

                // The writer's using block has ended by now, which flushes it, so ToArray sees the
                // full output rather than a partial buffer.
                var updatedJson = Encoding.UTF8.GetString(stream.ToArray());
                // File.WriteAllTextAsync with no encoding argument writes UTF-8 without a
                // byte-order mark.
                await File.WriteAllTextAsync(filePath, updatedJson);

                // Save succeeded — drop the obsolete rollback copy
                File.Delete(backupPath);

                return true;
            }
            catch
            {
                // Restore from backup on failure
                TryRestoreBackup(filePath, backupPath);
                // Rethrown after the rollback so the outer catch logs the failure once and returns
                // false.
                throw;
            }
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex, "Error saving CKLB file {FilePath}", filePath);
            return false;
        }
    }

    // Single-pass CKLB write: precompute updates by vuln id, then one serializer pass.
    private void WriteCKLBWithUpdates(Utf8JsonWriter writer, JsonElement root, Dictionary<string, object> updates)
    {
        // Groups finding keys by id. For example, "finding_V-12345_comments" gives id "V-12345"
        // and field "comments", so each rule needs only one lookup.
        var stigFindingUpdates = new Dictionary<string, Dictionary<string, object>>(StringComparer.Ordinal);
        foreach (var kvp in updates)
        {
            if (!kvp.Key.StartsWith("finding_", StringComparison.Ordinal)) continue;
            var remainder = kvp.Key.AsSpan("finding_".Length);
            var idx = remainder.IndexOf('_');
            // Skips keys with no underscore after the prefix, an empty id (idx 0) or an empty
            // field (trailing underscore).
            if (idx <= 0 || idx >= remainder.Length - 1) continue;
            string id = remainder[..idx].ToString();
            string field = remainder[(idx + 1)..].ToString();
            // A plain "status" key (UpdateFindingAsync) is the same field as "findingstatus", as on
            // the CKL path.
            if (field == "status") field = "findingstatus";
            if (!stigFindingUpdates.TryGetValue(id, out var inner))
            {
                inner = new Dictionary<string, object>(StringComparer.Ordinal);
                stigFindingUpdates[id] = inner;
            }
            // Host keys and other non-finding keys are not added here; target_data reads them
            // straight from `updates`.
            inner[field] = kvp.Value;
        }

        // Top-level properties keep their original order. Only target_data and stigs are rebuilt,
        // and everything else is copied verbatim. If target_data is absent, host updates are not
        // written at all.
        writer.WriteStartObject();
        foreach (var property in root.EnumerateObject())
        {
            if (property.Name == "target_data")
            {
                writer.WritePropertyName("target_data");
                WriteTargetDataWithUpdates(writer, property.Value, updates);
            }
            else if (property.Name == "stigs")
            {
                writer.WritePropertyName("stigs");
                WriteStigsWithUpdates(writer, property.Value, updates, stigFindingUpdates);
            }
            else
            {
                property.WriteTo(writer);
            }
        }
        writer.WriteEndObject();
    }

    private void WriteTargetDataWithUpdates(Utf8JsonWriter writer, JsonElement targetData, Dictionary<string, object> updates)
    {
        writer.WriteStartObject();

        // The asset type key is matched case-insensitively, while the other host keys below need a
        // lower-case "host_" prefix.
        var assettypeSource = updates.Keys.FirstOrDefault(k => string.Equals(k, "host_assettype", StringComparison.OrdinalIgnoreCase));
        const string AssettypeAlias1 = "asset_type";
        const string AssettypeAlias2 = "target_type";

        // Holds the two names that share the asset type value, so the append loop can add
        // whichever of them the source lacks.
        var writtenTargetNames = new HashSet<string>(StringComparer.Ordinal) { AssettypeAlias1, AssettypeAlias2 };

        foreach (var property in targetData.EnumerateObject())
        {
            writer.WritePropertyName(property.Name);
            // An asset type update overwrites both alias properties with the same value.
            if (assettypeSource != null && (property.Name == AssettypeAlias1 || property.Name == AssettypeAlias2))
            {
                WriteHostValue(writer, updates[assettypeSource]);
                continue;
            }

            // Any other existing property takes the value of the first host key whose mapped CKLB
            // name equals the property name; unmatched properties are copied unchanged.
            var host = updates.Keys.FirstOrDefault(k => k.StartsWith("host_", StringComparison.Ordinal) && GetCKLBFieldName(k[5..]) == property.Name);
            if (host != null)
            {
                WriteHostValue(writer, updates[host]);
                continue;
            }

            property.Value.WriteTo(writer);
        }

        // Host updates whose property is not already in target_data are appended after the
        // existing ones.
        foreach (var update in updates.Where(u => u.Key.StartsWith("host_", StringComparison.Ordinal)))
        {
            if (string.Equals(update.Key, "host_assettype", StringComparison.OrdinalIgnoreCase))
            {
                // Example: if target_data has "asset_type" but no "target_type", only
                // "target_type" is appended here, since "asset_type" was already rewritten above.
                foreach (var aliasName in writtenTargetNames)
                {
                    if (!targetData.TryGetProperty(aliasName, out _))
                    {
                        writer.WritePropertyName(aliasName);
                        WriteHostValue(writer, update.Value);
                    }
                }
                continue;
            }

            // `[5..]` strips the "host_" prefix before mapping, as in "host_ipaddress" to
            // "ip_address".
            var key = GetCKLBFieldName(update.Key[5..]);
            if (!targetData.TryGetProperty(key, out _))
            {
                writer.WritePropertyName(key);
                WriteHostValue(writer, update.Value);
            }
        }

        writer.WriteEndObject();
    }

    /// <summary>
    /// Bools become JSON true/false, null becomes JSON null, and every other value is written as
    /// its ToString text.
    /// </summary>
    private static void WriteHostValue(Utf8JsonWriter writer, object? value)
    {
        switch (value)
        {
            case null:
                writer.WriteNullValue();
                break;
            case bool boolValue:
                writer.WriteBooleanValue(boolValue);
                break;
            default:
                writer.WriteStringValue(value.ToString());
                break;
        }
    }

    /// <summary>
    /// Each stig object is copied property by property, and only its "rules" array goes through the
    /// update logic.
    /// </summary>
    private void WriteStigsWithUpdates(
        Utf8JsonWriter writer,
        JsonElement stigs,
        Dictionary<string, object> updates,
        Dictionary<string, Dictionary<string, object>> findingUpdatesByVulnId)
    {
        writer.WriteStartArray();
        foreach (var stig in stigs.EnumerateArray())
        {
            writer.WriteStartObject();
            foreach (var stigProp in stig.EnumerateObject())
            {
                if (stigProp.Name == "rules")
                {
                    writer.WritePropertyName("rules");
                    WriteRulesWithUpdates(writer, stigProp.Value, findingUpdatesByVulnId);
                }
                else
                {
                    stigProp.WriteTo(writer);
                }
            }
            writer.WriteEndObject();
        }
        writer.WriteEndArray();
    }

    private void WriteRulesWithUpdates(
        Utf8JsonWriter writer,
        JsonElement rules,
        Dictionary<string, Dictionary<string, object>> findingUpdatesByVulnId)
    {
        writer.WriteStartArray();
        foreach (var rule in rules.EnumerateArray())
        {
            writer.WriteStartObject();

            // Identifiers are tried in the order group_id, rule_id, rule_version, and the first
            // that has updates wins. TryGetValue resets `ruleUpdates` to null on each miss, so no
            // match leaves it null.
            var ruleIds = GetRuleIdentifiers(rule);
            Dictionary<string, object>? ruleUpdates = null;
            foreach (var ruleId in ruleIds)
            {
                if (findingUpdatesByVulnId.TryGetValue(ruleId, out ruleUpdates))
                    break;
            }

            bool hasRuleUpdates = ruleUpdates != null;
            bool overridesWritten = false;

            foreach (var ruleProp in rule.EnumerateObject())
            {
                // Overrides are merged, not replaced: the existing block plus any new severity or
                // justification.
                if (hasRuleUpdates && ruleProp.Name == "overrides")
                {
                    ruleUpdates!.TryGetValue("severityoverride", out var newSeverity);
                    ruleUpdates.TryGetValue("severityjustification", out var newReason);
                    writer.WritePropertyName("overrides");
                    WriteOverridesObject(writer, ruleProp.Value,
                        newSeverity?.ToString(), newReason?.ToString());
                    overridesWritten = true;
                    continue;
                }

                // Dropped here because a fresh updatedAt is written after the other properties.
                if (hasRuleUpdates && ruleProp.Name == "updatedAt")
                {
                    continue;
                }

                if (hasRuleUpdates)
                {
                    // Only fields already present in the rule are replaced. A finding field the
                    // rule lacks is not added, except overrides and the two classification fields
                    // handled below.
                    var fieldKey = GetFindingFieldKey(ruleProp.Name);
                    if (ruleUpdates!.TryGetValue(fieldKey, out var value))
                    {
                        writer.WritePropertyName(ruleProp.Name);
                        WriteFindingFieldValue(writer, ruleProp.Name, value?.ToString());
                        continue;
                    }
                }

                ruleProp.WriteTo(writer);
            }

            // Source rule had no `overrides`, but a severity override or justification was given:
            // write the overrides block here.
            if (hasRuleUpdates && !overridesWritten)
            {
                ruleUpdates!.TryGetValue("severityoverride", out var fbSev);
                ruleUpdates.TryGetValue("severityjustification", out var fbReason);
                // An update with neither severity field, such as a status-only change, adds no
                // overrides block.
                if (fbSev != null || fbReason != null)
                {
                    writer.WritePropertyName("overrides");
                    WriteOverridesObject(writer, default,
                        fbSev?.ToString(), fbReason?.ToString());
                }
            }

            // Add the classification fields when they are updated but missing from the source rule.
            if (hasRuleUpdates)
            {
                // Each pair is (JSON property name, update field key); a value is written only
                // when the update has it and the rule does not already have the property.
                foreach (var aux in (new[] {
                    ("finding_details_classification", "findingdetailsclassification"),
                    ("comments_classification", "commentsclassification")
                }))
                {
                    if (ruleUpdates!.TryGetValue(aux.Item2, out var auxV)
                        && !rule.TryGetProperty(aux.Item1, out _))
                    {
                        writer.WritePropertyName(aux.Item1);
                        writer.WriteStringValue(auxV?.ToString() ?? "");
                    }
                }

                // Any existing updatedAt was skipped above, so this is the only one written.
                writer.WriteString("updatedAt", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ"));
            }
            writer.WriteEndObject();
        }
        writer.WriteEndArray();
    }

    private void WriteOverridesObject(
        Utf8JsonWriter writer,
        JsonElement existingOverrides,
        string? newSeverity,
        string? newReason)
    {
        writer.WriteStartObject();

        // The fallback path passes `default`, whose ValueKind is Undefined, so nothing is copied
        // and only the new values are used.
        if (existingOverrides.ValueKind == JsonValueKind.Object)
        {
            foreach (var ovProp in existingOverrides.EnumerateObject())
            {
                // Every override entry except "severity" is copied as is; "severity" is rebuilt
                // below.
                if (ovProp.Name != "severity")
                {
                    ovProp.WriteTo(writer);
                }
            }
        }

        // New values win, and otherwise the existing nested severity.severity and severity.reason
        // are kept. Example: existing {"severity":{"severity":"high","reason":"x"}} with only a
        // new severity "medium" keeps reason "x" and stores "medium" after translation.
        var severity = newSeverity ?? (existingOverrides.ValueKind == JsonValueKind.Object
            && existingOverrides.TryGetProperty("severity", out var sev)
            && sev.TryGetProperty("severity", out var sevVal)
            ? sevVal.GetString() : null) ?? "";

        var reason = newReason ?? (existingOverrides.ValueKind == JsonValueKind.Object
            && existingOverrides.TryGetProperty("severity", out var sev2)
            && sev2.TryGetProperty("reason", out var reasonVal)
            ? reasonVal.GetString() : null) ?? "";

        // When both severity and reason end up empty, the "severity" entry is left out, so an
        // override can be cleared.
        if (!string.IsNullOrEmpty(severity) || !string.IsNullOrEmpty(reason))
        {
            writer.WritePropertyName("severity");
            writer.WriteStartObject();
            writer.WriteString("reason", reason);
            writer.WriteString("severity", TranslationService.TranslateSeverityForStorage(severity));
            writer.WriteEndObject();
        }

        writer.WriteEndObject();
    }

    // Collect all plausible identifiers for this rule. CKLB writes group_id / rule_id /
    // rule_version independently and callers may key off any of them, so we emit one entry
    // per non-empty identifier to make ruleUpdates lookups succeed regardless of which one
    // the caller used.
    private static string[] GetRuleIdentifiers(JsonElement rule)
    {
        // A missing property leaves its slot null, and the filter below drops it.
        string? groupId = null;
        if (rule.TryGetProperty("group_id", out var gidElement))
            groupId = gidElement.GetString();

        string? ruleId = null;
        if (rule.TryGetProperty("rule_id", out var ridElement))
            ruleId = ridElement.GetString();

        string? ruleVersion = null;
        if (rule.TryGetProperty("rule_version", out var rverElement))
            ruleVersion = rverElement.GetString();

        // Order is kept, so group_id comes first in the lookup. Distinct stops the same id from
        // being looked up twice when two properties share a value.
        return new[] { groupId, ruleId, ruleVersion }
            .Where(static v => !string.IsNullOrWhiteSpace(v))
            .Select(static v => v!.Trim())
            .Distinct(StringComparer.Ordinal)
            .ToArray();
    }

    private void WriteFindingFieldValue(Utf8JsonWriter writer, string fieldName, string? value)
    {
        // Only the status value goes through the CKLB status translation; other fields are written
        // as given, with null written as "".
        if (fieldName == "status")
        {
            writer.WriteStringValue(TranslationService.TranslateCKLBStatusForStorage(value ?? ""));
            return;
        }

        writer.WriteStringValue(value ?? "");
    }

    private string GetFindingFieldKey(string jsonFieldName)
    {
        // Maps CKLB rule property names to the update field keys built by the public methods.
        // Unlisted names are only lower-cased, so "Some_Field" looks up "some_field".
        return jsonFieldName switch
        {
            "status" => "findingstatus",
            "finding_details" => "findingdetails",
            "comments" => "comments",
            "finding_details_classification" => "findingdetailsclassification",
            "comments_classification" => "commentsclassification",
            _ => jsonFieldName.ToLower()
        };
    }

    // Rolls a failed save back to the backup copy and removes the backup. A restore error is logged
    // and swallowed — the original save failure is what the caller reports.
    private void TryRestoreBackup(string filePath, string backupPath)
    {
        // With no backup file there is nothing to roll back, and the target file is left as it is.
        if (!File.Exists(backupPath))
        {
            return;
        }

        try
        {
            // A byte-for-byte comparison skips the copy when the failed save never changed the
            // file.
            if (!File.Exists(filePath) ||
                !File.ReadAllBytes(filePath).AsSpan().SequenceEqual(File.ReadAllBytes(backupPath)))
            {
                File.Copy(backupPath, filePath, overwrite: true);
            }

            // The attributes are reset first so a read-only backup can still be deleted.
            File.SetAttributes(backupPath, FileAttributes.Normal);
            File.Delete(backupPath);
        }
        catch (Exception ex)
        {
            _logger?.LogWarning(ex, "Could not restore {FilePath} from {BackupPath}; backup left in place", filePath, backupPath);
        }
    }

    private async Task<bool> SaveCKLAsync(string filePath, Dictionary<string, object> updates)
    {
        // The XML load, edit and save are synchronous, so they run on a pool thread rather than
        // the caller's.
        return await Task.Run(() =>
        {
            try
            {
                // Create backup
                var backupPath = BackupPathFor(filePath);
                File.Copy(filePath, backupPath, overwrite: true);

                try
                {
                    // The whole document is loaded into memory and edited in place before a single
                    // save.
                    var xdoc = SafeXml.LoadXDocument(filePath);

                    foreach (var update in updates)
                    {
                        // The split is limited to 3 parts, so the field part keeps any
                        // underscores: "finding_V-1_findingdetails" gives
                        // ["finding","V-1","findingdetails"] and "host_hostname" gives
                        // ["host","hostname"]. Keys with any other prefix are ignored.
                        var keyParts = update.Key.Split('_', 3);
                        if (keyParts[0] == "host" && keyParts.Length >= 2)
                        {
                            var fieldName = keyParts[1];
                            var value = update.Value?.ToString();
                            UpdateCKLHostInfo(xdoc, fieldName, value);
                        }
                        else if (keyParts[0] == "finding" && keyParts.Length >= 3)
                        {
                            var vulnId = keyParts[1];
                            var fieldName = keyParts[2];
                            var value = update.Value?.ToString();
                            UpdateCKLFinding(xdoc, vulnId, fieldName, value);
                        }
                    }

                    // Output uses tab indentation, UTF-8 without a byte-order mark, and CRLF line
                    // endings for every newline.
                    var xmlSettings = new XmlWriterSettings
                    {
                        Indent = true,
                        IndentChars = "\t",
                        Encoding = new UTF8Encoding(false),
                        NewLineChars = "\r\n",
                        NewLineHandling = NewLineHandling.Replace
                    };

                    // Writing to the path overwrites the file in place. A failure partway through
                    // leaves a partial file, which the catch below restores from the backup.
                    using (var writer = XmlWriter.Create(filePath, xmlSettings))
                    {
                        xdoc.Save(writer);
                    }

                    // Save succeeded — drop the obsolete rollback copy
                    File.Delete(backupPath);

                    return true;
                }
                catch
                {
                    // Restore from backup on failure
                    TryRestoreBackup(filePath, backupPath);
                    throw;
                }
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Error saving CKL file {FilePath}", filePath);
                return false;
            }
        });
    }

    private void UpdateCKLHostInfo(XDocument xdoc, string fieldName, string? value)
    {
        // Only the first ASSET element is edited; a document with none is left unchanged without
        // error.
        var asset = xdoc.Descendants("ASSET").FirstOrDefault();
        if (asset == null) return;

        var cklFieldName = GetCKLFieldName(fieldName);

        // Makes the bool text from UpdateHostInfoAsync lower-case: "True" becomes "true".
        if (cklFieldName == "WEB_OR_DATABASE")
            value = value?.ToLowerInvariant();

        var element = asset.Element(cklFieldName);
        if (element != null)
        {
            element.Value = value ?? "";
        }
        else
        {
            // A missing field element is appended at the end of ASSET.
            asset.Add(new XElement(cklFieldName, value ?? ""));
        }
    }

    private void UpdateCKLFinding(XDocument xdoc, string vulnId, string fieldName, string? value)
    {
        if (string.IsNullOrWhiteSpace(vulnId) || string.IsNullOrWhiteSpace(fieldName)) return;

        var vulnElement = FindVulnElementByAnyId(xdoc, vulnId);
        // An id that matches no VULN changes nothing and raises no error, so the save still
        // reports success.
        if (vulnElement == null) return;

        // Field names are compared case-insensitively, and unknown names are ignored. "status" and
        // "findingstatus" both set STATUS after translation.
        switch (fieldName.ToLowerInvariant())
        {
            case "status":
            case "findingstatus": UpdateOrAddElement(vulnElement, "STATUS", TranslationService.TranslateCKLStatusForStorage(value ?? "")); break;
            case "findingdetails": UpdateOrAddElement(vulnElement, "FINDING_DETAILS", value ?? ""); break;
            case "comments": UpdateOrAddElement(vulnElement, "COMMENTS", value ?? ""); break;
            case "severityoverride": UpdateOrAddElement(vulnElement, "SEVERITY_OVERRIDE", TranslationService.TranslateSeverityForStorage(value ?? "")); break;
            case "severityjustification": UpdateOrAddElement(vulnElement, "SEVERITY_JUSTIFICATION", value ?? ""); break;
            case "findingdetailsclassification": UpdateOrAddElement(vulnElement, "FINDING_DETAILS_CLASSIFICATION", value ?? ""); break;
            case "commentsclassification": UpdateOrAddElement(vulnElement, "COMMENTS_CLASSIFICATION", value ?? ""); break;
        }
    }

    private static XElement? FindVulnElementByAnyId(XDocument xdoc, string id)
    {
        // Only the search id is trimmed here; each ATTRIBUTE_DATA value is trimmed below.
        var normalizedId = id.Trim();

        // Match the ID against Vuln_Num first, then Rule_ID, then Rule_Ver.
        foreach (var attribute in new[] { "Vuln_Num", "Rule_ID", "Rule_Ver" })
        {
            // For each attribute in turn, the first VULN in document order with an exact,
            // case-sensitive match is returned. A later attribute is tried only when no VULN
            // matched the earlier one.
            var match = xdoc.Descendants("VULN")
                .FirstOrDefault(v => v.Elements("STIG_DATA").Any(sd =>
                    string.Equals(sd.Element("VULN_ATTRIBUTE")?.Value, attribute, StringComparison.Ordinal)
                    && string.Equals(sd.Element("ATTRIBUTE_DATA")?.Value?.Trim(), normalizedId, StringComparison.Ordinal)));
            if (match != null) return match;
        }

        return null;
    }

    private void UpdateOrAddElement(XElement parent, string elementName, string value)
    {
        // Only the first direct child with this name is updated; a missing one is appended at the
        // end of the parent.
        var element = parent.Element(elementName);
        if (element != null)
        {
            element.Value = value;
        }
        else
        {
            parent.Add(new XElement(elementName, value));
        }
    }

    private string GetCKLBFieldName(string fieldName)
    {
        // Input is lower-cased before matching; unmapped names pass through lower-cased, so
        // "classification" becomes "classification".
        return fieldName.ToLower() switch
        {
            "hostname" => "host_name",
            "ipaddress" => "ip_address",
            "macaddress" => "mac_address",
            "fqdn" or "fullyqualifieddomainname" => "fqdn",
            "targetcomments" => "comments",
            "role" => "role",
            "technologyarea" => "technology_area",
            "webdbsite" => "web_db_site",
            "webdbinstance" => "web_db_instance",
            "assettype" => "asset_type",
            "iswebordatabasestig" => "is_web_database",
            _ => fieldName.ToLower()
        };
    }

    // Field name mapping for CKL format (uppercase)
    private string GetCKLFieldName(string fieldName)
    {
        // Unmapped names pass through in upper case, so an unlisted "xyz" becomes "XYZ".
        return fieldName.ToLower() switch
        {
            "hostname" => "HOST_NAME",
            "ipaddress" => "HOST_IP",
            "macaddress" => "HOST_MAC",
            "fqdn" or "fullyqualifieddomainname" => "HOST_FQDN",
            "targetcomments" => "TARGET_COMMENT",
            "role" => "ROLE",
            "technologyarea" => "TECH_AREA",
            "webdbsite" => "WEB_DB_SITE",
            "webdbinstance" => "WEB_DB_INSTANCE",
            "assettype" => "ASSET_TYPE",
            "iswebordatabasestig" => "WEB_OR_DATABASE",
            "classification" => "MARKING", // Target classification for CKL
            _ => fieldName.ToUpper()
        };
    }
}
