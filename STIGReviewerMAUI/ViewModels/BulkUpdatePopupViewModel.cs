/*
 * Backs the bulk update popup. It holds the option lists and the choices each tab binds to, and
 * turns a button press into one of several request events whose args carry those choices. The
 * popup edits nothing itself: a subscriber handles UpdateRequested, FindReplaceRequested,
 * CopyNotesRequested, AiFillRequested or ApplyAnswersRequested and changes the selected items.
 * Apply picks the event by SelectedTabIndex and then raises CloseRequested, except when the AI tab
 * has no valid prompt. A Find & Replace preview is a round trip: PreviewCommand raises
 * FindReplaceRequested with IsPreview set, and the subscriber reports counts back through
 * SetPreviewResult.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace STIGreviewerMAUI.ViewModels
{
    /// <summary>
    /// Args for the Apply/Update event raised by BulkUpdatePopupViewModel.
    /// </summary>
    public class BulkUpdateEventArgs : EventArgs
    {
        /// <summary>
        /// Null means leave the status as it is; OnUpdate maps the "No change" choice to null.
        /// </summary>
        public string? Status { get; set; }
        /// <summary>
        /// Carries the raw TextUpdateOptions choice, so "No change" arrives as that string rather
        /// than null, and FindingDetailsText is sent whatever the action is; CommentsAction and
        /// CommentsText work the same way.
        /// </summary>
        public string FindingDetailsAction { get; set; }
        public string? FindingDetailsText { get; set; }
        public string CommentsAction { get; set; }
        public string? CommentsText { get; set; }
        /// <summary>
        /// Null when "No copy" is chosen, otherwise one of the CopyDetailsToComments or
        /// CopyCommentsToDetails constants.
        /// </summary>
        public string? CopyAction { get; set; }
    }

    /// <summary>
    /// Args for Find & Replace operations in BulkUpdatePopupViewModel.
    /// </summary>
    public class FindReplaceEventArgs : EventArgs
    {
        public string Field { get; set; } = string.Empty;
        public string FindText { get; set; } = string.Empty;
        public string ReplaceText { get; set; } = string.Empty;
        public bool IsCaseSensitive { get; set; }
        /// <summary>
        /// Set only by OnPreview; the request raised from Apply leaves it false.
        /// </summary>
        public bool IsPreview { get; set; }
    }

    /// <summary>
    /// Args for the Fill from Answer File operation.
    /// </summary>
    public class ApplyAnswersEventArgs : EventArgs
    {
        /// <summary>
        /// These defaults match the view model's initial choices; OnApply overwrites all three from
        /// the Answer File tab.
        /// </summary>
        public string AnswerKey { get; set; } = "DEFAULT";
        public string CommentMode { get; set; } = "Append";
        public bool IncludeValidationCode { get; set; }
    }

    /// <summary>
    /// Args for the Copy Notes operation.
    /// </summary>
    public class CopyNotesEventArgs : EventArgs
    {
        /// <summary>
        /// False means the notes go to Finding Details; OnApply sets it only when the target is
        /// exactly "Comments".
        /// </summary>
        public bool ToComments { get; set; }
        public string Mode { get; set; } = "Append";
        public bool MostRecentOnly { get; set; }
    }

    /// <summary>
    /// Args for the Bulk AI Fill operation.
    /// </summary>
    public class AiBulkFillEventArgs : EventArgs
    {
        /// <summary>
        /// When both flags are false, the target is Finding Details; OnApply sets at most one of
        /// them from AiTargetField.
        /// </summary>
        public bool ToComments { get; set; }
        public bool ToNotes { get; set; }
        public string PromptId { get; set; } = string.Empty;
        /// <summary>
        /// Holds the Token of each selected AiContextFieldOption in the order of AiContextFields,
        /// for example ["CheckText", "Severity"].
        /// </summary>
        public List<string> ContextFields { get; set; } = [];
    }

    /// <summary>
    /// One checkbox entry on the AI tab: DisplayName is what the user sees, and Token is what goes
    /// into AiBulkFillEventArgs.ContextFields.
    /// </summary>
    public class AiContextFieldOption
    {
        public AiContextFieldOption(string displayName, string token, bool isSelected = false)
        {
            DisplayName = displayName;
            Token = token;
            IsSelected = isSelected;
        }

        public string DisplayName { get; }
        public string Token { get; }
        /// <summary>
        /// A plain auto property with no change notification; OnApply reads it when it builds the
        /// AI request.
        /// </summary>
        public bool IsSelected { get; set; }
    }

    /// <summary>
    /// ViewModel for the Bulk Update popup dialog.
    /// Supports Update, Find & Replace, Fill from Answer File, and Copy Notes tabs.
    /// </summary>
    public class BulkUpdatePopupViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Shown in CopyOptions and passed through CopyAction unchanged, so a handler can compare
        /// against these constants instead of repeating the text.
        /// </summary>
        public const string CopyDetailsToComments = "Copy Details → Comments";
        public const string CopyCommentsToDetails = "Copy Comments → Details";

        /// <summary>
        /// selectedCount only shapes the header: 1 gives "Bulk Update (1 item)", while 0 or 3 give
        /// "(0 items)" or "(3 items)". Each option list built below starts with the same string as
        /// the initial value of the property bound to it.
        /// </summary>
        public BulkUpdatePopupViewModel(int selectedCount)
        {
            _selectedCount = selectedCount;
            HeaderText = $"Bulk Update ({selectedCount} item{(selectedCount != 1 ? "s" : "")})";

            // These strings are compared literally later: "No change" becomes a null Status in
            // OnUpdate, and the other texts are passed on as they are.
            StatusOptions = new ObservableCollection<string>
            {
                "No change",
                "Not Reviewed",
                "Open",
                "Not A Finding",
                "Not Applicable",
            };

            TextUpdateOptions = new ObservableCollection<string>
            {
                "No change",
                "Replace",
                "Append",
                "Prepend",
            };

            CopyOptions = new ObservableCollection<string>
            {
                "No copy",
                CopyDetailsToComments,
                CopyCommentsToDetails,
            };

            SearchFieldOptions = new ObservableCollection<string>
            {
                "Finding Details",
                "Comments",
            };

            NotesTargetOptions = new ObservableCollection<string>
            {
                "Finding Details",
                "Comments",
            };

            NotesModeOptions = new ObservableCollection<string>
            {
                "Append",
                "Prepend",
                "Replace",
            };

            NotesScopeOptions = new ObservableCollection<string>
            {
                "All notes",
                "Most recent only",
            };

            // A one-entry placeholder until SetAnswerKeys replaces the list.
            AnswerKeyOptions = new ObservableCollection<string> { "DEFAULT" };

            AnswerCommentModeOptions = new ObservableCollection<string>
            {
                "Append",
                "Prepend",
                "Replace",
            };

            AiTargetOptions = new ObservableCollection<string>
            {
                "Finding Details",
                "Comments",
                "Notes",
            };

            // Check Text is the only field selected by default, so an untouched AI tab sends
            // ContextFields ["CheckText"].
            AiContextFields = new ObservableCollection<AiContextFieldOption>
            {
                new AiContextFieldOption("Check Text", "CheckText", isSelected: true),
                new AiContextFieldOption("Discussion", "Discussion"),
                new AiContextFieldOption("Fix Text", "FixText"),
                new AiContextFieldOption("Rule Title", "Title"),
                new AiContextFieldOption("Vuln ID", "VulnID"),
                new AiContextFieldOption("Rule ID", "RuleID"),
                new AiContextFieldOption("STIG ID", "StigID"),
                new AiContextFieldOption("Severity", "Severity"),
                new AiContextFieldOption("Status", "Status"),
                new AiContextFieldOption("CCI", "CCI"),
                new AiContextFieldOption("Current Finding Details", "FindingDetails"),
                new AiContextFieldOption("Current Comments", "Comments"),
                new AiContextFieldOption("Notes", "Notes"),
            };

            // UpdateCommand always sends the Update tab's choices, while ApplyCommand first looks
            // at SelectedTabIndex.
            CancelCommand = new Command(OnCancel);
            UpdateCommand = new Command(OnUpdate);
            ApplyCommand = new Command(OnApply);
            PreviewCommand = new Command(OnPreview);
        }

        public string HeaderText { get; }

        // ── Collections ───────────────────────────────────────────────────────

        public ObservableCollection<string> StatusOptions { get; }
        public ObservableCollection<string> TextUpdateOptions { get; }
        public ObservableCollection<string> CopyOptions { get; }
        public ObservableCollection<string> SearchFieldOptions { get; }
        public ObservableCollection<string> NotesTargetOptions { get; }
        public ObservableCollection<string> NotesModeOptions { get; }
        public ObservableCollection<string> NotesScopeOptions { get; }

        // ── AI tab ───────────────────────────────────────────────────────────

        private int _selectedTabIndex;
        /// <summary>
        /// Drives OnApply: 1 is Find &amp; Replace, 2 Copy Notes, 3 AI fill and 4 the answer file;
        /// 0 or any other value takes the Update path.
        /// </summary>
        public int SelectedTabIndex { get => _selectedTabIndex; set => SetProperty(ref _selectedTabIndex, value); }

        private bool _showAiTab;
        public bool ShowAiTab { get => _showAiTab; set => SetProperty(ref _showAiTab, value); }

        public event EventHandler<AiBulkFillEventArgs>? AiFillRequested;

        public ObservableCollection<string> AiTargetOptions { get; }

        private string _aiTargetField = "Finding Details";
        public string AiTargetField { get => _aiTargetField; set => SetProperty(ref _aiTargetField, value); }

        public ObservableCollection<string> AiPromptNames { get; } = [];
        /// <summary>
        /// Parallel to AiPromptNames: the id at position i belongs to the name at position i, and
        /// OnApply reads the id at SelectedAiPromptIndex.
        /// </summary>
        private readonly List<string> _aiPromptIds = [];

        /// <summary>
        /// -1 means no prompt is chosen.
        /// </summary>
        private int _selectedAiPromptIndex = -1;
        /// <summary>
        /// The chosen prompt's position in <see cref="AiPromptNames"/>, since two prompts may share a name.
        /// </summary>
        public int SelectedAiPromptIndex { get => _selectedAiPromptIndex; set => SetProperty(ref _selectedAiPromptIndex, value); }

        /// <summary>
        /// The names and ids are rebuilt together, in the same order. A duplicate name appears twice
        /// in the list, each with its own id.
        /// </summary>
        public void SetAiPrompts(IEnumerable<(string Id, string Name)> prompts)
        {
            // Both lists are cleared before refilling so their positions stay aligned.
            AiPromptNames.Clear();
            _aiPromptIds.Clear();
            // Given [("a","Scan"), ("b","Scan")], the name list shows Scan twice, and index 1
            // resolves to id "b".
            foreach (var (id, name) in prompts)
            {
                AiPromptNames.Add(name);
                _aiPromptIds.Add(id);
            }
            // An existing selection is kept. Only no selection takes the first prompt, and it
            // stays none when no prompts are given.
            if (SelectedAiPromptIndex < 0 && AiPromptNames.Count > 0) SelectedAiPromptIndex = 0;
        }

        public ObservableCollection<AiContextFieldOption> AiContextFields { get; }

        // ── Notes tab ─────────────────────────────────────────────────────────

        private string _notesTargetField = "Finding Details";
        /// <summary>
        /// OnApply treats only the exact text "Comments" as Comments; any other value sends the
        /// notes to Finding Details.
        /// </summary>
        public string NotesTargetField { get => _notesTargetField; set => SetProperty(ref _notesTargetField, value); }

        private string _notesCopyMode = "Append";
        public string NotesCopyMode { get => _notesCopyMode; set => SetProperty(ref _notesCopyMode, value); }

        private string _notesScope = "All notes";
        /// <summary>
        /// Compared with the exact text "Most recent only"; any other value means all notes.
        /// </summary>
        public string NotesScope { get => _notesScope; set => SetProperty(ref _notesScope, value); }

        public event EventHandler<CopyNotesEventArgs>? CopyNotesRequested;

        // ── Answer File tab ───────────────────────────────────────────────────

        public ObservableCollection<string> AnswerKeyOptions { get; }
        public ObservableCollection<string> AnswerCommentModeOptions { get; }

        private bool _showAnswerFileTab;
        public bool ShowAnswerFileTab
        {
            get => _showAnswerFileTab;
            set => SetProperty(ref _showAnswerFileTab, value);
        }

        private string _answerKey = "DEFAULT";
        public string AnswerKey
        {
            get => _answerKey;
            set => SetProperty(ref _answerKey, value);
        }

        private string _answerCommentMode = "Append";
        public string AnswerCommentMode
        {
            get => _answerCommentMode;
            set => SetProperty(ref _answerCommentMode, value);
        }

        private bool _includeValidationCodeAnswers;
        public bool IncludeValidationCodeAnswers
        {
            get => _includeValidationCodeAnswers;
            set => SetProperty(ref _includeValidationCodeAnswers, value);
        }

        public event EventHandler<ApplyAnswersEventArgs>? ApplyAnswersRequested;

        /// <summary>
        /// Replaces the key list and resets AnswerKey: "DEFAULT" is chosen when present, otherwise
        /// the first key. Keys ["A","B"] give AnswerKey "A"; no keys give the one-item list
        /// ["DEFAULT"] with AnswerKey "DEFAULT", so the picker is never empty. Duplicate keys are
        /// added as they come.
        /// </summary>
        public void SetAnswerKeys(IEnumerable<string> keys)
        {
            AnswerKeyOptions.Clear();
            foreach (var key in keys) AnswerKeyOptions.Add(key);
            if (AnswerKeyOptions.Count == 0) AnswerKeyOptions.Add("DEFAULT");
            AnswerKey = AnswerKeyOptions.Contains("DEFAULT") ? "DEFAULT" : AnswerKeyOptions[0];
        }

        // ── Update tab bindable properties ────────────────────────────────────

        private string _selectedStatus = "No change";
        public string SelectedStatus
        {
            get => _selectedStatus;
            set => SetProperty(ref _selectedStatus, value);
        }

        private string _findingDetailsAction = "No change";
        public string FindingDetailsAction
        {
            get => _findingDetailsAction;
            set => SetProperty(ref _findingDetailsAction, value);
        }

        private string _commentsAction = "No change";
        public string CommentsAction
        {
            get => _commentsAction;
            set => SetProperty(ref _commentsAction, value);
        }

        private string _findingDetailsText = string.Empty;
        public string FindingDetailsText
        {
            get => _findingDetailsText;
            set => SetProperty(ref _findingDetailsText, value);
        }

        private string _commentsText = string.Empty;
        public string CommentsText
        {
            get => _commentsText;
            set => SetProperty(ref _commentsText, value);
        }

        private string _copyAction = "No copy";
        public string CopyAction
        {
            get => _copyAction;
            set => SetProperty(ref _copyAction, value);
        }

        // ── Find & Replace tab bindable properties ────────────────────────────

        private string _selectedSearchField = "Finding Details";
        /// <summary>
        /// Changing the search field, the find text or case sensitivity clears the preview, because
        /// the old match counts no longer describe the search. The clearing runs only when
        /// SetProperty reports a real change, so setting the same value keeps the preview.
        /// </summary>
        public string SelectedSearchField
        {
            get => _selectedSearchField;
            set
            {
                if (SetProperty(ref _selectedSearchField, value))
                {
                    HasPreview = false;
                    PreviewText = string.Empty;
                }
            }
        }

        private string _findText = string.Empty;
        public string FindText
        {
            get => _findText;
            set
            {
                if (SetProperty(ref _findText, value))
                {
                    HasPreview = false;
                    PreviewText = string.Empty;
                }
            }
        }

        private string _replaceText = string.Empty;
        public string ReplaceText
        {
            get => _replaceText;
            // Unlike the setters around it, this one leaves any shown preview in place.
            set => SetProperty(ref _replaceText, value);
        }

        private bool _isCaseSensitive;
        public bool IsCaseSensitive
        {
            get => _isCaseSensitive;
            set
            {
                if (SetProperty(ref _isCaseSensitive, value))
                {
                    HasPreview = false;
                    PreviewText = string.Empty;
                }
            }
        }

        private string _previewText = string.Empty;
        public string PreviewText
        {
            get => _previewText;
            set => SetProperty(ref _previewText, value);
        }

        private bool _hasPreview;
        /// <summary>
        /// Shows the preview area: OnPreview and SetPreviewResult set it, and the search setters
        /// clear it.
        /// </summary>
        public bool HasPreview
        {
            get => _hasPreview;
            set => SetProperty(ref _hasPreview, value);
        }

        // ── Shared ───────────────────────────────────────────────────────────

        private int _selectedCount;

        // ── Apply button label ───────────────────────────────────────────────

        public string ApplyButtonText => "Apply";

        // ── Commands ─────────────────────────────────────────────────────────

        public ICommand CancelCommand { get; }
        public ICommand UpdateCommand { get; }
        public ICommand ApplyCommand { get; }
        public ICommand PreviewCommand { get; }

        // ── Events ───────────────────────────────────────────────────────────

        /// <summary>Fired on Apply (Update tab).</summary>
        public event EventHandler<BulkUpdateEventArgs>? UpdateRequested;

        /// <summary>Fired on Find &amp; Replace (preview or replace).</summary>
        public event EventHandler<FindReplaceEventArgs>? FindReplaceRequested;

        /// <summary>Fired when the popup should close.</summary>
        public event EventHandler? CloseRequested;

        // ── Command implementations ───────────────────────────────────────────

        private void OnCancel()
        {
            // Closes without raising any request.
            CloseRequested?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Used both by UpdateCommand and by the default branch of OnApply, so both paths send the
        /// same args and then close.
        /// </summary>
        private void OnUpdate()
        {
            var args = new BulkUpdateEventArgs
            {
                Status = SelectedStatus == "No change" ? null : SelectedStatus,
                FindingDetailsAction = FindingDetailsAction,
                FindingDetailsText = FindingDetailsText,
                CommentsAction = CommentsAction,
                CommentsText = CommentsText,
                CopyAction = CopyAction == "No copy" ? null : CopyAction,
            };
            // Subscribers receive the update request before the close request.
            UpdateRequested?.Invoke(this, args);
            CloseRequested?.Invoke(this, EventArgs.Empty);
        }

        private void OnApply()
        {
            switch (SelectedTabIndex)
            {
                case 1:
                    // Sent without IsPreview, unlike the preview request; the popup closes right
                    // after.
                    FindReplaceRequested?.Invoke(this, new FindReplaceEventArgs
                    {
                        Field = SelectedSearchField,
                        FindText = FindText,
                        ReplaceText = ReplaceText,
                        IsCaseSensitive = IsCaseSensitive,
                    });
                    CloseRequested?.Invoke(this, EventArgs.Empty);
                    break;
                case 2:
                    // The target and scope strings are reduced to two flags here.
                    CopyNotesRequested?.Invoke(this, new CopyNotesEventArgs
                    {
                        ToComments = NotesTargetField == "Comments",
                        Mode = NotesCopyMode,
                        MostRecentOnly = NotesScope == "Most recent only",
                    });
                    CloseRequested?.Invoke(this, EventArgs.Empty);
                    break;
                case 3:
                    // With no selected prompt, or a position past the list, nothing is raised and the
                    // popup stays open.
                    if (SelectedAiPromptIndex < 0 || SelectedAiPromptIndex >= _aiPromptIds.Count)
                        break;
                    // AiTargetField "Notes" gives ToComments false and ToNotes true, "Comments"
                    // gives the reverse, and "Finding Details" gives both false.
                    AiFillRequested?.Invoke(this, new AiBulkFillEventArgs
                    {
                        ToComments = AiTargetField == "Comments",
                        ToNotes = AiTargetField == "Notes",
                        PromptId = _aiPromptIds[SelectedAiPromptIndex],
                        ContextFields = AiContextFields.Where(f => f.IsSelected).Select(f => f.Token).ToList(),
                    });
                    CloseRequested?.Invoke(this, EventArgs.Empty);
                    break;
                case 4:
                    // The key and comment mode are passed as the chosen strings.
                    ApplyAnswersRequested?.Invoke(this, new ApplyAnswersEventArgs
                    {
                        AnswerKey = AnswerKey,
                        CommentMode = AnswerCommentMode,
                        IncludeValidationCode = IncludeValidationCodeAnswers
                    });
                    CloseRequested?.Invoke(this, EventArgs.Empty);
                    break;
                default:
                    // Index 0, or any index not listed above, goes through the Update path, which
                    // raises its own close.
                    OnUpdate();
                    break;
            }
        }

        private void OnPreview()
        {
            // Whitespace-only find text counts as empty: the popup shows a message and raises no
            // event.
            if (string.IsNullOrWhiteSpace(FindText))
            {
                PreviewText = "Please enter text to find.";
                HasPreview = true;
                return;
            }

            var args = new FindReplaceEventArgs
            {
                Field = SelectedSearchField,
                FindText = FindText,
                ReplaceText = ReplaceText,
                IsCaseSensitive = IsCaseSensitive,
                IsPreview = true,
            };
            // The page handles this event to compute results; page calls SetPreviewResult.
            FindReplaceRequested?.Invoke(this, args);
        }

        /// <summary>Called by the page after computing preview results.</summary>
        public void SetPreviewResult(int matchCount, int itemCount)
        {
            // matchCount 1 and itemCount 1 give "Found 1 match in 1 item.", and 5 and 2 give
            // "Found 5 matches in 2 items."; zero matches ignores itemCount.
            if (matchCount == 0)
                PreviewText = "No matches found.";
            else
                PreviewText = $"Found {matchCount} match{(matchCount != 1 ? "es" : "")} in {itemCount} item{(itemCount != 1 ? "s" : "")}.";

            HasPreview = true;
        }

        // ── INotifyPropertyChanged ────────────────────────────────────────────

        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Returns false and raises nothing when the new value equals the old one by
        /// EqualityComparer&lt;T&gt;.Default, which compares strings ordinally. The Find &amp;
        /// Replace setters rely on this return value to clear the preview only on a real change.
        /// CallerMemberName fills in the calling property's name.
        /// </summary>
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;
            field = value;
            // The field is assigned before the notification, so listeners read the new value.
            OnPropertyChanged(propertyName);
            return true;
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            // Raises PropertyChanged for one property name; the virtual method lets a subclass
            // hook every notification.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
