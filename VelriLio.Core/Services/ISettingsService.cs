namespace VelriLio.Core.Services;

/// <summary>
/// Service for managing application settings
/// </summary>
public interface ISettingsService
{
    /// <summary>
    /// Gets or sets the default classification for new checklists
    /// </summary>
    string DefaultClassification { get; set; }

    /// <summary>
    /// Gets or sets the STIG library folder path
    /// </summary>
    string STIGLibraryPath { get; set; }

    /// <summary>
    /// Gets or sets whether to ask for host info when creating blank checklists
    /// </summary>
    bool AskForHostInfo { get; set; }

    /// <summary>
    /// Gets or sets whether to automatically load newly created checklists
    /// </summary>
    bool LoadNewChecklistsOnCreation { get; set; }

    /// <summary>
    /// Gets or sets the default checklist type (.ckl or .cklb)
    /// </summary>
    string ChecklistType { get; set; }

    /// <summary>
    /// Gets or sets the auto-create folder path
    /// </summary>
    string AutoCreatePath { get; set; }

    /// <summary>
    /// Gets or sets the last used folder path for dialog sessions (file pickers, folder pickers, open dialogs)
    /// </summary>
    string LastDialogFolderPath { get; set; }

    /// <summary>
    /// Gets or sets the path to the stigrevisions.xlsx file
    /// </summary>
    string STIGRevisionsFilePath { get; set; }

    /// <summary>
    /// Gets or sets list of recently opened notes files
    /// </summary>
    List<string> NotesFilePaths { get; set; }

    /// <summary>
    /// Gets or sets list of recently opened answer files
    /// </summary>
    List<string> AnswerFilePaths { get; set; }

    /// <summary>
    /// Gets or sets whether to require completed Finding Details when the Finding is Open in Percent Complete calculations
    /// </summary>
    bool RequireCompletedFindingDetailsInPercentComplete { get; set; }

    /// <summary>
    /// Gets or sets whether to require Hostname field in Host Information
    /// </summary>
    bool RequireHostnameInHostInfo { get; set; }

    /// <summary>
    /// Gets or sets whether to require IP Address field in Host Information
    /// </summary>
    bool RequireIPAddressInHostInfo { get; set; }

    /// <summary>
    /// Gets or sets whether to require MAC Address field in Host Information
    /// </summary>
    bool RequireMACAddressInHostInfo { get; set; }

    /// <summary>
    /// Gets or sets whether to require FQDN field in Host Information
    /// </summary>
    bool RequireFQDNInHostInfo { get; set; }

    /// <summary>
    /// Gets or sets whether to ensure Hostname is in filename when saving
    /// </summary>
    bool EnsureHostnameInFilename { get; set; }

    /// <summary>
    /// Gets or sets whether to use Severity Override field in Percent Complete calculations
    /// </summary>
    bool UseSeverityOverride { get; set; }

    /// <summary>
    /// Gets or sets whether to report Severity Overrides as Issues in Percent Complete calculations
    /// </summary>
    bool ReportSeverityOverrideAsIssue { get; set; }

    /// <summary>
    /// Gets or sets whether to show result classification
    /// </summary>
    bool ShowResultClassification { get; set; }

    /// <summary>
    /// Gets or sets the eMASS URL for deep links
    /// </summary>
    string eMASSURL { get; set; }

    /// <summary>
    /// Gets or sets the list of classification options
    /// </summary>
    List<string> ClassificationValues { get; set; }

    /// <summary>
    /// Gets or sets whether to import STIG status from CKL
    /// </summary>
    bool ImportCKLStatus { get; set; }

    /// <summary>
    /// Gets or sets whether to import Open status from CKL
    /// </summary>
    bool ImportCKLStatusOpen { get; set; }

    /// <summary>
    /// Gets or sets whether to import Not a Finding status from CKL
    /// </summary>
    bool ImportCKLStatusNotAFinding { get; set; }

    /// <summary>
    /// Gets or sets whether to import Not Applicable status from CKL
    /// </summary>
    bool ImportCKLStatusNotApplicable { get; set; }

    /// <summary>
    /// Gets or sets whether to import Not Reviewed status from CKL
    /// </summary>
    bool ImportCKLStatusNotReviewed { get; set; }

    /// <summary>
    /// Gets or sets whether to import Finding Details from CKL
    /// </summary>
    bool ImportCKLFindingDetails { get; set; }

    /// <summary>
    /// Gets or sets the Finding Details import mode
    /// </summary>
    int ImportCKLFindingDetailsMode { get; set; }

    /// <summary>
    /// Gets or sets whether to import Comments from CKL
    /// </summary>
    bool ImportCKLComments { get; set; }

    /// <summary>
    /// Gets or sets the Comments import mode
    /// </summary>
    int ImportCKLCommentsMode { get; set; }

    /// <summary>
    /// Gets or sets whether to update CKL Open status
    /// </summary>
    bool UpdateCKLOpen { get; set; }

    /// <summary>
    /// Gets or sets whether to update CKL Not a Finding status
    /// </summary>
    bool UpdateCKLNotAFinding { get; set; }

    /// <summary>
    /// Gets or sets whether to update CKL Not Applicable status
    /// </summary>
    bool UpdateCKLNotApplicable { get; set; }

    /// <summary>
    /// Gets or sets whether to update CKL Not Reviewed status
    /// </summary>
    bool UpdateCKLNotReviewed { get; set; }

    /// <summary>
    /// Gets or sets whether to import SCAP Test Results
    /// </summary>
    bool ImportScapTestResult { get; set; }

    /// <summary>
    /// Gets or sets the destination field for imported SCAP Test Results
    /// </summary>
    string ImportScapTestResultDestination { get; set; }

    /// <summary>
    /// Gets or sets the SCAP Test Results import mode
    /// </summary>
    int ImportScapTestResultMode { get; set; }

    /// <summary>
    /// Gets or sets whether to import SCAP Tool Results
    /// </summary>
    bool ImportScapToolResult { get; set; }

    /// <summary>
    /// Gets or sets the destination field for imported SCAP Tool Results
    /// </summary>
    string ImportScapToolResultDestination { get; set; }

    /// <summary>
    /// Gets or sets the SCAP Tool Results import mode
    /// </summary>
    int ImportScapToolResultMode { get; set; }
}
