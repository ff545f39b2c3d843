using System.ComponentModel;
using System.Runtime.CompilerServices;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using STIGreviewerMAUI.Helpers;
using STIGreviewerMAUI.Services;
using VelriLio.Core;
using VelriLio.Core.Helpers;
using VelriLio.Core.Messages;
using VelriLio.Core.Parsers;
using VelriLio.Core.Services;
using VelriLio.Core.Xccdf.Builders;
using VelriLio.Core.Xccdf.Builders.FourPointOh;
using VelriLio.Core.Xccdf.Builders.Nessus;
using Color = Microsoft.Maui.Graphics.Color;
using Telerik.Maui.Controls.Compatibility;

namespace STIGreviewerMAUI.ViewModels;

/// <summary>
/// View model for the per-checklist editor; backs STIG details, import/export, and checklist statistics for the selected file.
/// </summary>
public partial class EditChecklistViewModel : INotifyPropertyChanged
{
    // ------------------------------------------------------------------
    // Import / export methods
    // ------------------------------------------------------------------

    /// <summary>Imports a .ckl or .cklb file's rule findings into the selected checklist by updating matching Rule_Ver entries and saving in place.</summary>
    public async Task<bool> ImportCkFileAsync(string sourceFilePath, CancellationToken cancellationToken = default)
    {
        try
        {
            // Cancellation before any file access means nothing is read or written and the method
            // still returns false through the catch.
            cancellationToken.ThrowIfCancellationRequested();

            // The target is the checklist open in the editor; without a path on disk there is
            // nothing to merge into.
            if (string.IsNullOrWhiteSpace(FilePath) || !File.Exists(FilePath))
            {
                await ((Page)Shell.Current).DisplayAlertAsync(
                    "No Checklist Loaded",
                    "Load a checklist before importing.",
                    "OK");
                return false;
            }

            if (!File.Exists(sourceFilePath))
            {
                await ((Page)Shell.Current).DisplayAlertAsync(
                    "File Not Found",
                    "The selected file could not be found.",
                    "OK");
                return false;
            }

            // 1) Read updates from selected source file.
            // The trimmed rule version is used to associate imported results with the matching finding row.
            List<FindingUpdate> updates;
            // Extension matching ignores case, so ".CKL" and ".Ckl" take the same branch as
            // ".ckl".
            var ext = Path.GetExtension(sourceFilePath).ToLowerInvariant();
            if (ext == ".ckl")
            {
                var doc = SafeXml.LoadXDocument(sourceFilePath);
                // Each VULN becomes one update keyed by its trimmed Rule_Ver; entries without one
                // are dropped, and missing status, details or comments stay null.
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
                // A cklb file with no "stigs" array yields null here; a stig without "rules"
                // contributes nothing instead of failing.
                updates = (root?["stigs"]?.AsArray()
                    .SelectMany(stig => stig?["rules"]?.AsArray() ?? new System.Text.Json.Nodes.JsonArray())
                    .Select(rule => new FindingUpdate(
                        (rule?["rule_id_src"]?.GetValue<string>() ?? string.Empty).Trim(),
                        rule?["status"]?.GetValue<string>(),
                        rule?["finding_details"]?.GetValue<string>(),
                        rule?["comments"]?.GetValue<string>()))
                    .Where(u => !string.IsNullOrWhiteSpace(u.VulnId))
                    .ToList())!;
            }
            else
            {
                await ((Page)Shell.Current).DisplayAlertAsync(
                    "Unsupported File",
                    "Only .ckl and .cklb files are supported.",
                    "OK");
                return false;
            }

            // Null from a cklb file without "stigs" becomes an empty list, so that case reports no
            // results instead of throwing.
            var list = updates?.ToList() ?? [];
            if (list.Count == 0)
            {
                await ((Page)Shell.Current).DisplayAlertAsync(
                    "No Results",
                    "No findings with a Rule Version were found in the selected file.",
                    "OK");
                return false;
            }

            // Updated counts rows actually changed, so it can be lower than the processed count
            // when versions don't match.
            var (success, updated) = await _checklistSaveService.TryUpdateFindingsAsync(FilePath!, list, cancellationToken);
            if (!success)
            {
                SaveStatus = "⚠ Save failed";
                SaveStatusColor = GetThemeColor("RadErrorColor");
                // Throwing routes the failure to the shared error alert while the save status
                // keeps showing the failure.
                throw new System.IO.IOException(
                    "The checklist file could not be written. It may be read-only, locked by another program, or no longer exist.");
            }

            // Reloading from disk makes the view show the saved file, then the selection and
            // progress listeners are refreshed from it.
            await LoadChecklistFileAsync(FilePath);
            RefreshSelectedItem();
            WeakReferenceMessenger.Default.Send(BuildProgressChangedMessage());
            await ((Page)Shell.Current).DisplayAlertAsync(
                "Import Complete",
                $"Processed {list.Count} finding(s). Updated {updated} item(s).",
                "OK");
            return true;
        }
        catch (Exception ex)
        {
            // Every failure, including cancellation and malformed XML or JSON, ends here with an
            // alert and false.
            await ((Page)Shell.Current).DisplayAlertAsync("Error", $"Failed to import file: {ex.Message}", "OK");
            return false;
        }
    }
}
