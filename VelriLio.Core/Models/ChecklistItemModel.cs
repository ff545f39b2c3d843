/*
 * Observable model of one checklist rule with two kinds of members. The rule text and identifiers
 * are plain auto-properties that raise no change notifications. The review fields (status,
 * details, comments, classifications, severity override, justification) raise PropertyChanged only
 * when the new value differs, so bound views refresh without redundant events. Severity is
 * derived: its getter merges the override with the original, while its setter stores only the
 * original. The toolkit attributes generate the selection and note-count properties from their
 * fields.
 */
using VelriLio.Core.Xccdf;
using CommunityToolkit.Mvvm.ComponentModel;

namespace VelriLio.Core.Models;

public partial class ChecklistItemModel : ObservableObject, ISelectableItem
{
    public string VulnID { get; set; }
    public string RuleID { get; set; }
    public string STIGID { get; set; }

    public string Title { get; set; }
    public string Discussion { get; set; }
    public string Check { get; set; }
    public string Fix { get; set; }

    public string CCI { get; set; }
    public string ControlFamily { get; set; }

    public string Control { get; set; }
    public string Reference { get; set; }

    public string AP { get; set; }

    public string rev4AP { get; set; }

    private string _revised = string.Empty;
    public string Revised 
    {
        get => _revised;
        set
        {
            // String inequality here is ordinal, so a change in case alone still raises a
            // notification.
            if (_revised != value)
            {
                _revised = value;
                OnPropertyChanged(nameof(Revised));
            }
        }
    }

    //Source of stig "Microsoft", "Defense Information Systems Agency", etc
    public string Source { get; set; }

    /// <summary>
    /// Filled only through the Severity setter and exposed read-only as OriginalSeverity, so an
    /// override never replaces it.
    /// </summary>
    private string _originalSeverity;
    public string OriginalSeverity => _originalSeverity;
    public string Severity
    {
        // With override "low" and original "high" this yields "low (high)"; with a null or empty
        // override it yields just "high".
        get => string.IsNullOrEmpty(_severityOverride) ? _originalSeverity : $"{_severityOverride} ({_originalSeverity})";
        // Writes the original only and raises no notification; the shown text changes only through
        // SeverityOverride or a later original.
        set => _originalSeverity = value;
    }

    /// <summary>
    /// No initializer, so Status is null until first set, unlike the fields further down that start
    /// empty.
    /// </summary>
    private string _status;
    public string Status
    {
        get => _status;
        set
        {
            if (_status != value)
            {
                _status = value;
                OnPropertyChanged(nameof(Status));
            }
        }
    }

    private string _findingDetails;
    public string FindingDetails
    {
        get => _findingDetails;
        set
        {
            if (_findingDetails != value)
            {
                _findingDetails = value;
                OnPropertyChanged(nameof(FindingDetails));
            }
        }
    }

    private string _comments;
    public string Comments
    {
        get => _comments;
        set
        {
            if (_comments != value)
            {
                _comments = value;
                OnPropertyChanged(nameof(Comments));
            }
        }
    }

    /// <summary>
    /// The toolkit generates a public IsSelected property with change notification from this field,
    /// so renaming the field renames the property.
    /// </summary>
    [ObservableProperty]
    private bool isSelected = false;

    [ObservableProperty]
    private int notesCount = 0;

    [ObservableProperty]
    private int answersCount = 0;

    [ObservableProperty]
    private string notesText = string.Empty;

    private string _findingDetailsClassification = string.Empty;
    public string FindingDetailsClassification
    {
        get => _findingDetailsClassification;
        set
        {
            if (_findingDetailsClassification != value)
            {
                _findingDetailsClassification = value;
                OnPropertyChanged(nameof(FindingDetailsClassification));
            }
        }
    }

    private string _commentsClassification = string.Empty;
    public string CommentsClassification
    {
        get => _commentsClassification;
        set
        {
            if (_commentsClassification != value)
            {
                _commentsClassification = value;
                OnPropertyChanged(nameof(CommentsClassification));
            }
        }
    }

    private string _severityOverride = string.Empty;
    public string SeverityOverride
    {
        get => _severityOverride;
        set
        {
            if (_severityOverride != value)
            {
                _severityOverride = value;
                // Severity is raised as well because its getter reads _severityOverride; without
                // it, bound severity text would stay stale after an override.
                OnPropertyChanged(nameof(SeverityOverride));
                OnPropertyChanged(nameof(Severity));
            }
        }
    }

    private string _severityJustification = string.Empty;
    public string SeverityJustification
    {
        get => _severityJustification;
        set
        {
            if (_severityJustification != value)
            {
                _severityJustification = value;
                OnPropertyChanged(nameof(SeverityJustification));
            }
        }
    }

    private string _ineMassPOAM = string.Empty;
    public string IneMassPOAM
    {
        get => _ineMassPOAM;
        set
        {
            if (_ineMassPOAM != value)
            {
                _ineMassPOAM = value;
                OnPropertyChanged(nameof(IneMassPOAM));
            }
        }
    }
}
