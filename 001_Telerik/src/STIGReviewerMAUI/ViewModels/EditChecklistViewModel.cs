using CommunityToolkit.Maui;
using CommunityToolkit.Mvvm.Input;
using MauiMaterialFrame;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Controls.Shapes;
using VelriLio.Maui.DataGridKit;
using STIGreviewerMAUI.Export;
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
    public partial class EditChecklistViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        // AI Fill targets and the preference keys holding which prompt (by Id) each button uses.
        public const string AiTargetFindingDetails = "FindingDetails";
        public const string AiTargetComments = "Comments";

        private const string FindingDetailsPromptKey = "AiPrompt_FindingDetails";
        private const string CommentsPromptKey = "AiPrompt_Comments";

        // Finding-status auto-fill (1d.4) settings.
        public const string AutoFillOnStatusKey = "ai_auto_fill_on_status";
        public const string StatusNotAFindingPromptKey = "AiPrompt_Status_NotAFinding";
        public const string StatusOpenPromptKey = "AiPrompt_Status_Open";
        public const string StatusNotApplicablePromptKey = "AiPrompt_Status_NotApplicable";

        // Bulk-fill concurrency (1d.5). Default 4, clamped 1..8.
        public const string BulkConcurrencyKey = "ai_bulk_concurrency";
        public const int BulkConcurrencyDefault = 4;

        private bool _suppressAiAutoFill;
        private DateTime _lastSelectionChangeUtc = DateTime.MinValue;

        private readonly LlmService _llmService;
        private readonly AiPromptStore _aiPromptStore;

        private bool _isAiFilling;
        public bool IsAiFilling
        {
            get => _isAiFilling;
            // IsAiNotFilling has no setter, so its change is raised here together with
            // IsAiFilling.
            set { if (SetProperty(ref _isAiFilling, value)) OnPropertyChanged(nameof(IsAiNotFilling)); }
        }

        /// <summary>Inverse of <see cref="IsAiFilling"/>, so the Fill AI buttons can disable while a fill is in progress.</summary>
        public bool IsAiNotFilling => !_isAiFilling;

        public AiPromptStore AiPrompts => _aiPromptStore;

        public bool IsAiReady => _llmService.IsReady;

        /// <summary>
        /// The command is created once on first access and then reused.
        /// </summary>
        public ICommand FillFindingDetailsWithAiCommand => _fillFindingDetailsWithAiCommand ??= new Command(async () =>
            await FillFieldWithAiAsync(AiTargetFindingDetails));
        private ICommand? _fillFindingDetailsWithAiCommand;

        public ICommand FillCommentsWithAiCommand => _fillCommentsWithAiCommand ??= new Command(async () =>
            await FillFieldWithAiAsync(AiTargetComments));
        private ICommand? _fillCommentsWithAiCommand;

        private string? _aiProgressText;
        public string? AiProgressText
        {
            get => _aiProgressText;
            set => SetProperty(ref _aiProgressText, value);
        }

        private CancellationTokenSource? _bulkFillCts;

        /// <summary>
        /// Cancel only signals the token. The bulk run itself clears the busy flags in its finally.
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
        /// With no stored choice, both targets fall back to the built-in not-a-finding prompt.
        /// </summary>
        public string GetLinkedPromptId(string target) => Preferences.Get(PromptKeyFor(target), "builtin-not-a-finding");
        public void SetLinkedPromptId(string target, string promptId) => Preferences.Set(PromptKeyFor(target), promptId);

        /// <summary>
        /// Every target except Comments maps to the Finding Details key.
        /// </summary>
        private static string PromptKeyFor(string target) => target == AiTargetComments ? CommentsPromptKey : FindingDetailsPromptKey;

        public Task FillFieldWithAiAsync(string target)
        {
            var promptId = GetLinkedPromptId(target);
            // Status-based override only applies to the Finding Details target.
            if (target == AiTargetFindingDetails && Preferences.Get(AutoFillOnStatusKey, false))
            {
                var selected = FindSelectedGridItem();
                // When no row is selected, the switch yields null and the linked prompt is kept.
                // Statuses other than the three listed also keep it.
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
        /// rendered for the row and sent to the LLM; the response is written to the field and the row.
        /// </summary>
        public async Task FillFieldWithPromptAsync(string target, string promptId)
        {
            // Re-entry guard. The flag is set only after the checks below pass, and the finally
            // clears it on every path, including the early returns.
            if (IsAiFilling) return;
            try
            {
                if (!_llmService.IsReady) { await ShowAiAlertAsync("AI is not connected. Open AI Settings to connect."); return; }
                var item = FindSelectedGridItem();
                if (item == null) { await ShowAiAlertAsync("Select a check first."); return; }

                // Callers already resolved the per-target preference (or the status override), so we
                // just need the named prompt.
                var prompt = _aiPromptStore.FindById(promptId) ?? _aiPromptStore.Prompts.FirstOrDefault();
                if (prompt == null) { await ShowAiAlertAsync("No prompts defined. Add one on the AI Settings page."); return; }

                IsAiFilling = true;
                AiProgressText = $"Generating {(target == AiTargetComments ? AiTargetComments : "Finding Details")}...";
                var rendered = AiPromptRenderer.Render(prompt.Template, item);
                var response = (await _llmService.SendPromptAsync(rendered)).Trim();
                // An early return here still runs the finally, so the buttons are re-enabled.
                if (string.IsNullOrWhiteSpace(response)) { await ShowAiAlertAsync("The model returned an empty response."); return; }

                // The text is written to both the editor property and the grid row, so the two
                // stay in step.
                if (target == AiTargetComments) { Comments = response; item.FindingComments = response; }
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
            // A fill already in progress also blocks auto-fill, so two requests never race for the
            // same field.
            if (_suppressAiAutoFill || IsAiFilling) return;
            // Guard against spurious PropertyChanged that fires in the first updates to the fields right after a new row
            // is selected
            if (DateTime.UtcNow - _lastSelectionChangeUtc < SelectionSettleWindow) return;
            if (!_llmService.IsReady || !Preferences.Get(AutoFillOnStatusKey, false)) return;
            var promptId = status switch
            {
                "Not A Finding" => Preferences.Get(StatusNotAFindingPromptKey, "builtin-not-a-finding"),
                "Open" => Preferences.Get(StatusOpenPromptKey, "builtin-open-finding"),
                "Not Applicable" => Preferences.Get(StatusNotApplicablePromptKey, "builtin-not-applicable"),
                _ => null
            };
            if (promptId == null) return;
            // The task is deliberately not awaited. FillFieldWithPromptAsync catches its own
            // exceptions and shows them as an alert.
            _ = FillFieldWithPromptAsync(AiTargetFindingDetails, promptId);
        }

        /// <summary>
        /// Selection is matched by vuln id, ignoring case. The result is null when nothing is
        /// selected or the id is no longer in the grid.
        /// </summary>
        private GridItemModel? FindSelectedGridItem() =>
            GridItems.FirstOrDefault(i => string.Equals(i.VulnID, _currentSelectedVulnId, StringComparison.OrdinalIgnoreCase));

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
                // The result goes only to the draft note text, so nothing is saved until the user
                // adds the note.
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
            // These checks throw instead of alerting, so the caller shows the message. They run
            // before any UI state is changed.
            var prompt = _aiPromptStore.FindById(promptId)
                ?? throw new InvalidOperationException("The selected prompt no longer exists.");
            if (!_llmService.IsReady)
                throw new InvalidOperationException("AI is not connected. Open AI Settings to connect.");
            string? notesTargetFile = null;
            if (toNotes)
            {
                // The active notes file is used only while it is still in NotesFiles. Otherwise
                // the first open notes file is the target.
                notesTargetFile =
                    ActiveNotesFile != null && NotesFiles.Contains(ActiveNotesFile) ? ActiveNotesFile.FilePath
                    : NotesFiles.FirstOrDefault()?.FilePath;
                if (notesTargetFile == null)
                    throw new InvalidOperationException("No notes file is open. Open or create a notes file first.");
            }
            var rawConcurrency = Preferences.Get(BulkConcurrencyKey, BulkConcurrencyDefault);
            // Example: a stored 0 or a negative value becomes 1, and 12 becomes 8.
            int concurrency = Math.Clamp(rawConcurrency, 1, 8); // also covers defensively-imported 0/negative

            var updates = new ConcurrentBag<FindingUpdate>();
            var noteUpdates = new ConcurrentBag<(string StigId, string Body)>();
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
                using var gate = new SemaphoreSlim(concurrency);
                try
                {
                    // Every id starts a task at once, and the semaphore caps how many are inside
                    // the model call at one time. Example: 20 ids with a concurrency of 4 means at
                    // most 4 requests are in flight and the other 16 wait at the gate. When the
                    // token is cancelled, WhenAll rethrows the cancellation and the outer catch
                    // absorbs it.
                    await Task.WhenAll(vulnIds.Select(async vulnId =>
                    {
                        // The wait sits outside the try on purpose. A wait cancelled here never
                        // took a slot, so it must not reach the Release in the finally; that would
                        // push the count above the cap.
                        await gate.WaitAsync(token);
                        try
                        {
                            // A task can be queued at the gate after Cancel is pressed. Checking
                            // again once it holds a slot lets it stop before it sends a request.
                            token.ThrowIfCancellationRequested();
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
                            var rendered = AiPromptRenderer.Render(prompt.Template, item);
                            // The context block is appended only when fields were requested and
                            // the block has visible text. Otherwise the rendered prompt is sent
                            // unchanged.
                            if (contextFields.Count > 0)
                            {
                                var context = AiPromptRenderer.BuildContextBlock(contextFields, item);
                                if (!string.IsNullOrWhiteSpace(context))
                                    rendered = rendered + "\n\nContext:\n" + context;
                            }
                            // Passing the token lets Cancel stop a request that is already
                            // running. The resulting OperationCanceledException is absorbed
                            // silently below.
                            var response = (await _llmService.SendPromptAsync(rendered, token)).Trim();
                            if (string.IsNullOrWhiteSpace(response))
                            {
                                Interlocked.Increment(ref failed);
                                return;
                            }
                            if (toNotes)
                            {
                                // Notes are written later in the finally, to the file chosen
                                // before the run started.
                                noteUpdates.Add((item.STIGID, response));
                            }
                            else
                            {
                                // Only one of the two text fields is set and the other stays null.
                                // The second argument is always null in this bulk path.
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
                            Interlocked.Increment(ref failed);
                        }
                        finally
                        {
                            // This counts every item that got past the gate, whether it filled,
                            // failed, was skipped or was cancelled, so the progress text reaches N
                            // of N.
                            int done = Interlocked.Increment(ref completed);
                            // Once cancellation is requested, progress updates stop so they don't
                            // overwrite the "Cancelling..." text set by the cancel command.
                            if (!token.IsCancellationRequested)
                                Helpers.UiThread.Post(() => AiProgressText = $"Generating {done} of {vulnIds.Count}...");
                            // This releases the slot taken at the gate. It runs on every path
                            // after a successful wait, so one bad item can't starve the rest.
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
                    // Finding updates are saved in one batch rather than per item. The progress
                    // text says "Saving..." because this can take time after generation finishes.
                    if (!updates.IsEmpty)
                    {
                        AiProgressText = "Saving...";
                        await BulkSaveFindingsAsync(updates.ToList());
                        // The selected row's fields may be among those just saved, so the editor
                        // is reloaded to match.
                        RefreshSelectedItem();
                    }
                    if (!noteUpdates.IsEmpty)
                    {
                        AiProgressText = "Saving...";
                        // The target file cannot be null here. Note results are only collected
                        // when toNotes is set, and that path already threw if no file was found.
                        foreach (var (StigId, Body) in noteUpdates)
                            await _notesService.AddNoteAsync(notesTargetFile!, StigId, Body, prompt.Name);
                    }
                }
                finally
                {
                    IsAiFilling = false;
                    IsBulkAiFilling = false;
                }
            }
            // Filled counts only the generated results. Items stopped by cancellation are in none
            // of the three counts. Example: 10 ids with 6 filled, 1 failed, 2 skipped and 1
            // cancelled returns (6, 1, 2).
            return (updates.Count + noteUpdates.Count, failed, skipped);
        }


        /// <summary>
        /// Alerts are marshalled to the UI thread because callers may reach this from background
        /// continuations.
        /// </summary>
        private static Task ShowAiAlertAsync(string message) =>
            Helpers.UiThread.RunAsync(() => Shell.Current.DisplayAlertAsync("AI Fill", message, "OK"));

        private readonly IAnswerFileService _answerFileService;
        private readonly IDialogService _dialogs;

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
        private DataTable? _checklistDataTable;
        private CKLFileInfo? _loadedFileInfo;
        private ObservableCollection<ChecklistItemModel>? _checklistItems;
        private ObservableCollection<GridItemModel>? _gridItems;
        private string? _filename;
        private string? _filePath;
        private bool _isUpdateChecklistVisible;
        private string? _updateChecklistStatusMessage;
        private string? _selectedFindingsExcelFilePath;
        private string? _selectedFindingsExcelFileName;
        private readonly Dictionary<string, CancellationTokenSource> _hostInfoDebounceTokens;
        private bool _isSelectedItemInPOAM;
        private GridItemModel? _selectedEditGridItem;
        private string? _saveStatus;
        private Color? _saveStatusColor;
        private bool _isBusy;
        private string? _busyText;
        private string? _selectedAssetType;
        private string? _selectedClassification;
        private bool _suppressClassificationSave;
        private ObservableCollection<GridItemModel>? _treeItems;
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
        private string? _currentSelectedVulnId;
        private bool _hostnamePendingRename;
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
        /// The source column is shown only when more than one answer file is open, so answers could
        /// come from either.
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

        private void RefreshAnswerFiles()
        {
            // The active path is captured before Clear, so the same file can be found again among
            // the reloaded entries.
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
            // When the previous file is closed, the first open file becomes active. When none are
            // open, it becomes null.
            ActiveAnswerFile = active ?? AnswerFiles.FirstOrDefault();

            OnPropertyChanged(nameof(HasAnswerFiles));
            OnPropertyChanged(nameof(HasNoAnswerFiles));
            OnPropertyChanged(nameof(ShowAnswerSource));

            // Re-read the answers and per-row counts for the active file.
            RefreshAnswers();
            RefreshAllAnswerCounts();
        }

        private void RefreshAllAnswerCounts()
        {
            foreach (var grid in GridItems)
            {
                // A row with neither a vuln id nor a rule id shows 0 and is never looked up. If
                // only one id is present, the lookup still runs.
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
    }
}
