/*
 * Imports finding results into the open checklist, exports it as narrative documents, and links it
 * to notes, the clipboard, POA&M data and newer STIG releases. Imports arrive from a direct
 * .ckl/.cklb read, a checklist parser, an Excel mapping flow or a SCAP results reader. All but the
 * direct path are gathered into a common DataTable and passed through the import popup, which
 * returns the rows and options that ApplyImportResultAsync turns into FindingUpdate records.
 * Updates are written to the file through the save services, then RefreshSelectedItem runs.
 * Operations that replace or reload the file call LoadChecklistFileAsync, and some also send
 * messenger notifications.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using STIGreviewerMAUI.Helpers;
using STIGreviewerMAUI.Services;
using VelriLio.Core;
using VelriLio.Core.Helpers;
using VelriLio.Core.Messages;
using VelriLio.Core.Models;
using VelriLio.Core.Services;
using System.Data;
using Color = Microsoft.Maui.Graphics.Color;

namespace STIGreviewerMAUI.ViewModels;

/// <summary>
/// View model for the per-checklist editor; backs STIG details, import/export, and checklist statistics for the selected file.
/// </summary>
public partial class EditChecklistViewModel
{
    // ------------------------------------------------------------------
    // Import / export methods
    // ------------------------------------------------------------------

    /// <summary>Imports a .ckl or .cklb file's rule findings into the selected checklist by updating matching Rule_Ver entries and saving in place.</summary>
    public async Task<bool> ImportCkFileAsync(string sourceFilePath, CancellationToken cancellationToken = default)
    {
        // Every failure inside, including cancellation and the IOException raised after a failed
        // save, ends in the error alert and a false result rather than propagating.
        try
        {
            cancellationToken.ThrowIfCancellationRequested();

            // A checklist must be open and still on disk before the source is read, because the
            // updates are saved into that file.
            if (string.IsNullOrWhiteSpace(FilePath) || !File.Exists(FilePath))
            {
                await Shell.Current.DisplayAlertAsync(
                    "No Checklist Loaded",
                    "Load a checklist before importing.",
                    "OK");
                return false;
            }

            if (!File.Exists(sourceFilePath))
            {
                await Shell.Current.DisplayAlertAsync(
                    "File Not Found",
                    "The selected file could not be found.",
                    "OK");
                return false;
            }

            // 1) Read updates from selected source file.
            // The trimmed rule version is used to associate imported results with the matching finding row.
            List<FindingUpdate> updates;
            // The extension is lower-cased, so ".CKL" and ".ckl" take the same branch.
            var ext = Path.GetExtension(sourceFilePath).ToLowerInvariant();
            if (ext == ".ckl")
            {
                var doc = SafeXml.LoadXDocument(sourceFilePath);
                // Each VULN element yields one update whose VulnId is the trimmed ATTRIBUTE_DATA
                // of its Rule_Ver STIG_DATA entry; elements missing STATUS, FINDING_DETAILS or
                // COMMENTS give null for that field, and VULNs without a rule version are dropped.
                updates = doc.Descendants("VULN")
                    .Select(v => new FindingUpdate(
                        ((v.Elements("STIG_DATA")
                            .FirstOrDefault(sd => sd.Element("VULN_ATTRIBUTE")?.Value == "Rule_Ver")
                            ?.Element("ATTRIBUTE_DATA")?.Value) ?? string.Empty).Trim(),
                        v.Element("STATUS")?.Value,
                        v.Element("FINDING_DETAILS")?.Value,
                        v.Element("COMMENTS")?.Value))
                    .Where(u => !string.IsNullOrWhiteSpace(u.VulnId))
                    .ToList();
            }
            else if (ext == ".cklb")
            {
                var json = await File.ReadAllTextAsync(sourceFilePath, cancellationToken);
                var root = System.Text.Json.Nodes.JsonNode.Parse(json);
                // Rules from every entry in the "stigs" array are flattened together; a stig
                // without "rules" adds nothing, and a document without "stigs" leaves updates
                // null, which becomes an empty list below.
                updates = (root?["stigs"]?.AsArray()
                    .SelectMany(stig => stig?["rules"]?.AsArray() ?? new System.Text.Json.Nodes.JsonArray())
                    .Select(rule => new FindingUpdate(
                        (rule?["rule_version"]?.GetValue<string>() ?? string.Empty).Trim(),
                        rule?["status"]?.GetValue<string>(),
                        rule?["finding_details"]?.GetValue<string>(),
                        rule?["comments"]?.GetValue<string>()))
                    .Where(u => !string.IsNullOrWhiteSpace(u.VulnId))
                    .ToList())!;
            }
            else
            {
                await Shell.Current.DisplayAlertAsync(
                    "Unsupported File",
                    "Only .ckl and .cklb files are supported.",
                    "OK");
                return false;
            }

            var list = updates?.ToList() ?? [];
            if (list.Count == 0)
            {
                await Shell.Current.DisplayAlertAsync(
                    "No Results",
                    "No findings with a Rule Version were found in the selected file.",
                    "OK");
                return false;
            }

            // The file at FilePath is changed in place; the second value is how many items the
            // service reports it changed, which can be less than the number read.
            var (success, updated) = await _checklistSaveService.TryUpdateFindingsAsync(FilePath!, list, cancellationToken);
            if (!success)
            {
                SaveStatus = "⚠ Save failed";
                SaveStatusColor = GetThemeColor("RadErrorColor");
                throw new System.IO.IOException(
                    "The checklist file could not be written. It may be read-only, locked by another program, or no longer exist.");
            }

            // Reloading from disk makes the editor show what was saved; the selection is refreshed
            // and the progress message sent only after that reload.
            await LoadChecklistFileAsync(FilePath);
            RefreshSelectedItem();
            WeakReferenceMessenger.Default.Send(BuildProgressChangedMessage());
            await Shell.Current.DisplayAlertAsync(
                "Import Complete",
                $"Processed {list.Count} finding(s). Updated {updated} item(s).",
                "OK");
            return true;
        }
        catch (Exception ex)
        {
            await Shell.Current.DisplayAlertAsync("Error", $"Failed to import file: {ex.Message}", "OK");
            return false;
        }
    }
    // ------------------------------------------------------------------
    // Narrative export, imports through the import popup, POA&M, STIG update, conversion
    // ------------------------------------------------------------------

    private Task ExportNarrativePdfAsync() => ExportNarrativeAsync(m => _pdfExportService.CreateNarrativePdfAsync(m), ".pdf", "public.pdf");

    /// <summary>
    /// Both exports share one routine, differing only in renderer, the Windows file extension and
    /// the Mac Catalyst type identifier.
    /// </summary>
    private Task ExportNarrativeWordAsync() => ExportNarrativeAsync(m => _wordExportService.CreateNarrativeDocxAsync(m), ".docx", "org.openxmlformats.wordprocessingml.document");

    /// <summary>Renders the open checklist as read from disk and saves it where the user picks.</summary>
    private async Task ExportNarrativeAsync(Func<ChecklistReportModel, Task<byte[]>> render, string extension, string appleType)
    {
        // With no file open the export silently does nothing.
        if (string.IsNullOrEmpty(FilePath)) return;
        try
        {
            // The report is built from the file as read from disk, using its primary STIG, host
            // and findings.
            var data = await _checklistParserService.ReadChecklistFileDataAsync(FilePath);
            var bytes = await render(new ChecklistReportModel { Stig = data.PrimaryStig, Host = data.Host, Findings = data.Findings });
            using var stream = new MemoryStream(bytes);
            var types = new Dictionary<DevicePlatform, IEnumerable<string>> { { DevicePlatform.WinUI, new[] { extension } }, { DevicePlatform.MacCatalyst, new[] { appleType } } };
            // The suggested name keeps the checklist's base name, e.g. "web01.ckl" becomes
            // "web01_Narrative.pdf"; an empty returned path leaves SaveStatus unchanged.
            var saved = await _fileService.SaveFileAsync(Path.GetFileNameWithoutExtension(FilePath) + "_Narrative" + extension, "Export narrative", types, stream);
            if (!string.IsNullOrEmpty(saved)) SaveStatus = $"Exported {Path.GetFileName(saved)}";
        }
        catch (Exception ex)
        {
            // Render or save errors are shown to the user and not rethrown.
            await _dialogs.AlertAsync("Export failed", ex.Message, "OK");
        }
    }

    /// <summary>Copies the notes of each finding's STIG id into its Finding Details or Comments.</summary>
    public async Task<int> CopyNotesToFieldAsync(IEnumerable<string> vulnIds, CopyNotesEventArgs args)
    {
        var updates = new List<FindingUpdate>();
        foreach (var item in ResolveItems(vulnIds))
        {
            // Notes are sorted newest first, so notes[0] is the most recently modified one.
            var notes = _notesService.GetNotes(item.STIGID).OrderByDescending(n => n.Note.Modified).ToList();
            if (notes.Count == 0) continue;
            // Without MostRecentOnly every note is joined by newlines in that newest-first order.
            var text = args.MostRecentOnly ? notes[0].Note.Text : string.Join(Environment.NewLine, notes.Select(n => n.Note.Text));
            var merged = MergeText(args.ToComments ? item.Comments : item.FindingDetails, text, args.Mode);
            // A null from MergeText skips this finding, so it gets no update.
            if (merged == null) continue;
            // Only the destination field is set; the null fields in the update are the ones not
            // being copied.
            updates.Add(args.ToComments ? new FindingUpdate(item.VulnID, null, null, merged) : new FindingUpdate(item.VulnID, null, merged, null));
        }
        // When no finding had usable notes nothing is saved and 0 is returned.
        if (updates.Count == 0) return 0;
        await BulkSaveFindingsAsync(updates);
        RefreshSelectedItem();
        return updates.Count;
    }

    /// <summary>
    /// Copies the findings to the clipboard with the fields saved in Copy Fields, in the selector's
    /// order: one "Label: value" line per field, a blank line between findings.
    /// </summary>
    public async Task<int> CopyFindingsToClipboardAsync(IEnumerable<string> vulnIds)
    {
        var p = STIGreviewerMAUI.Views.CopyFieldSelectorView.GetSavedPreferences();
        // Each finding becomes one line per enabled field in the fixed order below; if no field is
        // enabled it becomes an empty string but still counts.
        var findings = ResolveItems(vulnIds).Select(i => string.Join(Environment.NewLine, new (bool Include, string Label, string? Value)[]
        {
            (p.IncludeVulnID, "VulnID", i.VulnID), (p.IncludeRuleID, "Rule ID", i.RuleID), (p.IncludeControl, "Control", i.Control),
            (p.IncludeSTIGID, "STIG ID", i.STIGID), (p.IncludeSeverity, "Severity", i.Severity), (p.IncludeCCI, "CCI", i.CCI),
            (p.IncludeTitle, "Title", i.Title), (p.IncludeDiscussion, "Discussion", i.Discussion), (p.IncludeCheck, "Check", i.Check),
            (p.IncludeFix, "Fix", i.Fix), (p.IncludeRevisions, "Revisions", i.Revised), (p.IncludeReferences, "References", i.Reference),
            (p.IncludeFindingDetails, "Finding Details", i.FindingDetails), (p.IncludeComments, "Comments", i.Comments),
        }.Where(f => f.Include).Select(f => $"{f.Label}: {f.Value}"))).ToList();
        // Zero only when none of the ids resolve to items.
        if (findings.Count == 0) return 0;
        // Findings are separated by a blank line, i.e. two newlines.
        await Clipboard.Default.SetTextAsync(string.Join(Environment.NewLine + Environment.NewLine, findings));
        SaveStatus = $"Copied {findings.Count} finding(s)";
        return findings.Count;
    }

    /// <summary>Picks a .ckl/.cklb (unless given) and imports its results through the import popup.</summary>
    public async Task<int> ImportChecklistResultsAsync(string? sourcePath = null)
    {
        // The picker opens only when no path is passed; cancelling it leaves the path null and
        // returns 0.
        sourcePath ??= (await _fileService.PickFileAsync("Import CKL / CKLB", ChecklistFileTypes()))?.FullPath;
        if (string.IsNullOrEmpty(sourcePath)) return 0;
        if (Path.GetExtension(sourcePath).ToLowerInvariant() is not (".ckl" or ".cklb"))
        {
            await _dialogs.AlertAsync("Unsupported File", "Only .ckl and .cklb files are supported.", "OK");
            return 0;
        }
        // The parser's table is passed to the popup unchanged, so its column names are what
        // ApplyImportResultAsync later reads.
        var table = await _checklistParserService.ParseChecklistFileAsync(sourcePath);
        if (table.Rows.Count == 0)
        {
            await _dialogs.AlertAsync("No Results", "No findings with a Rule Version were found in the selected file.", "OK");
            return 0;
        }
        // The import hostname comes from the first row's Hostname column when present, otherwise
        // it is empty.
        var importHost = table.Rows.Count > 0 && table.Columns.Contains("Hostname") ? table.Rows[0]["Hostname"]?.ToString() ?? "" : "";
        // Checklist imports match by rule version and use neither Excel nor SCAP mode nor a custom
        // title.
        return await ImportThroughPopupAsync(table, importHost, ExcelVulnIdType.RuleVersion, false, false, null);
    }

    /// <summary>Reads an xlsx of findings (sheet, header row, columns chosen by the user) and imports it.</summary>
    public async Task<int> ImportExcelFindingsAsync(string? excelPath = null)
    {
        excelPath ??= (await _fileService.PickFileAsync("Import findings from Excel", ExcelFileTypes()))?.FullPath;
        if (string.IsNullOrEmpty(excelPath)) return 0;
        // A null result from the mapping flow ends the import with 0.
        var import = await _excelFindingsImportFlow.ImportAsync(excelPath);
        if (import == null) return 0;
        // The chosen workbook is remembered only after the mapping flow succeeds.
        SelectedFindingsExcelFilePath = excelPath;
        SelectedFindingsExcelFileName = Path.GetFileName(excelPath);
        var table = ImportTable();
        foreach (var r in import.Results)
            table.Rows.Add(r.VulnId, r.VulnId, r.VulnId, "", r.Status, r.FindingDetails, r.Comments, "");
        // The checklist's own hostname is used as the import hostname.
        return await ImportThroughPopupAsync(table, Hostname ?? "", import.Mapping.VulnIdType, true, false, "Import from Excel");
    }

    /// <summary>Reads SCAP XCCDF results and imports them by rule id.</summary>
    public async Task<int> ImportScapResultsAsync(string? scapPath = null)
    {
        // Only .xml files are offered, using the Mac Catalyst "public.xml" type there.
        scapPath ??= (await _fileService.PickFileAsync("Import SCAP results", new Dictionary<DevicePlatform, IEnumerable<string>> { { DevicePlatform.WinUI, new[] { ".xml" } }, { DevicePlatform.MacCatalyst, new[] { "public.xml" } } }))?.FullPath;
        if (string.IsNullOrEmpty(scapPath)) return 0;
        var scan = await _scapReader.ReadAsync(scapPath);
        var table = ImportTable();
        foreach (var r in scan.Results)
        {
            // A scan result matches a local finding by rule id, or by STIG id when the result has
            // one, ignoring case.
            var item = ChecklistItems.FirstOrDefault(i => string.Equals(i.RuleID, r.RuleID, StringComparison.OrdinalIgnoreCase)
                || (!string.IsNullOrEmpty(r.StigId) && string.Equals(i.STIGID, r.StigId, StringComparison.OrdinalIgnoreCase)));
            // Unmatched results keep their rule id in the VulnID column and an empty title.
            table.Rows.Add(item?.VulnID ?? r.RuleID, r.RuleID, r.StigId, item?.Title ?? "", r.Status, r.FindingDetail, r.Comment, r.ToolResult);
        }
        return await ImportThroughPopupAsync(table, scan.Host.Hostname, ExcelVulnIdType.RuleVersion, false, true, "Import SCAP Results");
    }

    /// <summary>
    /// Rows.Add fills cells by position, so the callers' value order must follow this column order.
    /// </summary>
    private static DataTable ImportTable()
    {
        var table = new DataTable();
        foreach (var c in new[] { "VulnID", "RuleID", "STIGID", "Title", "Status", "Finding Details", "Finding Comments", "Tool Result" })
            table.Columns.Add(c);
        return table;
    }

    /// <summary>
    /// The popup receives every local VulnID and both hostnames; a null result means nothing is
    /// applied and 0 is returned.
    /// </summary>
    private async Task<int> ImportThroughPopupAsync(DataTable table, string importHostname, ExcelVulnIdType idType, bool isExcel, bool isScap, string? title)
    {
        var popup = new STIGreviewerMAUI.Views.ImportCKLCKLBPopup { IsScapMode = isScap };
        var result = await popup.ShowAsync(table, ChecklistItems.Select(i => i.VulnID).ToList(), Hostname ?? "", importHostname, idType, isExcel, title);
        return result == null ? 0 : await ApplyImportResultAsync(result);
    }

    /// <summary>
    /// Applies the rows the import popup returns: statuses, finding details and comments (or SCAP
    /// test/tool results) per its options, to findings whose current status the update options allow.
    /// </summary>
    public async Task<int> ApplyImportResultAsync(STIGreviewerMAUI.Views.CKLImportResult result)
    {
        var o = result.Options;
        var u = result.UpdateOptions;
        // A missing column reads as an empty string instead of throwing.
        static string Cell(DataRow r, string c) => r.Table.Columns.Contains(c) ? r[c]?.ToString() ?? "" : "";
        // Status text is mapped to an evaluation code and back, so different spellings of one
        // status compare equal below.
        static string? Normalize(string status) => AnswerStatusMap.ToChecklistStatus(AnswerStatusMap.ToEvalCode(status));
        // Any normalized status other than the three named ones, including unknown or empty text,
        // is governed by the Not Reviewed flag.
        bool Allowed(string? status, bool open, bool naf, bool na, bool nr) => Normalize(status ?? "") switch
        {
            "Open" => open,
            "Not A Finding" => naf,
            "Not Applicable" => na,
            _ => nr
        };
        var updates = new List<FindingUpdate>();
        foreach (DataRow row in result.Rows.Rows)
        {
            var id = Cell(row, "VulnID");
            var rule = Cell(row, "RuleID");
            // The row's id may equal an item's VulnID, RuleID or STIGID, or its RuleID cell may
            // equal the item's rule id; the first matching item wins.
            var item = ChecklistItems.FirstOrDefault(i => string.Equals(i.VulnID, id, StringComparison.OrdinalIgnoreCase)
                || string.Equals(i.RuleID, id, StringComparison.OrdinalIgnoreCase) || string.Equals(i.STIGID, id, StringComparison.OrdinalIgnoreCase)
                || (rule.Length > 0 && string.Equals(i.RuleID, rule, StringComparison.OrdinalIgnoreCase)));
            // UpdateOptions filter on the finding's current status, e.g. with UpdateOpen off an
            // Open finding is never touched.
            if (item == null || !Allowed(item.Status, u.UpdateOpen, u.UpdateNotAFinding, u.UpdateNotApplicable, u.UpdateNotReviewed)) continue;
            var source = Cell(row, "Status");
            // The incoming status is applied only if status import is on and the ImportOptions
            // allow that source status; otherwise status stays null and is left unchanged.
            string? status = o.ImportStatus && Allowed(source, o.ImportOpen, o.ImportNotAFinding, o.ImportNotApplicable, o.ImportNotReviewed) ? Normalize(source) : null;
            string? details = null, comments = null;
            if (o.IsScapMode)
            {
                // When both results go to one field, the second merge starts from the first's
                // output instead of the stored text, so both are kept.
                void Put(string text, string destination, TextMergeMode mode)
                {
                    if (destination == "Comments") comments = MergeText(comments ?? item.Comments, text, mode.ToString());
                    else details = MergeText(details ?? item.FindingDetails, text, mode.ToString());
                }
                if (o.ImportTestResult) Put(Cell(row, "Finding Details"), o.TestResultDestination, o.TestResultMode);
                if (o.ImportToolResult) Put(Cell(row, "Tool Result"), o.ToolResultDestination, o.ToolResultMode);
            }
            else
            {
                // Outside SCAP mode each field is merged from the stored value with its own mode.
                if (o.ImportFindingDetails) details = MergeText(item.FindingDetails, Cell(row, "Finding Details"), o.FindingDetailsMode.ToString());
                if (o.ImportComments) comments = MergeText(item.Comments, Cell(row, "Finding Comments"), o.CommentsMode.ToString());
            }
            // Rows that would change nothing produce no update.
            if (status != null || details != null || comments != null)
                updates.Add(new FindingUpdate(item.VulnID, status, details, comments));
        }
        // Saving and refreshing happen only when there is something to write.
        if (updates.Count > 0)
        {
            await BulkSaveFindingsAsync(updates);
            RefreshSelectedItem();
        }
        // The status line is set even when zero findings were imported.
        SaveStatus = $"Imported {updates.Count} finding(s)";
        return updates.Count;
    }

    /// <summary>
    /// Mac Catalyst needs uniform type identifiers, so both formats are offered through generic
    /// XML, JSON and data types.
    /// </summary>
    private static Dictionary<DevicePlatform, IEnumerable<string>> ChecklistFileTypes() => new()
    {
        { DevicePlatform.WinUI, new[] { ".ckl", ".cklb" } },
        { DevicePlatform.MacCatalyst, new[] { "public.xml", "public.json", "public.data" } },
    };

    private static Dictionary<DevicePlatform, IEnumerable<string>> ExcelFileTypes() => new()
    {
        { DevicePlatform.WinUI, new[] { ".xlsx" } },
        { DevicePlatform.MacCatalyst, new[] { "org.openxmlformats.spreadsheetml.sheet" } },
    };

    /// <summary>Loads an eMASS POA&amp;M workbook and reloads the checklist so each finding shows whether it is on it.</summary>
    public async Task<bool> ImportPoamAsync(string? poamPath = null)
    {
        poamPath ??= (await _fileService.PickFileAsync("Import eMASS POA&M", ExcelFileTypes()))?.FullPath;
        if (string.IsNullOrEmpty(poamPath)) return false;
        // No progress callback is passed; the cast only selects the overload.
        var loaded = await _poamLoader.LoadPOAMFileFromPath(poamPath, (Action<double>?)null);
        if (!loaded.Success)
        {
            await _dialogs.AlertAsync("POA&M import failed", loaded.ErrorMessage, "OK");
            return false;
        }
        // Reloading the open checklist lets each finding show its POA&M state from the newly
        // loaded data.
        if (!string.IsNullOrEmpty(FilePath)) await LoadChecklistFileAsync(FilePath);
        SaveStatus = $"Loaded {loaded.RecordCount} POA&M item(s)";
        return true;
    }

    /// <summary>The POA&amp;M row whose Security Checks name the finding, or null.</summary>
    public DataRow? FindPoamRow(ChecklistItemModel? item)
    {
        // Reads the shared POA&M table; if it is absent or lacks a Security Checks column, no row
        // is found.
        var table = VelriLio.Core.DataStores.ReferenceDataStore._dteMASSPOAM;
        if (item == null || table == null || !table.Columns.Contains("Security Checks")) return null;
        return table.Rows.Cast<DataRow>().FirstOrDefault(r =>
        {
            var checks = r["Security Checks"]?.ToString() ?? "";
            // Matching is a case-insensitive substring test against the finding's VulnID, RuleID
            // or STIGID, and the first matching row is returned.
            return new[] { item.VulnID, item.RuleID, item.STIGID }.Any(id => !string.IsNullOrEmpty(id) && checks.Contains(id, StringComparison.OrdinalIgnoreCase));
        });
    }

    /// <summary>Shows the selected finding's POA&amp;M entry.</summary>
    public async Task ShowSelectedPoamEntryAsync(Page? hostPage = null)
    {
        // The finding is looked up by the selected VulnID; if none matches, FindPoamRow returns
        // null and the alert is shown.
        var item = ChecklistItems.FirstOrDefault(i => string.Equals(i.VulnID, SelectedVulnID, StringComparison.OrdinalIgnoreCase));
        var row = FindPoamRow(item);
        if (row == null)
        {
            await _dialogs.AlertAsync("POA&M", "The selected finding is not on the loaded eMASS POA&M.", "OK");
            return;
        }
        // item is non-null here because FindPoamRow returns null for a null item.
        await _poamPopupService.ShowAsync(row, $"POA&M for {item!.VulnID}", hostPage);
    }

    /// <summary>Moves the checklist onto the newest library release of its STIG and opens the new file.</summary>
    public async Task<bool> UpdateChecklistToNewestStigAsync()
    {
        // Requires both parsed file data and an open path; otherwise false without a message.
        if (_fileData == null || string.IsNullOrEmpty(FilePath)) return false;
        var stig = _fileData.PrimaryStig;
        var oldPath = FilePath;
        // The current STIG id, version and release are passed so the service can look for a newer
        // library release.
        var result = await _checklistUpdateService.UpdateChecklistAsync(oldPath, stig.StigId, stig.Version, stig.Release);
        if (!result.Success || result.NewFilePath == null)
        {
            // The error message is both stored for display and shown in an alert.
            UpdateChecklistStatusMessage = result.ErrorMessage;
            await _dialogs.AlertAsync("Update failed", result.ErrorMessage ?? "The checklist could not be updated.", "OK");
            return false;
        }
        await LoadChecklistFileAsync(result.NewFilePath);
        // Listeners learn that the old path has been replaced by the new file.
        WeakReferenceMessenger.Default.Send(new ChecklistFileChangedMessage(oldPath, result.NewFilePath));
        return true;
    }

    /// <summary>Writes the open .ckl as a .cklb next to it and opens that.</summary>
    public async Task<bool> ConvertToCklbAsync()
    {
        // Only open .ckl files can be converted.
        if (!IsCKLFile || string.IsNullOrEmpty(FilePath)) return false;
        var oldPath = FilePath;
        // The new file sits beside the old one with the same name and a .cklb extension.
        var newPath = Path.ChangeExtension(oldPath, ".cklb");
        // An existing .cklb is overwritten only after the user confirms.
        if (File.Exists(newPath) && !await _dialogs.ConfirmAsync("Convert to CKLB", $"{Path.GetFileName(newPath)} exists. Replace it?", "Replace", "Cancel"))
            return false;
        // The conversion runs on a worker thread so the file work does not block the UI.
        await Task.Run(() => _convertChecklistService.ConvertXmlFileToJsonFile(oldPath, newPath));
        await LoadChecklistFileAsync(newPath);
        // The file-changed message follows the reload so listeners switch from the .ckl path to
        // the new .cklb.
        WeakReferenceMessenger.Default.Send(new ChecklistFileChangedMessage(oldPath, newPath));
        return true;
    }
}
