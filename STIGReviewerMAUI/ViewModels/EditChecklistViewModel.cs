/*
 * Backs the checklist editor page. LoadChecklistFileAsync reads a checklist file into two parallel
 * collections: ChecklistItems holds the full findings and GridItems holds the grid rows, both in
 * table order. RefreshSelectedItem then fills the editor fields from the selected row with
 * _loadingSelection set, so those assignments save nothing. When the user edits a field,
 * SaveFinding or SetHostInfo writes it to memory at once and to the file later through
 * SaveLaterAsync, which keeps one pending save per key. The AI members render a stored prompt for
 * one row or many, send it to LlmService, and write the reply back through the same rows or
 * through BulkSaveFindingsAsync. Answer files and notes files are mirrored into observable lists,
 * which messenger registrations rebuild whenever the services report a change.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using VelriLio.Core.Messages;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Controls.Shapes;
using VelriLio.Maui.DataGridKit;
using STIGreviewerMAUI.Helpers;
using STIGreviewerMAUI.Models;
using STIGreviewerMAUI.Services;
using VelriLio.Core;
using VelriLio.Core.Data;
using VelriLio.Core.DataStores;
using VelriLio.Core.Helpers;
using VelriLio.Core.Models;
using VelriLio.Core.Services;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO.Compression;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

#nullable enable

namespace STIGreviewerMAUI.ViewModels
{
    public partial class EditChecklistViewModel : ObservableObject
    {
        // AI Fill targets and the preference keys holding which prompt (by Id) each button uses.
        public const string AiTargetFindingDetails = "FindingDetails";
        public const string AiTargetComments = "Comments";

        private const string FindingDetailsPromptKey = "AiPrompt_FindingDetails";
        private const string CommentsPromptKey = "AiPrompt_Comments";

        // Finding-status auto-fill (1d.4) settings.
        public const string AutoFillOnStatusKey = "ai_auto_fill_on_status";
        /// <summary>
        /// Read both by FillFieldWithAiAsync and by TryAutoFillOnStatusChange. Each finding status
        /// has its own key, and each key defaults to a built-in prompt id when nothing is stored.
        /// </summary>
        public const string StatusNotAFindingPromptKey = "AiPrompt_Status_NotAFinding";
        public const string StatusOpenPromptKey = "AiPrompt_Status_Open";
        public const string StatusNotApplicablePromptKey = "AiPrompt_Status_NotApplicable";

        // Bulk-fill concurrency (1d.5). Default 4, clamped 1..8.
        public const string BulkConcurrencyKey = "ai_bulk_concurrency";
        /// <summary>
        /// BulkFillWithAiAsync clamps the stored value, so a stored 0 becomes 1 and a stored 20
        /// becomes 8.
        /// </summary>
        public const int BulkConcurrencyDefault = 4;

        /// <summary>
        /// While true, TryAutoFillOnStatusChange returns before any other check.
        /// </summary>
        private bool _suppressAiAutoFill;
        /// <summary>
        /// RefreshSelectedItem sets this only when the selected vuln id actually changes. It starts
        /// at MinValue, so the first status change is never held back by the settle window.
        /// </summary>
        private DateTime _lastSelectionChangeUtc = DateTime.MinValue;

        private readonly LlmService _llmService;
        private readonly AiPromptStore _aiPromptStore;

        private bool _isAiFilling;
        /// <summary>
        /// IsAiNotFilling is computed from the same field, so it is raised only when SetProperty
        /// reports a real change. This flag is also true for the whole of a bulk run, which makes
        /// single fills and note generation refuse to start during one.
        /// </summary>
        public bool IsAiFilling
        {
            get => _isAiFilling;
            set { if (SetProperty(ref _isAiFilling, value)) OnPropertyChanged(nameof(IsAiNotFilling)); }
        }

        /// <summary>Inverse of <see cref="IsAiFilling"/>, so the Fill AI buttons can disable while a fill is in progress.</summary>
        public bool IsAiNotFilling => !_isAiFilling;

        public AiPromptStore AiPrompts => _aiPromptStore;

        /// <summary>
        /// Reads the service on every get. The AiStateChangedMessage handler in the constructor
        /// raises this property so the bindings read it again.
        /// </summary>
        public bool IsAiReady => _llmService.IsReady;

        /// <summary>
        /// The command is built on first read and cached in the backing field, so every binding
        /// receives the same instance.
        /// </summary>
        public ICommand FillFindingDetailsWithAiCommand => _fillFindingDetailsWithAiCommand ??= new Command(async () =>
            await FillFieldWithAiAsync(AiTargetFindingDetails));
        private ICommand? _fillFindingDetailsWithAiCommand;

        public ICommand FillCommentsWithAiCommand => _fillCommentsWithAiCommand ??= new Command(async () =>
            await FillFieldWithAiAsync(AiTargetComments));
        private ICommand? _fillCommentsWithAiCommand;

        /// <summary>
        /// Shown while a fill runs. Bulk fill updates it per item from worker continuations by
        /// posting to the UI thread.
        /// </summary>
        private string? _aiProgressText;
        public string? AiProgressText
        {
            get => _aiProgressText;
            set => SetProperty(ref _aiProgressText, value);
        }

        /// <summary>
        /// There is one source per bulk run. BulkFillWithAiAsync disposes the previous one and
        /// creates a fresh one, and CancelAiFillCommand cancels whichever is current.
        /// </summary>
        private CancellationTokenSource? _bulkFillCts;

        /// <summary>
        /// With no run ever started the source is null and only the text changes. During a run,
        /// cancelling stops waiting items and in-flight requests, and the finally block of the run
        /// still saves what was generated.
        /// </summary>
        public ICommand CancelAiFillCommand => _cancelAiFillCommand ??= new Command(() =>
        {
            _bulkFillCts?.Cancel();
            AiProgressText = "Cancelling...";
        });
        private ICommand? _cancelAiFillCommand;

        private bool _isBulkAiFilling;
        public bool IsBulkAiFilling
        {
            get => _isBulkAiFilling;
            set => SetProperty(ref _isBulkAiFilling, value);
        }

        /// <summary>
        /// Both targets fall back to the same built-in prompt id when no preference is stored.
        /// </summary>
        public string GetLinkedPromptId(string target) => Preferences.Get(PromptKeyFor(target), "builtin-not-a-finding");
        public void SetLinkedPromptId(string target, string promptId) => Preferences.Set(PromptKeyFor(target), promptId);

        /// <summary>
        /// Any target other than Comments, including an unknown string, maps to the Finding Details
        /// key.
        /// </summary>
        private static string PromptKeyFor(string target) => target == AiTargetComments ? CommentsPromptKey : FindingDetailsPromptKey;

        /// <summary>
        /// Picks the prompt id for the button, then hands off. Example: with auto-fill on status
        /// enabled and the selected row's status "Open", the id comes from AiPrompt_Status_Open, or
        /// "builtin-open-finding" if that key is unset. A row in "Not Reviewed" matches no case, so
        /// the linked prompt is kept.
        /// </summary>
        public Task FillFieldWithAiAsync(string target)
        {
            var promptId = GetLinkedPromptId(target);
            // Status-based override only applies to the Finding Details target.
            if (target == AiTargetFindingDetails && Preferences.Get(AutoFillOnStatusKey, false))
            {
                var selected = FindSelectedGridItem();
                var override_ = selected?.Status switch
                {
                    "Not A Finding" => Preferences.Get(StatusNotAFindingPromptKey, "builtin-not-a-finding"),
                    "Open" => Preferences.Get(StatusOpenPromptKey, "builtin-open-finding"),
                    "Not Applicable" => Preferences.Get(StatusNotApplicablePromptKey, "builtin-not-applicable"),
                    _ => null
                };
                if (override_ != null)
                {
                    promptId = override_;
                }
            }
            return FillFieldWithPromptAsync(target, promptId);
        }

        /// <summary>
        /// Fills Finding Details or Comments for the selected grid row from a stored prompt.
        /// The prompt is looked up by <paramref name="promptId"/> (falling back to the first prompt),
        /// rendered for the row and sent to the LLM; the response is written to that row's finding, and
        /// to the field while the row is still selected.
        /// </summary>
        public async Task FillFieldWithPromptAsync(string target, string promptId)
        {
            // A second request while any fill is running returns silently, with no alert.
            if (IsAiFilling) return;
            try
            {
                if (!_llmService.IsReady) { await ShowAiAlertAsync("AI is not connected. Open AI Settings to connect."); return; }
                // The row is captured before the await, so the reply is tied to the finding the
                // prompt was built from even if the user moves on.
                var item = FindSelectedGridItem();
                if (item == null) { await ShowAiAlertAsync("Select a check first."); return; }

                // Callers already resolved the per-target preference (or the status override), so we
                // just need the named prompt.
                var prompt = _aiPromptStore.FindById(promptId) ?? _aiPromptStore.Prompts.FirstOrDefault();
                // An unknown id falls back to the first stored prompt. Only an empty store stops
                // the fill.
                if (prompt == null) { await ShowAiAlertAsync("No prompts defined. Add one on the AI Settings page."); return; }

                // Set only after all checks pass. The finally block clears it on every path,
                // including the early returns below.
                IsAiFilling = true;
                AiProgressText = $"Generating {(target == AiTargetComments ? AiTargetComments : "Finding Details")}...";
                var rendered = AiPromptRenderer.Render(prompt.Template, item);
                var response = (await _llmService.SendPromptAsync(rendered)).Trim();
                // A blank reply writes nothing. The return still runs the finally block, which
                // clears IsAiFilling.
                if (string.IsNullOrWhiteSpace(response)) { await ShowAiAlertAsync("The model returned an empty response."); return; }

                // The text goes to the finding the prompt was built from. While it is still selected,
                // the editor property and the grid row are set, so the two stay in step; otherwise
                // the finding is saved and its row updated without touching the editor.
                if (!string.Equals(item.VulnID, SelectedVulnID, StringComparison.OrdinalIgnoreCase))
                    await BulkSaveFindingsAsync([target == AiTargetComments
                        ? new FindingUpdate(item.VulnID, null, null, response)
                        : new FindingUpdate(item.VulnID, null, response, null)]);
                else if (target == AiTargetComments) { Comments = response; item.FindingComments = response; }
                else { FindingDetails = response; item.FindingDetails = response; }
            }
            catch (Exception ex) { await ShowAiAlertAsync("AI fill failed: " + ex.Message); }
            finally { IsAiFilling = false; }
        }

        /// <summary>
        /// Finding-status auto-fill (1d.4). A no-op unless the toggle is on, the LLM is connected,
        /// and <paramref name="status"/> maps to a prompt.
        /// </summary>
        internal void TryAutoFillOnStatusChange(string? status)
        {
            // Any running fill blocks an automatic one, so a status change during a fill does not
            // queue a second request.
            if (_suppressAiAutoFill || IsAiFilling) return;
            // Guard against spurious PropertyChanged that fires in the first updates to the fields right after a new row
            // is selected
            if (DateTime.UtcNow - _lastSelectionChangeUtc < SelectionSettleWindow) return;
            // Connection and toggle are checked here as well, so the silent auto path never
            // reaches the alert that FillFieldWithPromptAsync shows when AI is not connected.
            if (!_llmService.IsReady || !Preferences.Get(AutoFillOnStatusKey, false)) return;
            // "Not Reviewed" and null map to no prompt, so resetting a status never starts a fill.
            var promptId = status switch
            {
                "Not A Finding" => Preferences.Get(StatusNotAFindingPromptKey, "builtin-not-a-finding"),
                "Open" => Preferences.Get(StatusOpenPromptKey, "builtin-open-finding"),
                "Not Applicable" => Preferences.Get(StatusNotApplicablePromptKey, "builtin-not-applicable"),
                _ => null
            };
            if (promptId == null) return;
            // Deliberately not awaited. FillFieldWithPromptAsync catches its own exceptions and
            // reports them as alerts.
            _ = FillFieldWithPromptAsync(AiTargetFindingDetails, promptId);
        }

        /// <summary>
        /// Matches the current selection case-insensitively and takes the first match. It returns
        /// null when nothing is selected or the row is gone.
        /// </summary>
        private GridItemModel? FindSelectedGridItem() =>
            GridItems.FirstOrDefault(i => string.Equals(i.VulnID, _selectedVulnID, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// Puts the model's reply only into the draft NewNoteText. Nothing reaches a notes file
        /// until AddOrSaveNoteAsync runs.
        /// </summary>
        public async Task GenerateNoteWithAiAsync(string template)
        {
            if (IsAiFilling) return;
            try
            {
                if (!_llmService.IsReady) { await ShowAiAlertAsync("AI is not connected. Open AI Settings to connect."); return; }
                var item = FindSelectedGridItem();
                if (item == null) { await ShowAiAlertAsync("Select a check first."); return; }
                IsAiFilling = true;
                AiProgressText = "Generating note...";
                var rendered = AiPromptRenderer.Render(template, item);
                var response = (await _llmService.SendPromptAsync(rendered)).Trim();
                if (string.IsNullOrWhiteSpace(response)) { await ShowAiAlertAsync("The model returned an empty response."); return; }
                // This replaces any draft text the user had typed.
                NewNoteText = response;
            }
            catch (Exception ex) { await ShowAiAlertAsync("AI note generation failed: " + ex.Message); }
            finally { IsAiFilling = false; }
        }

        /// <summary>
        /// Bulk AI-fill for the given checks. Model calls run concurrently, capped by the
        /// bulk-concurrency preference (default 4, clamped 1..8); generated findings are saved
        /// in one batch afterwards. Notes go to the active notes file, and checks that already
        /// have notes are skipped. <paramref name="contextFields"/> adds a context block to each prompt.
        /// </summary>
        /// <returns>(Filled, Failed, Skipped) counts.</returns>
        public async Task<(int Filled, int Failed, int Skipped)> BulkFillWithAiAsync(
            IReadOnlyList<string> vulnIds, bool toComments, bool toNotes, string promptId,
            IReadOnlyList<string> contextFields)
        {
            // Unlike the single fill, there is no fallback to the first prompt, and problems are
            // thrown rather than shown as alerts. Callers must catch InvalidOperationException.
            var prompt = _aiPromptStore.FindById(promptId)
                ?? throw new InvalidOperationException("The selected prompt no longer exists.");
            if (!_llmService.IsReady)
                throw new InvalidOperationException("AI is not connected. Open AI Settings to connect.");
            string? notesTargetFile = null;
            if (toNotes)
            {
                // The active notes file is used only if it is still in the open list; otherwise
                // the first open file is used. If neither exists, the run fails before any model
                // call.
                notesTargetFile =
                    ActiveNotesFile != null && NotesFiles.Contains(ActiveNotesFile) ? ActiveNotesFile.FilePath
                    : NotesFiles.FirstOrDefault()?.FilePath;
                if (notesTargetFile == null)
                    throw new InvalidOperationException("No notes file is open. Open or create a notes file first.");
            }
            var rawConcurrency = Preferences.Get(BulkConcurrencyKey, BulkConcurrencyDefault);
            int concurrency = Math.Clamp(rawConcurrency, 1, 8); // also covers defensively-imported 0/negative

            // Concurrent bags because the per-item lambdas add from different continuations. Their
            // enumeration order is not defined, so the save order may differ from vulnIds.
            var updates = new ConcurrentBag<FindingUpdate>();
            var noteUpdates = new ConcurrentBag<(string StigId, string Body)>();
            // These are shared by all item tasks and are changed only through Interlocked.
            int failed = 0, skipped = 0, completed = 0;
            // Dispose any previous bulk-fill run's CTS
            _bulkFillCts?.Dispose();
            _bulkFillCts = new CancellationTokenSource();
            var token = _bulkFillCts.Token;
            try
            {
                IsAiFilling = true;
                IsBulkAiFilling = true;
                AiProgressText = $"Generating 0 of {vulnIds.Count}...";
                // Caps the number of items in progress. With 10 ids and a concurrency of 4, at
                // most 4 items are past WaitAsync at once, and the rest queue on the gate.
                using var gate = new SemaphoreSlim(concurrency);
                try
                {
                    // Select starts every item lambda at once. Each one then waits on the gate, so
                    // the cap applies to work, not to task creation.
                    await Task.WhenAll(vulnIds.Select(async vulnId =>
                    {
                        // Awaited outside the try so that a wait cancelled before a slot is taken
                        // skips the finally, and Release is never called for a slot it does not
                        // hold. That exception reaches the outer catch through WhenAll.
                        await gate.WaitAsync(token);
                        try
                        {
                            // Covers a cancel that arrives just as the slot is granted, before any
                            // work is done for this item.
                            token.ThrowIfCancellationRequested();
                            // An id with no grid row counts as failed, not skipped.
                            var item = GridItems.FirstOrDefault(i => string.Equals(i.VulnID, vulnId, StringComparison.OrdinalIgnoreCase));
                            // Notes are keyed by the STIG ID, so a missing one counts as a failure.
                            if (item == null || (toNotes && string.IsNullOrWhiteSpace(item.STIGID)))
                            {
                                Interlocked.Increment(ref failed);
                                return;
                            }
                            // A check that already has >= 1 note is left untouched.
                            if (toNotes && _notesService.GetNotes(item.STIGID).Count > 0)
                            {
                                Interlocked.Increment(ref skipped);
                                return;
                            }
                            // The context block is appended under a "Context:" heading only when
                            // the chosen fields yield non-blank text.
                            var rendered = AiPromptRenderer.Render(prompt.Template, item);
                            if (contextFields.Count > 0)
                            {
                                var context = AiPromptRenderer.BuildContextBlock(contextFields, item);
                                if (!string.IsNullOrWhiteSpace(context))
                                    rendered = rendered + "\n\nContext:\n" + context;
                            }
                            // Passing the token lets cancellation abort the request already in
                            // flight, not just the items still queued.
                            var response = (await _llmService.SendPromptAsync(rendered, token)).Trim();
                            if (string.IsNullOrWhiteSpace(response))
                            {
                                Interlocked.Increment(ref failed);
                                return;
                            }
                            if (toNotes)
                            {
                                // Notes are held back and written in one pass after all items
                                // finish, so concurrent items never write to the notes file.
                                noteUpdates.Add((item.STIGID, response));
                            }
                            else
                            {
                                // The status is null and so is the field that is not targeted.
                                // BulkSaveFindingsAsync applies only non-null fields to memory.
                                updates.Add(new FindingUpdate(vulnId, null,
                                    toComments ? null : response, toComments ? response : null));
                            }
                        }
                        catch (OperationCanceledException)
                        {
                            // Expected on user cancel. Stop this item silently.
                        }
                        catch
                        {
                            // Any other exception drops just this item, and the remaining items
                            // keep running.
                            Interlocked.Increment(ref failed);
                        }
                        finally
                        {
                            // Every item that took a slot is counted here, whether it was filled,
                            // failed or skipped. After a cancel the progress text is left alone so
                            // "Cancelling..." stays visible.
                            int done = Interlocked.Increment(ref completed);
                            if (!token.IsCancellationRequested)
                                Helpers.UiThread.Post(() => AiProgressText = $"Generating {done} of {vulnIds.Count}...");
                            // Released in finally so a failing or cancelled item frees its slot
                            // for the next one.
                            gate.Release();
                        }
                    }));
                }
                catch (OperationCanceledException)
                {
                    // Cancelled by the user; whatever was already generated is still saved below.
                }
            }
            finally
            {
                // Runs on success, partial failure, AND cancellation: always write back the
                // items already generated so finished work is never lost.
                // Reset the UI gate in the same finally so a throw on this path can't
                // strand AI-fill disabled.
                try
                {
                    // An empty bag writes nothing and leaves the editor as it was.
                    if (!updates.IsEmpty)
                    {
                        AiProgressText = "Saving...";
                        await BulkSaveFindingsAsync(updates.ToList());
                        // Re-reads the editor fields so a newly filled selected row shows its new
                        // text.
                        RefreshSelectedItem();
                    }
                    if (!noteUpdates.IsEmpty)
                    {
                        AiProgressText = "Saving...";
                        // Notes are added one by one under the prompt's name, then the file is
                        // saved once. A failed save throws after the inner finally has cleared
                        // both busy flags.
                        foreach (var (StigId, Body) in noteUpdates)
                            await _notesService.AddNoteAsync(notesTargetFile!, StigId, Body, prompt.Name);
                        if (!await _notesService.SaveAsync(notesTargetFile!))
                            throw new IOException("The notes file could not be written. It may be read-only, locked by another program, or no longer exist.");
                    }
                }
                finally
                {
                    IsAiFilling = false;
                    IsBulkAiFilling = false;
                }
            }
            // Filled counts generated replies that reached the save step. Items never started
            // because of a cancel are in none of the three counts. If saving throws, nothing is
            // returned.
            return (updates.Count + noteUpdates.Count, failed, skipped);
        }


        /// <summary>
        /// Marshals the alert to the UI thread, because callers may be running on a worker
        /// continuation.
        /// </summary>
        private static Task ShowAiAlertAsync(string message) =>
            Helpers.UiThread.RunAsync(() => Shell.Current.DisplayAlertAsync("AI Fill", message, "OK"));

        private readonly IAnswerFileService _answerFileService;
        private readonly IDialogService _dialogs;

        /// <summary>
        /// When non-null, the answer editor is editing this entry. IsEditingAnswer and the button
        /// text are derived from it.
        /// </summary>
        private VelriLio.Core.Models.AnswerFileAnswerView? _editingAnswer;
        private VelriLio.Core.Services.LoadedAnswerFile? _activeAnswerFile;

        private string? _draftAnswerKeyName;
        private string? _draftAnswerIndex;
        private string? _draftExpectedStatus;
        private string? _draftAnswerHostname;
        private string? _draftAnswerInstance;
        private string? _draftAnswerDatabase;
        private string? _draftAnswerSite;
        private string? _draftAnswerResultHash;
        private string? _draftValidationCode;
        private string? _draftValidTrueStatus;
        private string? _draftValidTrueComment;
        private string? _draftValidFalseStatus;
        private string? _draftValidFalseComment;

        private string? _answersVulnId;

        private readonly IChecklistParserService _checklistParserService;
        private readonly IChecklistSaveService _checklistSaveService;
        private readonly IRevisionStatusService _revisionStatusService;
        private readonly STIGRevisionsDataStore _stigRevisionsDataStore;
        private readonly STIGLibraryFunctions _stigLibraryFunctions;
        private readonly IChecklistUpdateService _checklistUpdateService;
        private readonly IExcelFindingsReader _excelFindingsReader;
        private readonly IExcelFindingsImportFlow _excelFindingsImportFlow;
        private readonly IScapReader _scapReader;
        private readonly IPoamPopupService _poamPopupService;
        private readonly IConvertChecklistService _convertChecklistService;
        private readonly ISettingsService _settingsService;
        private readonly INotesService _notesService;
        private readonly IFileService _fileService;
        /// <summary>
        /// Kept after a load so RefreshReferenceMarksAsync can apply revision status again. Its
        /// rows are in the same order as ChecklistItems and GridItems.
        /// </summary>
        private DataTable? _checklistDataTable;
        private CKLFileInfo? _loadedFileInfo;
        private ObservableCollection<ChecklistItemModel>? _checklistItems;
        private ObservableCollection<GridItemModel>? _gridItems;
        /// <summary>
        /// Pending host-info saves, keyed by the host field name, so an edit replaces only a
        /// pending save of the same field.
        /// </summary>
        private readonly Dictionary<string, CancellationTokenSource> _hostInfoDebounceTokens;
        private string? _busyText;
        private string? _selectedAssetType;
        private string? _selectedClassification;
        /// <summary>
        /// While true, the two classification setters store the value without saving it.
        /// </summary>
        private bool _suppressClassificationSave;
        private ObservableCollection<GridItemModel>? _treeItems;
        /// <summary>
        /// The last quick filter is kept so LoadChecklistFileAsync can apply it again to the
        /// reloaded rows.
        /// </summary>
        private QuickFilterArgs? _treeFilter;
        private const string PerformanceLogPrefix = "PERF LoadChecklistFileAsync";
        private bool _isSourceColumnVisible;
        private string? _selectedImportAction;
        private string? _selectedExportAction;
        private string? _selectedVulnID;
        private string? _selectedRuleID;
        private string? _selectedSTIGID;
        private string? _selectedSeverity;
        private string? _selectedControl;
        private string? _selectedCCI;
        private string? _selectedAP;
        private string? _selectedTitle;
        private string? _selectedDiscussion;
        private string? _selectedCheck;
        private string? _selectedFix;
        private string? _selectedRevisionText;
        private string? _selectedReferenceText;
        private string? _selectedSeverityOverride;
        private string? _severityJustification;
        private string? _hostname;
        private string? _ipAddress;
        private string? _macAddress;
        private string? _fullyQualifiedDomainName;
        private string? _targetComments;
        private bool _isWebOrDatabaseSTIG;
        private string? _webdbSite;
        private string? _webdbInstance;
        private string? _stig;
        private string? _selectedRole;
        private string? _selectedTechnologyArea;
        private string? _selectedStatus;
        private string? _findingDetails;
        private string? _comments;
        private bool _isCKLFile;
        private string? _findingDetailsClassification;
        private string? _commentsClassification;
        private bool _hostnamePendingRename;
        /// <summary>
        /// Pending finding saves, keyed by vuln id and field name joined with "|", so edits to
        /// different findings or fields never cancel each other.
        /// </summary>
        private readonly Dictionary<string, CancellationTokenSource> _findingDebounceTokens;
        private string? _totalRecordCountText;
        private bool _hasColumnFilters;
        private bool _hasSearchFilter;
        private bool _hasSelectedItems;
        private int _selectedCount;
        private NoteView? _editingNote;
        private LoadedNotesFile? _activeNotesFile;
        private string? _newNoteText;
        private string? _notesStatusText;

        public ObservableCollection<VelriLio.Core.Models.AnswerFileAnswerView> SelectedAnswers { get; }
        public ObservableCollection<VelriLio.Core.Services.LoadedAnswerFile> AnswerFiles { get; }

        /// <summary>
        /// The answer file (tracked or opened) the grid currently reflects.
        /// </summary>
        public VelriLio.Core.Services.LoadedAnswerFile? ActiveAnswerFile
        {
            get => _activeAnswerFile;
            set => SetProperty(ref _activeAnswerFile, value);
        }

        /// <summary>
        /// The source of an answer is worth showing only when more than one answer file is open.
        /// </summary>
        public bool ShowAnswerSource => AnswerFiles.Count > 1;
        public bool HasAnswerFiles => AnswerFiles.Count > 0;
        public bool HasNoAnswerFiles => AnswerFiles.Count == 0;
        public bool HasSelectedAnswers => SelectedAnswers.Count > 0;
        public bool IsEditingAnswer => _editingAnswer != null;
        public string AddOrSaveAnswerButtonText => _editingAnswer == null ? "Add Answer" : "Save Answer";

        public IReadOnlyList<string> AnswerExpectedStatusOptions { get; }
        public IReadOnlyList<string> AnswerResultStatusOptions { get; }

        public string? DraftAnswerKeyName { get => _draftAnswerKeyName; set => SetProperty(ref _draftAnswerKeyName, value); }
        public string? DraftAnswerIndex { get => _draftAnswerIndex; set => SetProperty(ref _draftAnswerIndex, value); }
        public string? DraftExpectedStatus { get => _draftExpectedStatus; set => SetProperty(ref _draftExpectedStatus, value); }
        public string? DraftAnswerHostname { get => _draftAnswerHostname; set => SetProperty(ref _draftAnswerHostname, value); }
        public string? DraftAnswerInstance { get => _draftAnswerInstance; set => SetProperty(ref _draftAnswerInstance, value); }
        public string? DraftAnswerDatabase { get => _draftAnswerDatabase; set => SetProperty(ref _draftAnswerDatabase, value); }
        public string? DraftAnswerSite { get => _draftAnswerSite; set => SetProperty(ref _draftAnswerSite, value); }
        public string? DraftAnswerResultHash { get => _draftAnswerResultHash; set => SetProperty(ref _draftAnswerResultHash, value); }
        public string? DraftValidationCode { get => _draftValidationCode; set => SetProperty(ref _draftValidationCode, value); }
        public string? DraftValidTrueStatus { get => _draftValidTrueStatus; set => SetProperty(ref _draftValidTrueStatus, value); }
        public string? DraftValidTrueComment { get => _draftValidTrueComment; set => SetProperty(ref _draftValidTrueComment, value); }
        public string? DraftValidFalseStatus { get => _draftValidFalseStatus; set => SetProperty(ref _draftValidFalseStatus, value); }
        public string? DraftValidFalseComment { get => _draftValidFalseComment; set => SetProperty(ref _draftValidFalseComment, value); }

        public ICommand OpenAnswerFileCommand => new AsyncRelayCommand(OpenAnswerFileAsync);
        public ICommand CloseAnswerFileCommand => new RelayCommand<LoadedAnswerFile?>(CloseAnswerFile);
        public ICommand AddOrSaveAnswerCommand => new AsyncRelayCommand(AddOrSaveAnswerAsync);
        public ICommand EditAnswerCommand => new RelayCommand<AnswerFileAnswerView?>(BeginEditAnswer);
        public ICommand DeleteAnswerCommand => new AsyncRelayCommand<AnswerFileAnswerView?>(DeleteAnswerAsync);
        public ICommand CancelAnswerEditCommand => new RelayCommand(CancelAnswerEdit);

        /// <summary>
        /// Rebuilds the list from the service. The active file is kept by a case-insensitive path
        /// match, otherwise the first file is used, or null when none is open.
        /// </summary>
        private void RefreshAnswerFiles()
        {
            var previousActivePath = _activeAnswerFile?.FilePath;

            AnswerFiles.Clear();
            foreach (var file in _answerFileService.LoadedFiles)
            {
                AnswerFiles.Add(file);
            }

            // Keep the active file if it is still open; otherwise pick the first.
            LoadedAnswerFile? active = null;
            if (previousActivePath != null)
            {
                active = AnswerFiles.FirstOrDefault(f => string.Equals(f.FilePath, previousActivePath, StringComparison.OrdinalIgnoreCase));
            }
            ActiveAnswerFile = active ?? AnswerFiles.FirstOrDefault();

            // These are computed properties, so they are raised by hand after the collection
            // changes.
            OnPropertyChanged(nameof(HasAnswerFiles));
            OnPropertyChanged(nameof(HasNoAnswerFiles));
            OnPropertyChanged(nameof(ShowAnswerSource));

            // Re-read the answers and per-row counts for the active file.
            RefreshAnswers();
            RefreshAllAnswerCounts();
        }

        /// <summary>
        /// A row with both vuln id and rule id blank gets 0 without asking the service. Both
        /// collections are updated, because the grid and the checklist items each carry a count.
        /// </summary>
        private void RefreshAllAnswerCounts()
        {
            foreach (var grid in GridItems)
            {
                grid.AnswersCount = string.IsNullOrWhiteSpace(grid.VulnID) && string.IsNullOrWhiteSpace(grid.RuleID)
                    ? 0
                    : _answerFileService.GetAnswers(grid.VulnID, grid.RuleID).Count;
            }
            foreach (var item in ChecklistItems)
            {
                item.AnswersCount = string.IsNullOrWhiteSpace(item.VulnID) && string.IsNullOrWhiteSpace(item.RuleID)
                    ? 0
                    : _answerFileService.GetAnswers(item.VulnID, item.RuleID).Count;
            }
        }

        private readonly IChecklistPdfExportService _pdfExportService;
        private readonly IChecklistWordExportService _wordExportService;
        private readonly eMASSPOAMLoader _poamLoader;
        /// <summary>
        /// Set by LoadChecklistFileAsync. NewNotesFileAsync reads its primary STIG to name and
        /// describe a new notes file.
        /// </summary>
        private ChecklistFileData? _fileData;
        // True while the editor fields are filled from a row, so filling them saves nothing.
        private bool _loadingSelection;

        /// <summary>A status change this soon after a new row is selected does not start AI auto-fill.</summary>
        private static readonly TimeSpan SelectionSettleWindow = TimeSpan.FromMilliseconds(500);
        /// <summary>Typed text is saved once the user has paused this long.</summary>
        private static readonly TimeSpan SaveDelay = TimeSpan.FromMilliseconds(400);

        /// <summary>
        /// Each service is stored once and never replaced. The registrations use
        /// WeakReferenceMessenger, so registering does not by itself keep this view model alive.
        /// </summary>
        public EditChecklistViewModel(LlmService llmService, AiPromptStore aiPromptStore, IAnswerFileService answerFileService,
            IDialogService dialogs, IChecklistParserService checklistParserService, IChecklistSaveService checklistSaveService,
            IRevisionStatusService revisionStatusService, STIGRevisionsDataStore stigRevisionsDataStore,
            STIGLibraryFunctions stigLibraryFunctions, IChecklistUpdateService checklistUpdateService,
            IExcelFindingsReader excelFindingsReader, IExcelFindingsImportFlow excelFindingsImportFlow, IScapReader scapReader,
            IPoamPopupService poamPopupService, IConvertChecklistService convertChecklistService, ISettingsService settingsService,
            INotesService notesService, IFileService fileService, IChecklistPdfExportService pdfExportService,
            IChecklistWordExportService wordExportService, eMASSPOAMLoader poamLoader)
        {
            _llmService = llmService;
            _aiPromptStore = aiPromptStore;
            _answerFileService = answerFileService;
            _dialogs = dialogs;
            _checklistParserService = checklistParserService;
            _checklistSaveService = checklistSaveService;
            _revisionStatusService = revisionStatusService;
            _stigRevisionsDataStore = stigRevisionsDataStore;
            _stigLibraryFunctions = stigLibraryFunctions;
            _checklistUpdateService = checklistUpdateService;
            _excelFindingsReader = excelFindingsReader;
            _excelFindingsImportFlow = excelFindingsImportFlow;
            _scapReader = scapReader;
            _poamPopupService = poamPopupService;
            _convertChecklistService = convertChecklistService;
            _settingsService = settingsService;
            _notesService = notesService;
            _fileService = fileService;
            _pdfExportService = pdfExportService;
            _wordExportService = wordExportService;
            _poamLoader = poamLoader;
            _hostInfoDebounceTokens = new Dictionary<string, CancellationTokenSource>();
            _findingDebounceTokens = new Dictionary<string, CancellationTokenSource>();
            SelectedAnswers = new ObservableCollection<AnswerFileAnswerView>();
            AnswerFiles = new ObservableCollection<LoadedAnswerFile>();
            AnswerExpectedStatusOptions = new[] { "NR", "O", "NF", "NA" };
            AnswerResultStatusOptions = new[] { "Not_Reviewed", "Open", "NotAFinding", "Not_Applicable" };
            CancelAnswerEdit();

            // Only the changed vuln's count is recomputed, but the selected row's answers are
            // always reloaded.
            WeakReferenceMessenger.Default.Register<AnswersChangedMessage>(this, (_, m) => { RefreshAnswerCountFor(m.VulnId); RefreshAnswers(); });
            WeakReferenceMessenger.Default.Register<AnswerFilesChangedMessage>(this, (_, _) => RefreshAnswerFiles());
            WeakReferenceMessenger.Default.Register<NotesChangedMessage>(this, (_, _) => RefreshNotes());
            WeakReferenceMessenger.Default.Register<NotesFilesChangedMessage>(this, (_, _) => RefreshNotes());
            // These three properties read settings on every get, so raising them is enough to
            // refresh the bindings.
            WeakReferenceMessenger.Default.Register<BusinessRulesChangedMessage>(this, (_, _) =>
            {
                OnPropertyChanged(nameof(UseSeverityOverride));
                OnPropertyChanged(nameof(ShowResultClassification));
                OnPropertyChanged(nameof(ClassificationOptions));
            });
            WeakReferenceMessenger.Default.Register<AiStateChangedMessage>(this, (_, _) => OnPropertyChanged(nameof(IsAiReady)));
            // Both reference-data messages rerun the revision and POA&M marking for the open grid.
            WeakReferenceMessenger.Default.Register<STIGRevisionsChangedMessage>(this, async (_, _) => await RefreshReferenceMarksAsync());
            WeakReferenceMessenger.Default.Register<ReferenceFilesChangedMessage>(this, async (_, _) => await RefreshReferenceMarksAsync());
            // Picks up answer and notes files that were already open before this view model was
            // built.
            RefreshAnswerFiles();
            RefreshNotes();
        }

        /// <summary>
        /// Created on first read and never replaced. LoadChecklistFileAsync clears and refills
        /// them, so bindings keep the same instance.
        /// </summary>
        public ObservableCollection<GridItemModel> GridItems => _gridItems ??= new ObservableCollection<GridItemModel>();
        public ObservableCollection<ChecklistItemModel> ChecklistItems => _checklistItems ??= new ObservableCollection<ChecklistItemModel>();

        public string? SelectedVulnID { get => _selectedVulnID; set => SetProperty(ref _selectedVulnID, value); }
        public string? SelectedRuleID { get => _selectedRuleID; set => SetProperty(ref _selectedRuleID, value); }
        public string? SelectedSTIGID { get => _selectedSTIGID; set => SetProperty(ref _selectedSTIGID, value); }
        public string? SelectedSeverity { get => _selectedSeverity; set => SetProperty(ref _selectedSeverity, value); }
        public string? SelectedControl { get => _selectedControl; set => SetProperty(ref _selectedControl, value); }
        public string? SelectedCCI { get => _selectedCCI; set => SetProperty(ref _selectedCCI, value); }
        public string? SelectedAP { get => _selectedAP; set => SetProperty(ref _selectedAP, value); }
        public string? SelectedTitle { get => _selectedTitle; set => SetProperty(ref _selectedTitle, value); }
        public string? SelectedDiscussion { get => _selectedDiscussion; set => SetProperty(ref _selectedDiscussion, value); }
        public string? SelectedCheck { get => _selectedCheck; set => SetProperty(ref _selectedCheck, value); }
        public string? SelectedFix { get => _selectedFix; set => SetProperty(ref _selectedFix, value); }
        public string? SelectedRevisionText { get => _selectedRevisionText; set => SetProperty(ref _selectedRevisionText, value); }
        public string? SelectedReferenceText { get => _selectedReferenceText; set => SetProperty(ref _selectedReferenceText, value); }

        /// <summary>
        /// These strings must match the cases in the status switches used for AI auto-fill.
        /// </summary>
        public IReadOnlyList<string> FindingStatus { get; } = new[] { "Not Reviewed", "Open", "Not A Finding", "Not Applicable" };
        /// <summary>
        /// The empty entry means no override, which keeps the justification field hidden.
        /// </summary>
        public IReadOnlyList<string> SeverityOverrideOptions { get; } = new[] { "", "CAT I", "CAT II", "CAT III" };
        public bool UseSeverityOverride => _settingsService.UseSeverityOverride;
        public bool ShowResultClassification => _settingsService.ShowResultClassification;
        public IReadOnlyList<string> ClassificationOptions => _settingsService.ClassificationValues;
        public bool IsOverrideReasonVisible => !string.IsNullOrEmpty(_selectedSeverityOverride);

        public string? SelectedStatus
        {
            get => _selectedStatus;
            set
            {
                // SetProperty returns false for an unchanged value, so re-selecting the same
                // status saves nothing. During row loading it neither saves nor starts auto-fill.
                // A real change is saved at once, then may start an auto-fill.
                if (!SetProperty(ref _selectedStatus, value) || _loadingSelection) return;
                SaveFinding("Status", value, TimeSpan.Zero);
                TryAutoFillOnStatusChange(value);
            }
        }

        public string? FindingDetails
        {
            get => _findingDetails;
            // Free text waits for a SaveDelay pause, so typing "abc" quickly causes one file write
            // rather than three.
            set { if (SetProperty(ref _findingDetails, value) && !_loadingSelection) SaveFinding("FindingDetails", value, SaveDelay); }
        }

        public string? Comments
        {
            get => _comments;
            set { if (SetProperty(ref _comments, value) && !_loadingSelection) SaveFinding("Comments", value, SaveDelay); }
        }

        public string? SelectedSeverityOverride
        {
            get => _selectedSeverityOverride;
            set
            {
                // Visibility is raised even while a row is loading, so the reason field follows
                // the newly selected row.
                if (!SetProperty(ref _selectedSeverityOverride, value)) return;
                OnPropertyChanged(nameof(IsOverrideReasonVisible));
                if (!_loadingSelection) SaveFinding("SeverityOverride", value, TimeSpan.Zero);
            }
        }

        public string? SeverityJustification
        {
            get => _severityJustification;
            set { if (SetProperty(ref _severityJustification, value) && !_loadingSelection) SaveFinding("SeverityJustification", value, SaveDelay); }
        }

        public string? FindingDetailsClassification
        {
            get => _findingDetailsClassification;
            set { if (SetProperty(ref _findingDetailsClassification, value) && !_loadingSelection && !_suppressClassificationSave) SaveFinding("FindingDetailsClassification", value, TimeSpan.Zero); }
        }

        public string? CommentsClassification
        {
            get => _commentsClassification;
            set { if (SetProperty(ref _commentsClassification, value) && !_loadingSelection && !_suppressClassificationSave) SaveFinding("CommentsClassification", value, TimeSpan.Zero); }
        }

        /// <summary>
        /// Writes the field to the selected finding in memory at once and to the file after
        /// <paramref name="delay"/>; a newer edit of the same field of the same finding replaces a pending one.
        /// </summary>
        private void SaveFinding(string field, string? value, TimeSpan delay)
        {
            // The id and path are captured now, so a delayed save still targets the finding that
            // was selected at the time of typing.
            var vulnId = SelectedVulnID;
            var path = FilePath;
            if (string.IsNullOrEmpty(vulnId) || string.IsNullOrEmpty(path)) return;
            var item = ChecklistItems.FirstOrDefault(i => string.Equals(i.VulnID, vulnId, StringComparison.OrdinalIgnoreCase));
            var row = GridItems.FirstOrDefault(i => string.Equals(i.VulnID, vulnId, StringComparison.OrdinalIgnoreCase));
            switch (field)
            {
                case "Status": if (item != null) item.Status = value; if (row != null) row.Status = value; break;
                case "FindingDetails": if (item != null) item.FindingDetails = value; if (row != null) row.FindingDetails = value; break;
                case "Comments": if (item != null) item.Comments = value; if (row != null) row.FindingComments = value; break;
                // After the override is set, the row's Severity is copied from the item's
                // Severity, so the grid shows whatever the item reports.
                case "SeverityOverride": if (item != null) { item.SeverityOverride = value; if (row != null) row.Severity = item.Severity; } break;
                // The grid row does not carry these three fields, so only the item changes.
                case "SeverityJustification": if (item != null) item.SeverityJustification = value; break;
                case "FindingDetailsClassification": if (item != null) item.FindingDetailsClassification = value; break;
                case "CommentsClassification": if (item != null) item.CommentsClassification = value; break;
            }
            // With a zero delay the save runs right away, but it still cancels any pending save of
            // the same key.
            _ = SaveLaterAsync(_findingDebounceTokens, vulnId + "|" + field, delay,
                () => _checklistSaveService.UpdateFindingAsync(path, vulnId, field, value ?? string.Empty));
        }

        /// <summary>
        /// Registers this save under the key, cancelling an older pending one, and waits out the
        /// delay. It saves only if not superseded. Example: "a" and then "ab" typed within 400 ms
        /// cancels the first wait, and only "ab" is written.
        /// </summary>
        private async Task SaveLaterAsync(Dictionary<string, CancellationTokenSource> pending, string key, TimeSpan delay, Func<Task<bool>> save)
        {
            CancellationTokenSource cts;
            lock (pending)
            {
                if (pending.TryGetValue(key, out var previous)) previous.Cancel();
                pending[key] = cts = new CancellationTokenSource();
            }
            try
            {
                if (delay > TimeSpan.Zero) await Task.Delay(delay, cts.Token);
            }
            catch (OperationCanceledException)
            {
                return;
            }
            lock (pending)
            {
                // An entry is removed only if it is still this call's own source. A newer pending
                // save registered meanwhile stays in place.
                if (pending.TryGetValue(key, out var current) && current == cts) pending.Remove(key);
            }
            SetSaveResult(await save());
        }

        /// <summary>
        /// Success shows the local time and tells listeners the file changed. A failure shows an
        /// error in the theme's error color.
        /// </summary>
        private void SetSaveResult(bool ok)
        {
            SaveStatus = ok ? $"✓ Saved {DateTime.Now:T}" : "⚠ Save failed";
            SaveStatusColor = GetThemeColor(ok ? "RadSuccessColor" : "RadErrorColor");
            if (ok) WeakReferenceMessenger.Default.Send(BuildProgressChangedMessage());
        }

        /// <summary>
        /// Each setter passes the field name that is saved, the label used in messages, and whether
        /// the settings require the field.
        /// </summary>
        public string? Hostname { get => _hostname; set => SetHostInfo(ref _hostname, value, "Hostname", "Hostname", _settingsService.RequireHostnameInHostInfo); }
        public string? IPAddress { get => _ipAddress; set => SetHostInfo(ref _ipAddress, value, "IPAddress", "IP Address", _settingsService.RequireIPAddressInHostInfo); }
        public string? MACAddress { get => _macAddress; set => SetHostInfo(ref _macAddress, value, "MACAddress", "MAC Address", _settingsService.RequireMACAddressInHostInfo); }
        public string? FullyQualifiedDomainName { get => _fullyQualifiedDomainName; set => SetHostInfo(ref _fullyQualifiedDomainName, value, "FQDN", "FQDN", _settingsService.RequireFQDNInHostInfo); }
        public string? TargetComments { get => _targetComments; set => SetHostInfo(ref _targetComments, value, "TargetComments", "Target Comments", false); }
        public string? WebdbSite { get => _webdbSite; set => SetHostInfo(ref _webdbSite, value, "WebDBSite", "Web/DB Site", false); }
        public string? WebdbInstance { get => _webdbInstance; set => SetHostInfo(ref _webdbInstance, value, "WebDBInstance", "Web/DB Instance", false); }
        public string? SelectedRole { get => _selectedRole; set => SetHostInfo(ref _selectedRole, value, "Role", "Role", false); }
        public string? SelectedTechnologyArea { get => _selectedTechnologyArea; set => SetHostInfo(ref _selectedTechnologyArea, value, "TechnologyArea", "Technology Area", false); }
        public string? SelectedAssetType { get => _selectedAssetType; set => SetHostInfo(ref _selectedAssetType, value, "AssetType", "Asset Type", false); }
        public bool IsWebOrDatabaseSTIG
        {
            get => _isWebOrDatabaseSTIG;
            set
            {
                // Saved with no delay, as "True" or "False" from bool.ToString, and only once a
                // file is loaded.
                if (SetProperty(ref _isWebOrDatabaseSTIG, value) && !_loadingSelection && FilePath is { } path)
                    _ = SaveLaterAsync(_hostInfoDebounceTokens, "IsWebOrDatabaseSTIG", TimeSpan.Zero,
                        () => _checklistSaveService.UpdateHostInfoAsync(path, "IsWebOrDatabaseSTIG", value.ToString()));
            }
        }
        public string? STIG { get => _stig; private set => SetProperty(ref _stig, value); }
        public bool IsCKLFile { get => _isCKLFile; private set => SetProperty(ref _isCKLFile, value); }
        public string? BusyText { get => _busyText; set => SetProperty(ref _busyText, value); }
        public IReadOnlyList<string> RoleOptions { get; } = new[] { "None", "Workstation", "Member Server", "Domain Controller" };
        public IReadOnlyList<string> TechnologyAreaOptions { get; } = Array.Empty<string>();

        /// <summary>
        /// A required field left empty is not written: the save status shows which field is required.
        /// </summary>
        private void SetHostInfo(ref string? field, string? value, string fieldName, string label, bool required)
        {
            // The property name is passed explicitly because the field arrives by ref. The backing
            // value updates even when the required check below blocks the file write.
            if (!SetProperty(ref field, value, fieldName == "FQDN" ? nameof(FullyQualifiedDomainName) : PropertyNameOf(fieldName)) || _loadingSelection || FilePath is not { } path) return;
            if (required && string.IsNullOrWhiteSpace(value))
            {
                // A blank required field shows a warning and writes nothing, so the file keeps its
                // last saved value.
                SaveStatus = $"⚠ {label} is required";
                SaveStatusColor = GetThemeColor("RadErrorColor");
                return;
            }
            _ = SaveLaterAsync(_hostInfoDebounceTokens, fieldName, SaveDelay,
                () => _checklistSaveService.UpdateHostInfoAsync(path, fieldName, value ?? string.Empty));
        }

        /// <summary>
        /// Maps save field names to property names. Names not listed, such as Hostname, IPAddress,
        /// MACAddress and TargetComments, are already equal.
        /// </summary>
        private static string PropertyNameOf(string fieldName) => fieldName switch
        {
            "WebDBSite" => nameof(WebdbSite),
            "WebDBInstance" => nameof(WebdbInstance),
            "Role" => nameof(SelectedRole),
            "TechnologyArea" => nameof(SelectedTechnologyArea),
            "AssetType" => nameof(SelectedAssetType),
            _ => fieldName
        };

        public FormSectionSettings FormSections { get; } = new();

        public ObservableCollection<NoteView> SelectedNotes { get; } = new();
        public ObservableCollection<LoadedNotesFile> NotesFiles { get; } = new();
        public LoadedNotesFile? ActiveNotesFile { get => _activeNotesFile; set => SetProperty(ref _activeNotesFile, value); }
        public string? NewNoteText { get => _newNoteText; set => SetProperty(ref _newNoteText, value); }
        public string? NotesStatusText { get => _notesStatusText; set => SetProperty(ref _notesStatusText, value); }
        public bool IsEditingNote => _editingNote != null;

        public ICommand AddOrSaveNoteCommand => _addOrSaveNoteCommand ??= new AsyncRelayCommand(AddOrSaveNoteAsync);
        private ICommand? _addOrSaveNoteCommand;
        public ICommand EditNoteCommand => _editNoteCommand ??= new RelayCommand<NoteView?>(BeginEditNote);
        private ICommand? _editNoteCommand;
        public ICommand DeleteNoteCommand => _deleteNoteCommand ??= new AsyncRelayCommand<NoteView?>(DeleteNoteAsync);
        private ICommand? _deleteNoteCommand;
        public ICommand OpenNotesFileCommand => _openNotesFileCommand ??= new AsyncRelayCommand(OpenNotesFileAsync);
        private ICommand? _openNotesFileCommand;
        public ICommand NewNotesFileCommand => _newNotesFileCommand ??= new AsyncRelayCommand(NewNotesFileAsync);
        private ICommand? _newNotesFileCommand;

        /// <summary>
        /// Rebuilds the open files and keeps the active one by exact path. It then reloads the
        /// selected STIG's notes and recomputes each row's count and newline-joined text. A row
        /// with a blank STIG id gets 0 and empty text.
        /// </summary>
        private void RefreshNotes()
        {
            var activePath = _activeNotesFile?.FilePath;
            NotesFiles.Clear();
            foreach (var file in _notesService.LoadedFiles) NotesFiles.Add(file);
            ActiveNotesFile = NotesFiles.FirstOrDefault(f => f.FilePath == activePath) ?? NotesFiles.FirstOrDefault();
            SelectedNotes.Clear();
            if (!string.IsNullOrWhiteSpace(SelectedSTIGID))
                foreach (var note in _notesService.GetNotes(SelectedSTIGID)) SelectedNotes.Add(note);
            foreach (var row in GridItems)
            {
                var notes = string.IsNullOrWhiteSpace(row.STIGID) ? Array.Empty<NoteView>() : _notesService.GetNotes(row.STIGID);
                row.NotesCount = notes.Count;
                row.NotesText = string.Join("\n", notes.Select(n => n.Note.Text));
            }
            OnPropertyChanged(nameof(SelectedNotes));
        }

        private async Task OpenNotesFileAsync()
        {
            // Closing the picker without a choice yields null and ends here.
            var file = (await _fileService.PickFileAsync("Open notes file", NotesFileTypes()))?.FullPath;
            if (string.IsNullOrEmpty(file)) return;
            var loaded = await _notesService.OpenAsync(file);
            if (loaded == null)
            {
                await _dialogs.AlertAsync("Couldn't open notes file", _notesService.LastOpenError ?? "That file isn't a valid notes file.", "OK");
                return;
            }
            RefreshNotes();
            ActiveNotesFile = NotesFiles.FirstOrDefault(f => f.FilePath == loaded.FilePath);
        }

        /// <summary>
        /// The empty stream gives the file service a save dialog and a chosen path, and CreateAsync
        /// then creates the notes file there. The suggested name is the primary STIG id, or
        /// "Checklist", made safe for file names.
        /// </summary>
        private async Task NewNotesFileAsync()
        {
            var stig = _fileData?.PrimaryStig;
            using var empty = new MemoryStream();
            var saved = await _fileService.SaveFileAsync(MakeSafeFileName(stig?.StigId ?? "Checklist") + ".notes", "Save notes file", NotesFileTypes(), empty);
            if (string.IsNullOrEmpty(saved)) return;
            var loaded = await _notesService.CreateAsync(saved, new NotesStigInfo
            {
                BenchmarkId = stig?.StigId ?? string.Empty,
                Title = stig?.Title ?? string.Empty,
                Version = stig == null ? string.Empty : $"V{stig.Version}R{stig.Release}"
            });
            RefreshNotes();
            ActiveNotesFile = NotesFiles.FirstOrDefault(f => f.FilePath == loaded.FilePath);
        }

        /// <summary>
        /// Windows filters by extension, while Mac Catalyst takes a uniform type identifier.
        /// </summary>
        private static Dictionary<DevicePlatform, IEnumerable<string>> NotesFileTypes() => new()
        {
            { DevicePlatform.WinUI, new[] { ".notes" } },
            { DevicePlatform.MacCatalyst, new[] { "public.data" } },
        };

        /// <summary>
        /// Adds the draft text as a note of the selected STIG id to the active notes file, or saves
        /// it over the note being edited.
        /// </summary>
        public async Task AddOrSaveNoteAsync()
        {
            // Blank draft text is ignored with no message.
            if (string.IsNullOrWhiteSpace(NewNoteText)) return;
            string? path;
            // An edit saves to the note's own file. A new note goes to the active file if it is
            // still open, otherwise to the service's choice for the STIG id, otherwise to the
            // first open file.
            if (_editingNote != null)
            {
                path = _editingNote.FilePath;
                await _notesService.UpdateNoteAsync(path, _editingNote.Note.Id, NewNoteText);
            }
            else
            {
                if (string.IsNullOrWhiteSpace(SelectedSTIGID)) { NotesStatusText = "Select a check first."; return; }
                path = ActiveNotesFile != null && NotesFiles.Contains(ActiveNotesFile)
                    ? ActiveNotesFile.FilePath
                    : _notesService.ResolveTargetFilePath(SelectedSTIGID, null) ?? NotesFiles.FirstOrDefault()?.FilePath;
                if (path == null) { NotesStatusText = "Open or create a notes file first."; return; }
                await _notesService.AddNoteAsync(path, SelectedSTIGID, NewNoteText);
            }
            // On a failed write the draft and edit state are kept, so the user can retry without
            // retyping.
            if (!await _notesService.SaveAsync(path))
            {
                await _dialogs.AlertAsync("Couldn't save note", "The notes file could not be written.", "OK");
                return;
            }
            _editingNote = null;
            NewNoteText = string.Empty;
            NotesStatusText = "Note saved.";
            OnPropertyChanged(nameof(IsEditingNote));
            RefreshNotes();
        }

        private void BeginEditNote(NoteView? note)
        {
            if (note == null) return;
            _editingNote = note;
            NewNoteText = note.Note.Text;
            OnPropertyChanged(nameof(IsEditingNote));
        }

        private async Task DeleteNoteAsync(NoteView? note)
        {
            if (note == null || !await _dialogs.ConfirmAsync("Delete note", "Delete this note? This cannot be undone.", "Delete", "Cancel")) return;
            // Deleting the note being edited also ends the edit, so a later save cannot target the
            // removed note.
            if (_editingNote == note) { _editingNote = null; NewNoteText = string.Empty; }
            await _notesService.DeleteNoteAsync(note.FilePath, note.Note.Id);
            if (!await _notesService.SaveAsync(note.FilePath))
                await _dialogs.AlertAsync("Couldn't delete note", "The notes file could not be written.", "OK");
            RefreshNotes();
        }

        public int SelectedCount { get => _selectedCount; set => SetProperty(ref _selectedCount, value); }
        public bool HasSelectedItems { get => _hasSelectedItems; set => SetProperty(ref _hasSelectedItems, value); }
        public bool HasSearchFilter { get => _hasSearchFilter; set => SetProperty(ref _hasSearchFilter, value); }
        public bool HasColumnFilters { get => _hasColumnFilters; set => SetProperty(ref _hasColumnFilters, value); }
        public string? TotalRecordCountText { get => _totalRecordCountText; set => SetProperty(ref _totalRecordCountText, value); }
        /// <summary>Column layout of the findings grid as JSON.</summary>
        public string? GridState { get; set; }

        /// <summary>Raised with a vuln id the findings grid should scroll to.</summary>
        public event EventHandler<string>? RequestScrollToSelectedVuln;

        /// <summary>The rows the quick filter lets through, in grid order.</summary>
        public IEnumerable<GridItemModel> FilteredAndSortedVulnerabilities => (IEnumerable<GridItemModel>?)_treeItems ?? GridItems;

        /// <summary>
        /// Example: a filter matching 12 of 40 rows gives "12 of 40 items". Without a search filter
        /// the text is "40 items".
        /// </summary>
        public void NotifyFilterPropertiesChanged()
        {
            OnPropertyChanged(nameof(HasSearchFilter));
            OnPropertyChanged(nameof(HasColumnFilters));
            TotalRecordCountText = HasSearchFilter ? $"{FilteredAndSortedVulnerabilities.Count()} of {GridItems.Count} items" : $"{GridItems.Count} items";
        }

        /// <summary>
        /// Takes a snapshot of the matching rows. Rows added later are not in it, which is why
        /// LoadChecklistFileAsync applies the filter again. A null filter clears the snapshot.
        /// </summary>
        public void ApplyTreeFilter(QuickFilterArgs? args)
        {
            _treeFilter = args;
            _treeItems = args == null ? null : new ObservableCollection<GridItemModel>(GridItems.Where(i => QuickFilterHelper.Matches(i, args)));
            NotifyFilterPropertiesChanged();
        }

        /// <summary>
        /// Fills the editor fields from the selected row (saving nothing), then its answers and notes.
        /// </summary>
        public void RefreshSelectedItem()
        {
            // The row is located by vuln id in ChecklistItems, because only the items carry every
            // editor field.
            var vulnId = SelectedEditGridItem?.VulnID;
            var item = vulnId == null ? null : ChecklistItems.FirstOrDefault(i => string.Equals(i.VulnID, vulnId, StringComparison.OrdinalIgnoreCase));
            // Re-reading the same row, for example after a bulk save, does not reopen the
            // auto-fill settle window.
            if (!string.Equals(SelectedVulnID, item?.VulnID, StringComparison.OrdinalIgnoreCase)) _lastSelectionChangeUtc = DateTime.UtcNow;
            // This flag stops every setter below from saving. It also stops SelectedStatus from
            // starting an auto-fill, because that setter returns before the call.
            _loadingSelection = true;
            try
            {
                SelectedVulnID = item?.VulnID;
                SelectedRuleID = item?.RuleID;
                SelectedSTIGID = item?.STIGID;
                SelectedSeverity = item?.OriginalSeverity;
                SelectedControl = item?.Control;
                SelectedCCI = item?.CCI;
                SelectedAP = item?.AP;
                SelectedTitle = item?.Title;
                SelectedDiscussion = item?.Discussion;
                SelectedCheck = item?.Check;
                SelectedFix = item?.Fix;
                SelectedRevisionText = item?.Revised;
                SelectedReferenceText = item?.Reference;
                SelectedStatus = item?.Status;
                FindingDetails = item?.FindingDetails;
                Comments = item?.Comments;
                SelectedSeverityOverride = item?.SeverityOverride;
                SeverityJustification = item?.SeverityJustification;
                FindingDetailsClassification = item?.FindingDetailsClassification;
                CommentsClassification = item?.CommentsClassification;
                // Anything but a value starting with "Yes", in any case, counts as not in the
                // POA&M.
                IsSelectedItemInPOAM = item?.IneMassPOAM?.StartsWith("Yes", StringComparison.OrdinalIgnoreCase) == true;
            }
            finally
            {
                _loadingSelection = false;
            }
            // Answers and notes are refreshed after the flag is cleared, as they save nothing
            // themselves.
            RefreshAnswers();
            RefreshNotes();
        }

        /// <summary>
        /// Marks the open grid's rows again from the loaded STIG revisions and eMASS POA&amp;M, as
        /// loading the file fills its "Revised?" and "In eMASS POA&amp;M?" columns. The rows were
        /// built from the loaded table in its order.
        /// </summary>
        private async Task RefreshReferenceMarksAsync()
        {
            // Does nothing until a checklist has been loaded.
            if (_checklistDataTable is not { } table) return;
            await _revisionStatusService.ApplyRevisionStatusAsync(table);
            // Rows are paired by index, bounded by both counts, because the items and rows were
            // built from this table in order.
            for (int i = 0; i < table.Rows.Count && i < ChecklistItems.Count; i++)
            {
                var item = ChecklistItems[i];
                item.Revised = table.Rows[i]["Revised?"]?.ToString() ?? string.Empty;
                // Null ids and hostname are passed as empty strings.
                item.IneMassPOAM = ChecklistParserService.GetPOAMStatus(Hostname ?? "", item.VulnID ?? "", item.RuleID ?? "", item.STIGID ?? "");
                GridItems[i].Revision = item.Revised;
                GridItems[i].IneMassPOAM = item.IneMassPOAM;
            }
            var selected = ChecklistItems.FirstOrDefault(i => string.Equals(i.VulnID, SelectedVulnID, StringComparison.OrdinalIgnoreCase));
            SelectedRevisionText = selected?.Revised;
            IsSelectedItemInPOAM = selected?.IneMassPOAM?.StartsWith("Yes", StringComparison.OrdinalIgnoreCase) == true;
        }

        /// <summary>
        /// Saves the updates to the open file in one batch, then applies them to the rows in memory.
        /// </summary>
        public async Task BulkSaveFindingsAsync(IReadOnlyList<FindingUpdate> updates, CancellationToken cancellationToken = default)
        {
            // Requires a loaded file, since FilePath is dereferenced with the null-forgiving
            // operator.
            var (success, _) = await _checklistSaveService.TryUpdateFindingsAsync(FilePath!, updates, cancellationToken);
            // The save status is shown before the throw, so a failure is visible even if the
            // caller swallows the exception.
            SetSaveResult(success);
            if (!success)
                throw new IOException("The checklist file could not be written. It may be read-only, locked by another program, or no longer exist.");
            foreach (var u in updates)
            {
                // An update keyed by either a vuln id or a rule id finds its item. The grid row is
                // then found by the item's own vuln id.
                var item = ChecklistItems.FirstOrDefault(i => string.Equals(i.VulnID, u.VulnId, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(i.RuleID, u.VulnId, StringComparison.OrdinalIgnoreCase));
                var row = item == null ? null : GridItems.FirstOrDefault(i => string.Equals(i.VulnID, item.VulnID, StringComparison.OrdinalIgnoreCase));
                // Updates matching no loaded item are skipped, even though they were sent to the
                // file.
                if (item == null) continue;
                // Null fields are left unchanged, so a Comments-only update never clears Finding
                // Details.
                if (u.Status != null) { item.Status = u.Status; if (row != null) row.Status = u.Status; }
                if (u.FindingDetails != null) { item.FindingDetails = u.FindingDetails; if (row != null) row.FindingDetails = u.FindingDetails; }
                if (u.Comments != null) { item.Comments = u.Comments; if (row != null) row.FindingComments = u.Comments; }
            }
        }

        /// <summary>
        /// Joins <paramref name="add"/> to <paramref name="existing"/> as "Replace", "Prepend" or
        /// "Append" (on its own line); null for any other mode.
        /// </summary>
        public static string? MergeText(string? existing, string? add, string mode)
        {
            // Example: existing "A" with add "B" gives "A" and "B" on separate lines for Append,
            // and the reverse for Prepend. An empty existing text gives just "B".
            existing ??= string.Empty;
            add ??= string.Empty;
            return mode switch
            {
                "Replace" => add,
                "Prepend" => existing.Length == 0 ? add : add + Environment.NewLine + existing,
                "Append" => existing.Length == 0 ? add : existing + Environment.NewLine + add,
                _ => null
            };
        }

        /// <summary>
        /// Each character invalid on this platform becomes an underscore, so "a/b" becomes "a_b".
        /// </summary>
        public static string MakeSafeFileName(string name) =>
            string.Concat(name.Select(c => System.IO.Path.GetInvalidFileNameChars().Contains(c) ? '_' : c));

        /// <summary>
        /// If the app resource is missing or not a Color, the error key falls back to red and any
        /// other key to green.
        /// </summary>
        public Color GetThemeColor(string key) =>
            Application.Current?.Resources.TryGetValue(key, out var value) == true && value is Color color
                ? color
                : key == "RadErrorColor" ? Colors.Red : Colors.Green;

        /// <summary>Tells the checklists table that the open checklist was saved; it reads the file again.</summary>
        public ChecklistFileChangedMessage BuildProgressChangedMessage() => new(FilePath ?? string.Empty);

        /// <summary>
        /// Reads the checklist file into the grid rows and the host fields and selects the
        /// previously selected finding again (or the first).
        /// </summary>
        public async Task LoadChecklistFileAsync(string path)
        {
            // Disposed at the end of the method, so the measurement covers the whole load,
            // including failures.
            using var perf = PerfLog.Measure(PerformanceLogPrefix);
            IsBusy = true;
            BusyText = "Loading checklist...";
            try
            {
                // The CCI used is taken from the DefaultCCI preference, with CCI-000366 when it is
                // unset.
                var table = await _checklistParserService.ParseChecklistFileAsync(path, Preferences.Get("DefaultCCI", "CCI-000366"));
                // Applied before the rows are built, so the "Revised?" column is filled when
                // copied.
                await _revisionStatusService.ApplyRevisionStatusAsync(table);
                _fileData = await _checklistParserService.ReadChecklistFileDataAsync(path);
                _checklistDataTable = table;
                _loadedFileInfo = new CKLFileInfo { STIGID = _fileData.PrimaryStig.StigId };
                FilePath = path;
                Filename = System.IO.Path.GetFileName(path);
                IsCKLFile = string.Equals(System.IO.Path.GetExtension(path), ".ckl", StringComparison.OrdinalIgnoreCase);
                STIG = string.Join(", ", _fileData.Stigs.Select(s => s.Title));
                // A column missing from the table reads as an empty string rather than throwing.
                static string Cell(DataRow r, string column) => r.Table.Columns.Contains(column) ? r[column]?.ToString() ?? string.Empty : string.Empty;
                // Taken before the collections are cleared, so the same finding can be selected
                // again after a reload.
                var previous = SelectedVulnID;
                GridItems.Clear();
                ChecklistItems.Clear();
                // Items and rows are added in table order; RefreshReferenceMarksAsync depends on
                // that index pairing.
                foreach (DataRow r in table.Rows)
                {
                    var item = new ChecklistItemModel
                    {
                        VulnID = Cell(r, "VulnID"), RuleID = Cell(r, "RuleID"), STIGID = Cell(r, "STIGID"), Title = Cell(r, "Title"),
                        Discussion = Cell(r, "Discussion"), Check = Cell(r, "Check"), Fix = Cell(r, "Fix"), CCI = Cell(r, "CCI"),
                        ControlFamily = Cell(r, "Control Family"), Control = Cell(r, "Control"), Reference = Cell(r, "Reference"),
                        AP = Cell(r, "AP"), rev4AP = Cell(r, "rev4AP"), Source = Cell(r, "Source"), Severity = Cell(r, "Severity"),
                        Status = Cell(r, "Status"), FindingDetails = Cell(r, "Finding Details"), Comments = Cell(r, "Finding Comments"),
                        FindingDetailsClassification = Cell(r, "Finding Details Classification"), CommentsClassification = Cell(r, "Comments Classification"),
                        SeverityOverride = Cell(r, "Severity Override"), SeverityJustification = Cell(r, "Severity Justification"),
                        Revised = Cell(r, "Revised?"), IneMassPOAM = Cell(r, "In eMASS POA&M?"),
                    };
                    ChecklistItems.Add(item);
                    GridItems.Add(new GridItemModel
                    {
                        VulnID = item.VulnID, RuleID = item.RuleID, STIGID = item.STIGID, Title = item.Title, Severity = item.Severity,
                        Status = item.Status, FindingDetails = item.FindingDetails, FindingComments = item.Comments, CCI = item.CCI,
                        ControlFamily = item.ControlFamily, Control = item.Control, AP = item.AP, Rev4AP = item.rev4AP, Source = item.Source,
                        Discussion = item.Discussion, Check = item.Check, Fix = item.Fix, Revision = item.Revised, IneMassPOAM = item.IneMassPOAM,
                        Hostname = _fileData.Host.Hostname, FilenamePath = path, FileName = Filename, IsInitializing = false,
                    });
                }
                var host = _fileData.Host;
                // The host fields are filled with saving suppressed, so loading neither writes the
                // file nor shows required-field warnings.
                _loadingSelection = true;
                try
                {
                    Hostname = host.Hostname; IPAddress = host.HostIP; MACAddress = host.HostMAC; FullyQualifiedDomainName = host.HostFQDN;
                    TargetComments = host.TargetComment; WebdbSite = host.WebDBSite; WebdbInstance = host.WebDBInstance; SelectedRole = host.Role;
                    SelectedTechnologyArea = host.TechnologyArea; SelectedAssetType = host.AssetType;
                    IsWebOrDatabaseSTIG = string.Equals(host.IsWebOrDatabase, "true", StringComparison.OrdinalIgnoreCase);
                }
                finally
                {
                    _loadingSelection = false;
                }
                var stig = _fileData.PrimaryStig;
                // Only the exact string "Yes" from the library check shows the update option.
                IsUpdateChecklistVisible = _stigLibraryFunctions.IsNewestSTIGVersion(stig.StigId, stig.Version, stig.Release) == "Yes";
                UpdateChecklistStatusMessage = IsUpdateChecklistVisible ? $"A newer release of {stig.StigId} is in the STIG library." : null;
                ApplyTreeFilter(_treeFilter);
                RefreshAllAnswerCounts();
                // Falls back to the first row when the old finding is gone, or to null for an
                // empty checklist.
                SelectedEditGridItem = GridItems.FirstOrDefault(i => string.Equals(i.VulnID, previous, StringComparison.OrdinalIgnoreCase)) ?? GridItems.FirstOrDefault();
                RefreshSelectedItem();
                // The scroll request is raised only when a row ended up selected.
                if (SelectedVulnID != null) RequestScrollToSelectedVuln?.Invoke(this, SelectedVulnID);
            }
            finally
            {
                // Cleared even when parsing throws; the exception still reaches the caller.
                IsBusy = false;
            }
        }
    }
}
