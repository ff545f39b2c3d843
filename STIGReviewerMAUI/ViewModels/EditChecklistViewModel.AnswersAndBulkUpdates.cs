/*
 * Manages Evaluate-STIG answer files for the checklist editor and applies bulk edits to findings.
 * Answers for the selected check come from the answer file service. Editing an answer copies it
 * into the Draft* properties, and saving rebuilds an entry from those drafts and sends it to the
 * service, keyed by file, vuln, key name and index. Moving to another check while a draft differs
 * from its answer prompts to save it. Bulk answer application, status and text updates, and
 * find-and-replace each turn vuln ids into checklist items, collect FindingUpdate records, and
 * save them in one BulkSaveFindingsAsync call followed by RefreshSelectedItem.
 */
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Controls;
using STIGreviewerMAUI.Models;
using STIGreviewerMAUI.Services;
using VelriLio.Core.Models;
using VelriLio.Core.Services;
using System.ComponentModel;
using System.Windows.Input;

namespace STIGreviewerMAUI.ViewModels
{
    /// <summary>
    /// Handles all internal logic for editing the checklist file.
    /// </summary>
    public partial class EditChecklistViewModel
    {
        /// <summary>
        /// Recounts answers for every row whose VulnID or RuleID matches the given id, ignoring
        /// case, in both GridItems and ChecklistItems so both collections show the same count. A
        /// blank or null id returns without touching anything.
        /// </summary>
        private void RefreshAnswerCountFor(string? vulnOrRuleId)
        {
            if (string.IsNullOrWhiteSpace(vulnOrRuleId))
                return;
            foreach (var item in GridItems)
            {
                if (string.Equals(item.VulnID, vulnOrRuleId, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(item.RuleID, vulnOrRuleId, StringComparison.OrdinalIgnoreCase))
                {
                    // The count is queried with the row's own VulnID and RuleID, not the id passed
                    // in, so a row matched by rule id still gets the count for its vuln and rule
                    // pair.
                    item.AnswersCount = _answerFileService.GetAnswers(item.VulnID, item.RuleID).Count;
                }
            }
            foreach (var item in ChecklistItems)
            {
                if (string.Equals(item.VulnID, vulnOrRuleId, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(item.RuleID, vulnOrRuleId, StringComparison.OrdinalIgnoreCase))
                {
                    item.AnswersCount = _answerFileService.GetAnswers(item.VulnID, item.RuleID).Count;
                }
            }
        }

        /// <summary>
        /// Rebuilds SelectedAnswers for the selected check. When the selected vuln differs,
        /// ignoring case, from _answersVulnId (the vuln the list was last built for), the open edit
        /// is ended first. Re-selecting the same vuln keeps the edit open.
        /// </summary>
        private void RefreshAnswers()
        {
            if (_answerFileService == null)
                return;

            if (!string.Equals(_answersVulnId, SelectedVulnID, StringComparison.OrdinalIgnoreCase))
            {
                _answersVulnId = SelectedVulnID;
                var editing = _editingAnswer;
                if (editing != null && IsAnswerDraftDirty(editing))
                {
                    // The pending entry must be built before CancelAnswerEdit, because cancelling
                    // resets every draft to its default. The prompt is not awaited, so the list
                    // below is refilled before the user chooses Save or Discard.
                    var pendingEntry = BuildEntryFromDrafts(editing.Answer.Index);
                    CancelAnswerEdit();
                    _ = PromptSavePendingAnswerAsync(editing, pendingEntry);
                }
                else
                {
                    CancelAnswerEdit();
                }
            }

            // The same collection instance is cleared and refilled rather than replaced.
            SelectedAnswers.Clear();
            foreach (var answer in _answerFileService.GetAnswers(SelectedVulnID, SelectedRuleID))
                SelectedAnswers.Add(answer);

            // HasSelectedAnswers is raised by hand once the refill is done.
            OnPropertyChanged(nameof(HasSelectedAnswers));
        }

        // ─── Load ──────────────────────────────────────

        #region file-type constants

        /// <summary>
        /// Human-legible file-type declarations for the picker dialog.
        /// </summary>
        private static Dictionary<DevicePlatform, IEnumerable<string>> AnswerFileTypes()
        {
            // Each platform's picker takes a different form: a file extension on WinUI, the
            // public.xml type identifier on Apple platforms, and a MIME type on Android. A new
            // dictionary is built on every call.
            return new Dictionary<DevicePlatform, IEnumerable<string>>()
                {
                    { DevicePlatform.WinUI, new[] { ".xml" } },
                    { DevicePlatform.MacCatalyst, new[] { "public.xml" } },
                    { DevicePlatform.iOS, new[] { "public.xml" } },
                    { DevicePlatform.macOS, new[] { "xml" } },
                    { DevicePlatform.Android, new[] { "text/xml" } },
                };
        }

        #endregion file-type constants

        /// <summary>
        /// Opening and registering the file is left to the service. On success nothing more happens
        /// here. On failure the service's LastOpenError is shown, or a generic message if it has
        /// none.
        /// </summary>
        private async Task OpenAnswerFileAsync()
        {
            string? file = (await _fileService.PickFileAsync("Open Evaluate-STIG answer file", AnswerFileTypes()))?.FullPath;
            // A cancelled picker yields a null path, and the method then returns quietly.
            if (file == null || string.IsNullOrEmpty(file))
            {
                return;
            }

            var loaded = await _answerFileService.OpenAsync(file);
            if (loaded == null)
            {
                var message = _answerFileService.LastOpenError
                              ?? "That file isn't a valid answer file.";
                await _dialogs.AlertAsync("Couldn't open answer file", message, "OK");
                return;
            }
        }

        /// <summary>
        /// The prompt is pre-filled with the loaded checklist's STIGID, or left empty when no file
        /// info is loaded. A cancelled or blank reply stops here, and the name is trimmed before
        /// use.
        /// </summary>
        public async Task NewAnswerFileManualAsync()
        {
            string? shortName = await _dialogs.PromptAsync(
                "New answer file",
                "Evaluate-STIG ShortName this file applies to (must match -ListSupportedProducts):",
                "Continue",
                "Cancel",
                null,
                _loadedFileInfo?.STIGID ?? string.Empty);
            if (string.IsNullOrWhiteSpace(shortName))
                return;

            await CreateAnswerFileForShortNameAsync(shortName.Trim());
        }

        /// <summary>
        /// Makes "these answers don't apply to this file" no longer true
        /// by writing a brand-new answer file the user can immediately
        /// start editing - register it AND make it active so Add Answer
        /// has somewhere to go.
        /// </summary>
        public async Task CreateAnswerFileForShortNameAsync(string shortName)
        {
            // The new document is serialized to memory first, so it can be handed to the save
            // picker as a stream.
            var doc = AnswerFileService.CreateDocument(shortName);

            using var ms = new MemoryStream();
            // Uses two-space indentation and UTF-8 without a byte-order mark. The inner using
            // disposes the writer before the stream is rewound, which flushes all the XML into the
            // stream.
            using (var writer = System.Xml.XmlWriter.Create(ms,
                       new System.Xml.XmlWriterSettings
                       {
                           Indent = true,
                           IndentChars = "  ",
                           Encoding = new System.Text.UTF8Encoding(false),
                       }))
            {
                doc.Save(writer);
            }
            // Rewinding is needed because the writer leaves the position at the end, and reading
            // from there would give the save call no bytes.
            ms.Position = 0;

            // The suggested name is the output of MakeSafeFileName followed by "_AnswerFile.xml".
            string suggestedName = MakeSafeFileName(shortName) + "_AnswerFile.xml";
            string? saved = await _fileService.SaveFileAsync(suggestedName,
                "Save answer file", AnswerFileTypes(), ms);
            // A null or empty result means nothing was saved, so the document is not registered.
            if (string.IsNullOrEmpty(saved))
            {
                return;
            }

            // The same in-memory document is registered under the saved path and made active, so
            // the next Add Answer targets it.
            var loaded = _answerFileService.RegisterLoaded(saved, doc);
            ActiveAnswerFile = loaded;
        }

        /// <summary>
        /// A null file is ignored. Otherwise the service closes the file by its path.
        /// </summary>
        private void CloseAnswerFile(LoadedAnswerFile? file)
        {
            if (file == null)
            {
                return;
            }
            _answerFileService.Close(file.FilePath);
        }

        #region Answer editing

        /// <summary>
        /// Handles both "Add answer" (no answer being edited) and "Save"
        /// (replacing the entry currently being edited) in one place - the
        /// command's enabled state is shared, and the file/vuln a save
        /// targets is always either the answer's existing home or the
        /// active file for an add.
        /// </summary>
        private async Task AddOrSaveAnswerAsync()
        {
            // Edit mode follows _editingAnswer. Only an add needs a selected vuln, because an edit
            // writes back to the answer's own vuln.
            bool isEdit = (_editingAnswer != null);
            if (!isEdit && string.IsNullOrWhiteSpace(SelectedVulnID))
            {
                await _dialogs.AlertAsync("No check selected",
                    "Select a finding before adding an answer.", "OK");
                return;
            }

            // Target order: the file of the answer being edited; otherwise the active file, if it
            // is still among AnswerFiles (it may have been closed); otherwise the first open file.
            // The result is null when no file is open.
            var targetFile = isEdit
                ? _editingAnswer!.FilePath
                : ActiveAnswerFile != null && AnswerFiles.Contains(ActiveAnswerFile)
                    ? ActiveAnswerFile.FilePath
                    : AnswerFiles.FirstOrDefault()?.FilePath;

            if (targetFile == null)
            {
                await _dialogs.AlertAsync("No answer file",
                    "Open or create an answer file first.", "OK");
                return;
            }

            // A blank key becomes DEFAULT. A blank index is filled from NextIndexFor; for example,
            // existing indexes "1" and "3" in that file and key give "4".
            var keyName = string.IsNullOrWhiteSpace(DraftAnswerKeyName) ? "DEFAULT" : DraftAnswerKeyName.Trim();
            string index = DraftAnswerIndex?.Trim() ?? string.Empty;
            if (index.Length == 0)
                index = NextIndexFor(targetFile, keyName);

            // BuildEntryFromDrafts reads DraftAnswerIndex again. Since that draft is blank in the
            // fallback case, it takes the index computed above, and its key handling matches the
            // line above.
            AnswerEntry entry = BuildEntryFromDrafts(index);

            bool ok;

            if (isEdit)
            {
                // The old key and index are passed so the service can find and replace the
                // existing entry, even if the user changed either of them in the drafts. The rule id
                // is null so that only the answer's own element matches, not another one of the check.
                ok = await _answerFileService.AddOrUpdateAnswerAsync(
                    targetFile, _editingAnswer!.VulnId, null, entry,
                    _editingAnswer.Answer.AnswerKeyName,
                    _editingAnswer.Answer.Index);
            }
            else
            {
                // Null for the old key and index marks an add. A failure then means a duplicate
                // Index in the key, the file was closed, or it could not be written.
                ok = await _answerFileService.AddOrUpdateAnswerAsync(
                    targetFile, SelectedVulnID!, SelectedRuleID, entry,
                    null, null);
            }

            // On failure the drafts are kept, so the user can correct the index or key and try
            // again.
            if (!ok)
            {
                await _dialogs.AlertAsync("Couldn't save answer",
                    $"The answer file could not be written, or an answer with Index \"{entry.Index}\" already exists in key \"{entry.AnswerKeyName}\", or the file is no longer open.", "OK");
                return;
            }

            // Success leaves edit mode and resets the drafts for the next add.
            CancelAnswerEdit();
        }

        /// <summary>
        /// Builds an entry from the drafts. Key defaults to DEFAULT, expected status to NR, and a
        /// blank index to indexFallback. Most fields are trimmed, but the validation code and both
        /// comments keep their whitespace. Used both to save and to detect unsaved changes.
        /// </summary>
        private AnswerEntry BuildEntryFromDrafts(string indexFallback)
        {
            string index = DraftAnswerIndex?.Trim() ?? string.Empty;
            if (index.Length == 0)
                index = indexFallback;

            return new AnswerEntry(
                string.IsNullOrWhiteSpace(DraftAnswerKeyName) ? "DEFAULT" : DraftAnswerKeyName.Trim(),
                index,
                string.IsNullOrWhiteSpace(DraftExpectedStatus) ? "NR" : DraftExpectedStatus.Trim(),
                DraftAnswerHostname?.Trim() ?? string.Empty,
                DraftAnswerInstance?.Trim() ?? string.Empty,
                DraftAnswerDatabase?.Trim() ?? string.Empty,
                DraftAnswerSite?.Trim() ?? string.Empty,
                DraftAnswerResultHash?.Trim() ?? string.Empty,
                DraftValidationCode ?? string.Empty,
                DraftValidTrueStatus?.Trim() ?? string.Empty,
                DraftValidTrueComment ?? string.Empty,
                DraftValidFalseStatus?.Trim() ?? string.Empty,
                DraftValidFalseComment ?? string.Empty);
        }

        /// <summary>
        /// Passing the answer's own index as the fallback means clearing the index field alone does
        /// not count as a change. The comparison uses AnswerEntry's != operator.
        /// </summary>
        private bool IsAnswerDraftDirty(AnswerFileAnswerView editing)
        {
            var a = editing.Answer;
            return BuildEntryFromDrafts(a.Index) != a;
        }

        /// <summary>
        /// Runs after the edit state has already been cleared, so it works only from the captured
        /// view and entry. Discard drops the changes. Save replaces the entry found by its old key
        /// and index in its own file, passing a null rule id as the edit path does.
        /// </summary>
        private async Task PromptSavePendingAnswerAsync(AnswerFileAnswerView editing, AnswerEntry pendingEntry)
        {
            bool save = await _dialogs.ConfirmAsync("Unsaved answer changes",
                $"The answer you were editing for {editing.VulnId} " +
                $"(key \"{editing.Answer.AnswerKeyName}\", index {editing.Answer.Index}) has unsaved changes.",
                "Save", "Discard");

            if (!save)
                return;

            bool ok = await _answerFileService.AddOrUpdateAnswerAsync(
                    editing.FilePath, editing.VulnId, null, pendingEntry,
                    editing.Answer.AnswerKeyName, editing.Answer.Index);
            if (!ok)
            {
                await _dialogs.AlertAsync("Couldn't save answer",
                    $"The pending changes for {editing.VulnId} could not be saved - the answer file may have been closed, or the new Index conflicts with an existing answer.", "OK");
            }
        }

        /// <summary>
        /// Returns one more than the highest numeric index among the selected check's answers in
        /// the same file and key, comparing both ignoring case. Non-numeric indexes count as 0, and
        /// no answers gives "1". For example, indexes "2" and "abc" give max 2, so "3". Only the
        /// selected vuln and rule are considered.
        /// </summary>
        private string NextIndexFor(string filePath, string keyName)
        {
            int max = _answerFileService.GetAnswers(SelectedVulnID, SelectedRuleID)
                      .Where(a => string.Equals(a.FilePath, filePath, StringComparison.OrdinalIgnoreCase)
                                  && string.Equals(a.Answer.AnswerKeyName, keyName, StringComparison.OrdinalIgnoreCase))
                      .Select(a => int.TryParse(a.Answer.Index, out int n) ? n : 0)
                      .DefaultIfEmpty(0)
                      .Max();
            return (max + 1).ToString();
        }

        private void BeginEditAnswer(AnswerFileAnswerView? view)
        {
            if (view == null)
                return;

            // _editingAnswer is set before the drafts are filled, so anything reacting to draft
            // changes already sees edit mode.
            _editingAnswer = view;
            var a = view.Answer;

            DraftAnswerKeyName = a.AnswerKeyName;
            DraftAnswerIndex = a.Index;
            DraftExpectedStatus = a.ExpectedStatus;
            DraftAnswerHostname = a.Hostname;
            DraftAnswerInstance = a.Instance;
            DraftAnswerDatabase = a.Database;
            DraftAnswerSite = a.Site;
            DraftAnswerResultHash = a.ResultHash;
            DraftValidationCode = a.ValidationCode;
            DraftValidTrueStatus = a.ValidTrueStatus;
            DraftValidTrueComment = a.ValidTrueComment;
            DraftValidFalseStatus = a.ValidFalseStatus;
            DraftValidFalseComment = a.ValidFalseComment;

            // Both are raised by hand because they depend on _editingAnswer, a plain field that
            // sends no change notice.
            OnPropertyChanged(nameof(IsEditingAnswer));
            OnPropertyChanged(nameof(AddOrSaveAnswerButtonText));
        }

        /// <summary>
        /// Resets the drafts to the same defaults that BuildEntryFromDrafts uses for blank input
        /// (DEFAULT key, NR status), so a fresh add starts from them.
        /// </summary>
        private void CancelAnswerEdit()
        {
            _editingAnswer = null;

            DraftAnswerKeyName = "DEFAULT";
            DraftAnswerIndex = string.Empty;
            DraftExpectedStatus = "NR";
            DraftAnswerHostname = string.Empty;
            DraftAnswerInstance = string.Empty;
            DraftAnswerDatabase = string.Empty;
            DraftAnswerSite = string.Empty;
            DraftAnswerResultHash = string.Empty;
            DraftValidationCode = string.Empty;
            DraftValidTrueStatus = string.Empty;
            DraftValidTrueComment = string.Empty;
            DraftValidFalseStatus = string.Empty;
            DraftValidFalseComment = string.Empty;

            OnPropertyChanged(nameof(IsEditingAnswer));
            OnPropertyChanged(nameof(AddOrSaveAnswerButtonText));
        }

        /// <summary>
        /// Gathers the Name attribute of each AnswerKey under each Vuln element in every loaded
        /// document; documents without a root are skipped. The set ignores case and sorts, so
        /// "Default" and "DEFAULT" collapse into the DEFAULT added first.
        /// </summary>
        public IReadOnlyList<string> GetOpenAnswerKeyNames()
        {
            var set = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
            set.Add("DEFAULT");
            foreach (var loaded in _answerFileService.LoadedFiles)
            {
                var root = loaded.Document.Root;
                if (root == null)
                    continue;
                foreach (var vuln in root.Elements("Vuln"))
                    foreach (var key in vuln.Elements("AnswerKey"))
                    {
                        var name = key.Attribute("Name")?.Value;
                        if (!string.IsNullOrEmpty(name))
                            set.Add(name);
                    }
            }
            return set.ToList();
        }

        /// <summary>
        /// Updates status/comments on a whole selection of findings at
        /// once from an open answer's ValidTrue values - Status/Comments
        /// only, never FindingDetails, never a local re-evaluate.
        ///
        /// Status comes from the answer's ValidTrueStatus when it maps
        /// to a checklist status; the answer's ValidTrueComment, when
        /// present, is merged into Comments per commentMode.
        /// </summary>
        public async Task<(int applied, int skipped)> BulkApplyAnswersAsync(IEnumerable<string> vulnIds, string answerKey, string commentMode, bool includeValidationCode)
        {
            // Only updates that will be saved are collected; skipped counts checks that have
            // answers but none usable.
            var updates = new List<FindingUpdate>();
            int skipped = 0;
            // Duplicate ids are dropped, ignoring case. Blank ids, ids not in ChecklistItems, and
            // checks with no answers are passed over without being counted as skipped.
            foreach (var vulnId in vulnIds.Distinct(StringComparer.OrdinalIgnoreCase))
            {
                if (string.IsNullOrWhiteSpace(vulnId))
                    continue;

                var item = ChecklistItems.FirstOrDefault(i => string.Equals(i.VulnID, vulnId, StringComparison.OrdinalIgnoreCase));
                if (item == null)
                    continue;

                var answers = _answerFileService.GetAnswers(item.VulnID, item.RuleID);
                if (answers.Count == 0)
                    continue;

                // A null code means the current status has no mapping, and the filter below then
                // rejects every answer, so the item counts as skipped.
                string? currentCode = AnswerStatusMap.ToEvalCode(item.Status);
                // Keeps answers in the chosen key whose expected status maps to the same code as
                // the current status. The answer must have no hostname, or a comma list containing
                // this checklist's Hostname (so "a, WEB01" matches "web01"). It must have no
                // instance, database or site, and have no validation code unless
                // includeValidationCode is set. Host-specific answers sort first, and the stable
                // sort keeps the original order among ties.
                var match = answers
                    .Where(a => string.Equals(a.Answer.AnswerKeyName, answerKey, StringComparison.OrdinalIgnoreCase))
                    .Where(a => currentCode != null && AnswerStatusMap.ToEvalCode(a.Answer.ExpectedStatus) == currentCode)
                    .Where(a => string.IsNullOrWhiteSpace(a.Answer.Hostname)
                                || a.Answer.Hostname.Split(',')
                                       .Select(h => h.Trim())
                                       .Contains((Hostname ?? string.Empty).Trim(), StringComparer.OrdinalIgnoreCase))
                    .Where(a => string.IsNullOrWhiteSpace(a.Answer.Instance)
                                && string.IsNullOrWhiteSpace(a.Answer.Database)
                                && string.IsNullOrWhiteSpace(a.Answer.Site))
                    .Where(a => includeValidationCode || !a.Answer.HasValidationCode)
                    .OrderByDescending(a => !string.IsNullOrWhiteSpace(a.Answer.Hostname))
                    .FirstOrDefault();

                if (match == null)
                {
                    skipped++;
                    continue;
                }

                var answer = match.Answer;
                // The status is null when ValidTrueStatus has no checklist mapping. Comments
                // change only when ValidTrueComment has text, merged into the existing comments
                // according to commentMode.
                string? status = AnswerStatusMap.ToChecklistStatus(answer.ValidTrueStatus);
                string? comments = null;
                if (!string.IsNullOrWhiteSpace(answer.ValidTrueComment))
                    comments = MergeText(item.Comments, answer.ValidTrueComment, commentMode);

                // A match that would change neither status nor comments counts as skipped.
                if (status == null && comments == null)
                {
                    skipped++;
                }
                else
                {
                    // Details are always null, so FindingDetails is never changed here.
                    updates.Add(new FindingUpdate(vulnId, status, null, comments));
                }
            }

            if (updates.Count > 0)
            {
                // Every update is saved in one call, and nothing is saved when the list is empty.
                // The applied count returned is the number of updates.
                await BulkSaveFindingsAsync(updates, default);
                RefreshSelectedItem();
            }
            return (updates.Count, skipped);
        }

        private async Task DeleteAnswerAsync(AnswerFileAnswerView? view)
        {
            if (view == null)
                return;

            bool confirmed = await _dialogs.ConfirmAsync("Delete answer",
                $"Delete answer Index \"{view.Answer.Index}\" from key \"{view.Answer.AnswerKeyName}\"? This cannot be undone.",
                "Delete", "Cancel");
            if (!confirmed)
                return;

            // Leaving edit mode first keeps the drafts from pointing at an answer that is about to
            // be removed.
            if (_editingAnswer == view)
                CancelAnswerEdit();

            // The rule id is null so that only the answer's own element matches, not another one of the check.
            if (!await _answerFileService.DeleteAnswerAsync(view.FilePath, view.VulnId, null,
                view.Answer.AnswerKeyName, view.Answer.Index))
                await _dialogs.AlertAsync("Couldn't delete answer",
                    "The answer file could not be written, or the answer is no longer in it.", "OK");
        }

        public async Task<int> BulkUpdateFindingsAsync(IEnumerable<string> vulnIds, BulkUpdateEventArgs args)
        {
            var updates = new List<FindingUpdate>();
            foreach (var item in ResolveItems(vulnIds))
            {
                // An empty status means the status is left as it is.
                string? status = string.IsNullOrEmpty(args.Status) ? null : args.Status;
                string? details = null;
                string? comments = null;
                // "No change" is skipped. "Replace" applies even with empty text, which clears the
                // field. Append and Prepend need non-empty text and add no separator, so "abc"
                // with " x" appended gives "abc x". Any other action string leaves the field
                // unchanged.
                if (args.FindingDetailsAction != "No change"
                    && (args.FindingDetailsAction == "Replace" || !string.IsNullOrEmpty(args.FindingDetailsText)))
                {
                    switch (args.FindingDetailsAction)
                    {
                        case "Replace":
                            details = args.FindingDetailsText ?? string.Empty;
                            break;
                        case "Append":
                            details = item.FindingDetails + args.FindingDetailsText;
                            break;
                        case "Prepend":
                            details = args.FindingDetailsText + item.FindingDetails;
                            break;
                    }
                }

                if (args.CommentsAction != "No change"
                    && (args.CommentsAction == "Replace" || !string.IsNullOrEmpty(args.CommentsText)))
                {
                    switch (args.CommentsAction)
                    {
                        case "Replace":
                            comments = args.CommentsText ?? string.Empty;
                            break;
                        case "Append":
                            comments = item.Comments + args.CommentsText;
                            break;
                        case "Prepend":
                            comments = args.CommentsText + item.Comments;
                            break;
                    }
                }

                // The copy runs after the text actions, so it takes the newly computed value if
                // there is one and overwrites what was computed for the target. For example,
                // details replaced with "X" plus Copy Details → Comments sets comments to "X".
                switch (args.CopyAction)
                {
                    case "Copy Details → Comments":
                        comments = details ?? item.FindingDetails ?? string.Empty;
                        break;
                    case "Copy Comments → Details":
                        details = comments ?? item.Comments ?? string.Empty;
                        break;
                }

                // Items with nothing to change are neither saved nor counted.
                if (status != null || details != null || comments != null)
                {
                    updates.Add(new FindingUpdate(item.VulnID, status, details, comments));
                }
            }

            if (updates.Count == 0)
                return 0;

            await BulkSaveFindingsAsync(updates, default);
            RefreshSelectedItem();
            return updates.Count;
        }

        /// <summary>
        /// Counts how many places a search string appears (and in how
        /// many findings) across the selected findings -
        /// non-destructive, for a "will change N occurrences" confirm
        /// before any Replace actually runs.
        /// </summary>
        public (int occurrences, int findings) PreviewFindReplace(IEnumerable<string> vulnIds, FindReplaceEventArgs args)
        {
            // An empty search string reports nothing, which also keeps the scan below from looping
            // on a zero-length match.
            if (string.IsNullOrEmpty(args.FindText))
                return (0, 0);

            var comparison = args.IsCaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            int occurrences = 0;
            int findings = 0;
            foreach (var item in ResolveItems(vulnIds))
            {
                // Unknown field names give null here, so those items are skipped.
                var original = FieldValue(item, args.Field);
                if (string.IsNullOrEmpty(original) || !original.Contains(args.FindText, comparison))
                    continue;
                findings++;
                int index = 0;
                // Counts matches that do not overlap, because the scan resumes after each match;
                // "aaaa" with "aa" gives 2.
                while ((index = original.IndexOf(args.FindText, index, comparison)) != -1)
                {
                    occurrences++;
                    index += args.FindText.Length;
                }
            }

            return (occurrences, findings);
        }

        /// <summary>
        /// Replaces every find match (all occurrences, including
        /// repeats within the same field) across the selected
        /// findings' Finding Details or Comments - string-level only,
        /// never touching a status judgment.
        /// </summary>
        public async Task<int> FindReplaceAsync(IEnumerable<string> vulnIds, FindReplaceEventArgs args)
        {
            // Uses the same empty-text guard and item filter as PreviewFindReplace, so the number
            // of findings updated equals the findings count from the preview.
            if (string.IsNullOrEmpty(args.FindText))
                return 0;

            var comparison = args.IsCaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            var updates = new List<FindingUpdate>();
            foreach (var item in ResolveItems(vulnIds))
            {
                var original = FieldValue(item, args.Field);
                if (string.IsNullOrEmpty(original) || !original.Contains(args.FindText, comparison))
                    continue;

                var replaced = ReplaceAll(original, args.FindText, args.ReplaceText, args.IsCaseSensitive);

                // Comments targets go in the comments slot and everything else in the details
                // slot. Only "Finding Details" can reach the latter, because other fields were
                // skipped above.
                updates.Add(args.Field == AiTargetComments
                    ? new FindingUpdate(item.VulnID, null, null, replaced)
                    : new FindingUpdate(item.VulnID, null, replaced, null));
            }

            if (updates.Count == 0)
                return 0;

            await BulkSaveFindingsAsync(updates, default);
            RefreshSelectedItem();
            return updates.Count;
        }

        /// <summary>
        /// Ids are trimmed, blank ones dropped, and matched ignoring case. Items come back in
        /// ChecklistItems order, each at most once, and those with a blank VulnID are excluded. The
        /// query is lazy and reads ChecklistItems when enumerated.
        /// </summary>
        private IEnumerable<ChecklistItemModel> ResolveItems(IEnumerable<string> vulnIds)
        {
            var wanted = new HashSet<string>(
                vulnIds.Where(v => !string.IsNullOrWhiteSpace(v))
                       .Select(v => v.Trim()),
                StringComparer.OrdinalIgnoreCase);
            return ChecklistItems.Where(i => !string.IsNullOrWhiteSpace(i.VulnID)
                                             && wanted.Contains(i.VulnID.Trim()));
        }

        /// <summary>
        /// Maps a field name to the item's text. Any other name yields null, which the callers
        /// treat as nothing to change.
        /// </summary>
        private static string FieldValue(ChecklistItemModel item, string field) => field switch
        {
            "Finding Details" => item.FindingDetails,
            AiTargetComments => item.Comments,
            _ => null!,
        };

        /// <summary>
        /// The case-sensitive path uses string.Replace. The other path searches again just after
        /// each inserted replacement, so a replacement containing the search text is not matched
        /// again; "Foo foo" with find "foo" and replace "bar" gives "bar bar". Callers in this
        /// class return early on empty find text.
        /// </summary>
        public static string ReplaceAll(string original, string find, string replace, bool caseSensitive)
        {
            if (caseSensitive)
            {
                return original.Replace(find, replace);
            }
            string result = original;
            int index = 0;
            while ((index = result.IndexOf(find, index, StringComparison.OrdinalIgnoreCase)) != -1)
            {
                result = result.Remove(index, find.Length).Insert(index, replace);
                index += replace.Length;
            }
            return result;
        }

        #endregion Answer editing

        #region Finding narrative export

        /// <summary>
        /// A new command object is created each time the property is read.
        /// </summary>
        public ICommand ExportPDFCommand => new AsyncRelayCommand(ExportNarrativePdfAsync);

        public ICommand ExportWordCommand => new AsyncRelayCommand(ExportNarrativeWordAsync);

        #endregion Finding narrative export

        /// <summary>
        /// Copies the grid's selection state into SelectedCount and HasSelectedItems.
        /// </summary>
        public void UpdateSelectionStatus(int selectedCount, bool hasSelection)
        {
            SelectedCount = selectedCount;
            HasSelectedItems = hasSelection;
        }

        #region

        /// <summary>
        /// Private setter, so only this class shows or hides it, with change notice through
        /// SetProperty.
        /// </summary>
        private bool _isUpdateChecklistVisible = false;
        public bool IsUpdateChecklistVisible
        {
            get => _isUpdateChecklistVisible;
            private set => SetProperty(ref _isUpdateChecklistVisible, value);
        }

        private string? _updateChecklistStatusMessage = null;
        public string? UpdateChecklistStatusMessage
        {
            get => _updateChecklistStatusMessage;
            private set => SetProperty(ref _updateChecklistStatusMessage, value);
        }

        #endregion

        /// <summary>
        /// The file name and path have private setters and can be set only within this class.
        /// </summary>
        private string? _filename;
        public string? Filename
        {
            get => _filename;
            private set => SetProperty(ref _filename, value);
        }
        private string? _filePath;
        public string? FilePath
        {
            get => _filePath;
            private set => SetProperty(ref _filePath, value);
        }

        /// <summary>
        /// Holds the Excel path and name kept for the selected findings, both settable only within
        /// this class.
        /// </summary>
        private string? _selectedFindingsExcelFilePath = null;
        public string? SelectedFindingsExcelFilePath
        {
            get => _selectedFindingsExcelFilePath;
            private set => SetProperty(ref _selectedFindingsExcelFilePath, value);
        }

        private string? _selectedFindingsExcelFileName = null;
        public string? SelectedFindingsExcelFileName
        {
            get => _selectedFindingsExcelFileName;
            private set => SetProperty(ref _selectedFindingsExcelFileName, value);
        }

        #region

        /// <summary>
        /// Public setter, so the view or other code can set this flag directly.
        /// </summary>
        private bool _isSelectedItemInPOAM;
        public bool IsSelectedItemInPOAM
        {
            get => _isSelectedItemInPOAM;
            set => SetProperty(ref _isSelectedItemInPOAM, value);
        }

        /// <summary>
        /// RefreshSelectedItem runs only when SetProperty reports a change, so selecting the same
        /// row again does not reload the editor.
        /// </summary>
        private GridItemModel? _selectedEditGridItem;
        public GridItemModel? SelectedEditGridItem
        {
            get => _selectedEditGridItem;
            // A newly selected row fills the editor fields.
            set { if (SetProperty(ref _selectedEditGridItem, value)) RefreshSelectedItem(); }
        }

        #endregion

        private string? _saveStatus;
        public string? SaveStatus
        {
            get => _saveStatus;
            set => SetProperty(ref _saveStatus, value);
        }

        /// <summary>
        /// Reading with no color set fetches RadSuccessColor from the theme and stores it. Setting
        /// null makes the next read fetch the theme color again.
        /// </summary>
        private Color? _saveStatusColor;
        public Color? SaveStatusColor
        {
            get => _saveStatusColor ?? (_saveStatusColor = GetThemeColor("RadSuccessColor"));
            set => SetProperty(ref _saveStatusColor, value);
        }

        /// <summary>
        /// Private setter; only this class changes the busy state.
        /// </summary>
        private bool _isBusy = false;
        public bool IsBusy
        {
            get => _isBusy;
            private set => SetProperty(ref _isBusy, value);
        }
    }
}
