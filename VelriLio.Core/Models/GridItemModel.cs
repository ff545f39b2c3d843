/*
 * Holds one grid row as bindable observable properties: asset and host fields, STIG rule columns,
 * expander state and file metadata. Edits to Status, FindingDetails and FindingComments are passed
 * to the owner through three Action callbacks, keyed by the row's VulnID. These callbacks fire
 * only after the owner sets IsInitializing to false, so values loaded in bulk raise nothing. The
 * chevron strings and the inverse Active flags are derived, and the change hooks below re-announce
 * them. Clone copies the row's data with selection cleared, and leaves the callbacks, DataTable
 * and the initialization gate at their defaults.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace VelriLio.Core.Models;

public partial class GridItemModel : ObservableObject, ICloneable, ISelectableItem {
    /// <summary>
    /// Starts true so that every property set in an object initializer or during loading skips the
    /// edit callbacks; the owner must set it to false once the row is filled, or edits are never
    /// reported.
    /// </summary>
    public bool IsInitializing { get; set; } = true;

    #region Grid-Specific Properties

    /// <summary>
    /// Each [ObservableProperty] partial property gets a toolkit-generated body that raises
    /// PropertyChanged and then calls any matching partial On…Changed hook, but only when the new
    /// value differs from the stored one.
    /// </summary>
    [ObservableProperty]
    public partial bool IsSelected { get; set; } = false;
    [ObservableProperty]
    public partial int NotesCount { get; set; } = 0;
    [ObservableProperty]
    public partial string NotesText { get; set; } = null!;
    [ObservableProperty]
    public partial int AnswersCount { get; set; } = 0;
    [ObservableProperty]
    public partial decimal PercentComplete { get; set; } = 0;
    [ObservableProperty]
    public partial bool UpdatedSTIGVersionAvailable { get; set; } = false;
    #endregion

    #region Computer Properties

    [ObservableProperty]
    public partial string? Hostname { get; set; }

    [ObservableProperty]
    public partial string? HostIP { get; set; }

    [ObservableProperty]
    public partial string? HostMAC { get; set; }

    [ObservableProperty]
    public partial string? HostFQDN { get; set; }

    [ObservableProperty]
    public partial string? WebSiteOrDBInstance { get; set; }

    [ObservableProperty]
    public partial string? TargetComment { get; set; }

    [ObservableProperty]
    public partial string? AssetType { get; set; }

    [ObservableProperty]
    public partial string? TechnologyArea { get; set; }

    [ObservableProperty]
    public partial bool IsWebOrDatabase { get; set; }

    [ObservableProperty]
    public partial string? Title { get; set; }

    [ObservableProperty]
    public partial string? Version { get; set; }

    [ObservableProperty]
    public partial string? Release { get; set; }

    [ObservableProperty]
    public partial string? STIGReleaseDate { get; set; }

    [ObservableProperty]
    public partial string? STIGID { get; set; }

    [ObservableProperty]
    public partial string? STIGFilename { get; set; }

    [ObservableProperty]
    public partial string? FileName { get; set; }

    [ObservableProperty]
    public partial string? FilenamePath { get; set; }

    [ObservableProperty]
    public partial string? Classification { get; set; }

    [ObservableProperty]
    public partial string? FileModifiedDate { get; set; }

    [ObservableProperty]
    public partial int DuplicateGroupColorIndex { get; set; } = -1;

    [ObservableProperty]
    public partial bool IsAlternateRow { get; set; } = false;

    [ObservableProperty]
    public partial int SeverityOverrideCount { get; set; } = 0;

    [ObservableProperty]
    public partial int OpenCatI { get; set; } = 0;

    [ObservableProperty]
    public partial int OpenCatII { get; set; } = 0;

    [ObservableProperty]
    public partial int OpenCatIII { get; set; } = 0;

    [ObservableProperty]
    public partial string? IntegrityIssues { get; set; }

    #endregion

    #region STIG-Specific Columns

    [ObservableProperty]
    public partial string? VulnID { get; set; }
    
    [ObservableProperty]
    public partial string? Severity { get; set; }

    [ObservableProperty]
    public partial string? RuleID { get; set; }

    [ObservableProperty]
    public partial string? Source { get; set; }

    [ObservableProperty]
    public partial string? Discussion { get; set; }

    [ObservableProperty]
    public partial string? Check { get; set; }

    [ObservableProperty]
    public partial string? Fix { get; set; }

    [ObservableProperty]
    public partial string? Status { get; set; }

    [ObservableProperty]
    public partial string? FindingDetails { get; set; }

    [ObservableProperty]
    public partial string? FindingComments { get; set; }

    [ObservableProperty]
    public partial string? CCI { get; set; }

    [ObservableProperty]
    public partial string? ControlFamily { get; set; }

    [ObservableProperty]
    public partial string? Control { get; set; }

    [ObservableProperty]
    public partial string? AP { get; set; }

    [ObservableProperty]
    public partial string? Rev4AP { get; set; }

    [ObservableProperty]
    public partial string? Revision { get; set; }

    [ObservableProperty]
    public partial string? IneMassPOAM { get; set; }

    #endregion

    #region AP/CCI Tree Expansion State

    [ObservableProperty]
    public partial bool IsTreeExpanded { get; set; } = false;

    /// <summary>
    /// Has no backing field of its own, so the grid only refreshes it because
    /// OnIsTreeExpandedChanged raises PropertyChanged for this name.
    /// </summary>
    public string TreeChevron => IsTreeExpanded ? "▼" : "▶";

    #endregion

    #region Records Expander State

    [ObservableProperty]
    public partial bool IsDetailsExpanded { get; set; } = false;
    public string DetailsChevron => IsDetailsExpanded ? "▼" : "▶";

    [ObservableProperty]
    public partial bool IsStatusExpanded { get; set; } = true;
    public string StatusChevron => IsStatusExpanded ? "▼" : "▶";
    [ObservableProperty]
    public partial bool IsNotesExpanded { get; set; } = true;
    public string NotesChevron => IsNotesExpanded ? "▼" : "▶";
    [ObservableProperty]
    public partial bool IsAnswersExpanded { get; set; } = true;
    public string AnswersChevron => IsAnswersExpanded ? "▼" : "▶";
    [ObservableProperty]
    public partial bool IsAnswersActive { get; set; } = false;
    /// <summary>
    /// Exists so bindings can use the negated flag without a converter; OnIsAnswersActiveChanged
    /// keeps it notified, and IsNotesInactive works the same way through OnIsNotesActiveChanged.
    /// </summary>
    public bool IsAnswersInactive => !IsAnswersActive;
    [ObservableProperty]
    public partial bool IsNotesActive { get; set; } = false;
    public bool IsNotesInactive => !IsNotesActive;

    #endregion

    #region File Metadata Properties

    [ObservableProperty]
    public partial string? FilePath { get; set; }

    [ObservableProperty]
    public partial string? FileType { get; set; }

    [ObservableProperty]
    public partial string? LoadedDate { get; set; }

    [ObservableProperty]
    public partial int RecordCount { get; set; } = 0;

    #endregion

    #region Edit Callbacks

    /// <summary>
    /// Each callback receives the row's VulnID, which may be null, and the new text; a null
    /// callback means the edit is simply not reported.
    /// </summary>
    public System.Action<string, string>? StatusChangeRequested { get; set; }
    public System.Action<string, string>? FindingDetailsChangeRequested { get; set; }
    public System.Action<string, string>? FindingCommentsChangeRequested { get; set; }

    /// <summary>
    /// Uses the two-argument hook form because the old value is needed to tell a first assignment
    /// apart from a real edit.
    /// </summary>
    partial void OnStatusChanged(string? oldValue, string? newValue) {
        if (IsInitializing)
            return;
        // Skips a change from null or empty to a value, and a clear to empty, so only a switch
        // between two non-empty statuses is reported; for example, null→"Open" is silent while
        // "Open"→"NotAFinding" invokes StatusChangeRequested with the new status.
        if (string.IsNullOrEmpty(oldValue) || string.IsNullOrEmpty(newValue))
            return;
        StatusChangeRequested?.Invoke(VulnID, newValue);
    }

    /// <summary>
    /// Unlike Status, this callback has no empty check, so clearing the details after
    /// initialization still reports a null or empty value.
    /// </summary>
    partial void OnFindingDetailsChanged(string? value) {
        if (!IsInitializing)
            FindingDetailsChangeRequested?.Invoke(VulnID, value);
    }

    /// <summary>
    /// Follows the same rule as FindingDetails: any change after initialization is reported,
    /// including a change to null or empty.
    /// </summary>
    partial void OnFindingCommentsChanged(string? value) {
        if (!IsInitializing)
            FindingCommentsChangeRequested?.Invoke(VulnID, value);
    }

    /// <summary>
    /// Each of these hooks runs only on a real change of its flag and announces the derived chevron
    /// or inverse property, which has no notification of its own.
    /// </summary>
    partial void OnIsTreeExpandedChanged(bool value) => OnPropertyChanged(nameof(TreeChevron));
    partial void OnIsDetailsExpandedChanged(bool value) => OnPropertyChanged(nameof(DetailsChevron));
    partial void OnIsStatusExpandedChanged(bool value) => OnPropertyChanged(nameof(StatusChevron));
    partial void OnIsNotesExpandedChanged(bool value) => OnPropertyChanged(nameof(NotesChevron));
    partial void OnIsAnswersExpandedChanged(bool value) => OnPropertyChanged(nameof(AnswersChevron));

    partial void OnIsAnswersActiveChanged(bool value) => OnPropertyChanged(nameof(IsAnswersInactive));
    partial void OnIsNotesActiveChanged(bool value) => OnPropertyChanged(nameof(IsNotesInactive));

    #endregion

    /// <summary>
    /// The clone below does not copy this property, so a cloned row starts with DataTable null.
    /// </summary>
    [ObservableProperty]
    public partial System.Data.DataTable? DataTable { get; set; }

    /// <summary>
    /// Gives callers a typed copy by casting the result of the explicit ICloneable implementation,
    /// which holds all of the copy logic.
    /// </summary>
    public GridItemModel Clone() => (GridItemModel)((ICloneable)this).Clone();

    /// <summary>
    /// The new instance keeps IsInitializing at its default of true, so assigning Status,
    /// FindingDetails and FindingComments in the initializer invokes no callbacks. The three
    /// callbacks themselves are not copied either, so the clone reports no edits until the owner
    /// sets IsInitializing to false and wires new callbacks.
    /// </summary>
    object ICloneable.Clone() {
        var clone = new GridItemModel {
            // Grid-Specific Properties
            IsSelected = false, // Always start with unselected clone
            NotesCount = NotesCount,
            NotesText = NotesText,
            AnswersCount = AnswersCount,
            PercentComplete = PercentComplete,
            UpdatedSTIGVersionAvailable = UpdatedSTIGVersionAvailable,
            
            // Computer Properties
            Hostname = Hostname,
            HostIP = HostIP,
            HostMAC = HostMAC,
            HostFQDN = HostFQDN,
            WebSiteOrDBInstance = WebSiteOrDBInstance,
            TargetComment = TargetComment,
            AssetType = AssetType,
            TechnologyArea = TechnologyArea,
            IsWebOrDatabase = IsWebOrDatabase,
            Title = Title,
            Version = Version,
            Release = Release,
            STIGReleaseDate = STIGReleaseDate,
            STIGID = STIGID,
            STIGFilename = STIGFilename,
            FileName = FileName,
            FilenamePath = FilenamePath,
            Classification = Classification,
            FileModifiedDate = FileModifiedDate,
            DuplicateGroupColorIndex = DuplicateGroupColorIndex,
            IsAlternateRow = IsAlternateRow,
            SeverityOverrideCount = SeverityOverrideCount,
            OpenCatI = OpenCatI,
            OpenCatII = OpenCatII,
            OpenCatIII = OpenCatIII,
            IntegrityIssues = IntegrityIssues,

            // STIG-Specific Columns
            VulnID = VulnID,
            Severity = Severity,
            RuleID = RuleID,
            Source = Source,
            Discussion = Discussion,
            Check = Check,
            Fix = Fix,
            Status = Status,
            FindingDetails = FindingDetails,
            FindingComments = FindingComments,
            CCI = CCI,
            ControlFamily = ControlFamily,
            Control = Control,
            AP = AP,
            Rev4AP = Rev4AP,
            Revision = Revision,
            IneMassPOAM = IneMassPOAM,

            // AP/CCI Tree Expansion State
            IsTreeExpanded = IsTreeExpanded,

            // Records Expander State
            IsDetailsExpanded = IsDetailsExpanded,
            IsStatusExpanded = IsStatusExpanded,
            IsNotesExpanded = IsNotesExpanded,
            IsAnswersExpanded = IsAnswersExpanded,
            IsAnswersActive = IsAnswersActive,
            IsNotesActive = IsNotesActive,

            // File Metadata
            FilePath = FilePath,
            FileType = FileType,
            LoadedDate = LoadedDate,
            RecordCount = RecordCount
        };
        
        // String properties are copied by reference, which is harmless because strings are
        // immutable; the clone is otherwise independent, so changing its properties does not
        // notify bindings on the source row.
        return clone;
    }
}
