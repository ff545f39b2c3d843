/*
 * Holds the settings and data handed back from a checklist import dialog. CKLImportOptions says
 * which statuses and text fields to bring in, where they go and how they merge. CKLUpdateOptions
 * says which statuses to update. CKLImportResult bundles both with the chosen rows.
 */
using STIGreviewerMAUI.Services;
using Sharpnado.MaterialFrame;
using VelriLio.Core.Models;
using Telerik.Maui.Controls;

namespace STIGreviewerMAUI.Views;

public sealed class CKLImportOptions
{
    public bool ImportStatus { get; set; } = false;
    public bool ImportOpen { get; set; } = false;
    public bool ImportNotAFinding { get; set; } = false;
    public bool ImportNotApplicable { get; set; } = false;
    public bool ImportNotReviewed { get; set; } = false;
    public bool ImportFindingDetails { get; set; } = false;
    /// <summary>
    /// The TextMergeMode and ExcelVulnIdType properties have no initializer, so they start at their
    /// enum's zero value.
    /// </summary>
    public TextMergeMode FindingDetailsMode { get; set; }
    public bool ImportComments { get; set; } = false;
    public TextMergeMode CommentsMode { get; set; }
    public ExcelVulnIdType IdType { get; set; }
    public bool IsScapMode { get; set; } = false;
    
    public bool ImportTestResult { get; set; } = false;
    public string TestResultDestination { get; set; } = "Finding Details";
    public TextMergeMode TestResultMode { get; set; }
    
    public bool ImportToolResult { get; set; } = false;
    public string ToolResultDestination { get; set; } = "Comments";
    public TextMergeMode ToolResultMode { get; set; }
}

public sealed class CKLUpdateOptions
{
    public bool UpdateOpen { get; set; } = false;
    public bool UpdateNotAFinding { get; set; } = false;
    public bool UpdateNotApplicable { get; set; } = false;
    public bool UpdateNotReviewed { get; set; } = false;
}

public sealed class CKLImportResult
{
    public bool IsSelectedRowsMode { get; init; }
    /// <summary>
    /// These are init-only and start as new empty instances, so a result built without setting them
    /// never holds null here.
    /// </summary>
    public System.Data.DataTable Rows { get; init; } = new();
    public CKLImportOptions Options { get; init; } = new();
    public CKLUpdateOptions UpdateOptions { get; init; } = new();
}
