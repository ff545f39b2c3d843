/*
 * Holds the state behind the CKL/CKLB import popup and turns the user's choices into a
 * CKLImportResult. LoadOptions copies the saved import settings into the checkboxes and segmented
 * controls, and the grid shows the rows of _sourceTable. The check-box handlers keep _selectedRows
 * and the toolstrip labels in step, and UpdateMatchWarning flags a host name mismatch or Vuln IDs
 * this checklist lacks. Import reads the controls back into option objects, saves them to the
 * settings and completes _tcs with either the checked rows or the whole table. Cancel completes
 * _tcs with null, and neither handler saves anything else.
 */
using System.Data;
using Telerik.Maui.Controls;
using VelriLio.Core.Models;
using VelriLio.Core.Services;

namespace STIGreviewerMAUI.Views;

/// <summary>
/// The import popup's state and handlers: options loaded from and saved to the settings, the
/// preview rows, the row selection, and the result handed back to ShowAsync's caller.
/// </summary>
public partial class ImportCKLCKLBPopup : ContentView
{
    /// <summary>
    /// Completed once, by Import or Cancel; TrySetResult makes a second completion a no-op instead
    /// of an exception.
    /// </summary>
    private TaskCompletionSource<CKLImportResult> _tcs = new();
    /// <summary>
    /// Supplies the row counts for the toolstrip and the warning, and is handed back whole when no
    /// row is checked.
    /// </summary>
    private DataTable _sourceTable = new();
    /// <summary>
    /// Unfiltered rows; BuildPreviewTable copies from it and never changes it.
    /// </summary>
    private DataTable _rawTable = new();
    /// <summary>
    /// Vuln IDs of the open checklist; UpdateMatchWarning compares imported rows against them,
    /// ignoring case.
    /// </summary>
    private IReadOnlyList<string> _currentVulnIds = Array.Empty<string>();
    private string _currentHostname = string.Empty;
    /// <summary>
    /// Host name read from the imported file, compared with _currentHostname after trimming and
    /// ignoring case.
    /// </summary>
    private string _importHostname = string.Empty;
    private ExcelVulnIdType _excelVulnIdType;
    /// <summary>
    /// Rows the user has checked, which must be rows of _sourceTable; an empty set means every row
    /// is imported.
    /// </summary>
    private readonly HashSet<DataRow> _selectedRows = new();
    /// <summary>
    /// In Excel mode, as in SCAP mode, no rows are counted as unmatched.
    /// </summary>
    private bool _isExcelMode;
    private bool _isScapMode;
    /// <summary>
    /// While true, OnImportOptionChanged ignores control events.
    /// </summary>
    private bool _loadingOptions;
    /// <summary>
    /// When null, LoadOptions and SaveOptions do nothing.
    /// </summary>
    private ISettingsService? _settings;
    private RadPopup? _popup;

    public ImportCKLCKLBPopup()
    {
        InitializeComponent();
    }

    /// <summary>SCAP results: the test and tool result options stand in for finding details and comments.</summary>
    public bool IsScapMode { get => _isScapMode; set => _isScapMode = value; }

    /// <summary>
    /// Returns the first argument that has a value that is finite and above zero, else the
    /// fallback: (null, 480, 600) gives 480, and (NaN, -5, 600) gives 600.
    /// </summary>
    private static double FirstFinite(double? first, double? second, double fallback)
    {
        foreach (var v in new[] { first, second })
            if (v is { } d && double.IsFinite(d) && d > 0) return d;
        return fallback;
    }

    /// <summary>
    /// The stored mode integers are used directly as segment indexes, while the destinations are
    /// matched by item text.
    /// </summary>
    private void LoadOptions()
    {
        if (_settings == null) return;
        chkImportStatus.IsChecked = _settings.ImportCKLStatus;
        chkStatusOpen.IsChecked = _settings.ImportCKLStatusOpen;
        chkStatusNotAFinding.IsChecked = _settings.ImportCKLStatusNotAFinding;
        chkStatusNA.IsChecked = _settings.ImportCKLStatusNotApplicable;
        chkStatusNotReviewed.IsChecked = _settings.ImportCKLStatusNotReviewed;
        chkImportFindingDetails.IsChecked = _settings.ImportCKLFindingDetails;
        segFindingDetails.SelectedIndex = _settings.ImportCKLFindingDetailsMode;
        chkImportComments.IsChecked = _settings.ImportCKLComments;
        segComments.SelectedIndex = _settings.ImportCKLCommentsMode;
        chkUpdateOpen.IsChecked = _settings.UpdateCKLOpen;
        chkUpdateNotAFinding.IsChecked = _settings.UpdateCKLNotAFinding;
        chkUpdateNA.IsChecked = _settings.UpdateCKLNotApplicable;
        chkUpdateNotReviewed.IsChecked = _settings.UpdateCKLNotReviewed;
        chkImportTestResult.IsChecked = _settings.ImportScapTestResult;
        // A blank saved destination falls back to "Finding Details" here and to "Comments" for
        // tool results.
        segTestResultDest.SelectedItem = string.IsNullOrEmpty(_settings.ImportScapTestResultDestination) ? "Finding Details" : _settings.ImportScapTestResultDestination;
        segTestResultMode.SelectedIndex = _settings.ImportScapTestResultMode;
        chkImportToolResult.IsChecked = _settings.ImportScapToolResult;
        segToolResultDest.SelectedItem = string.IsNullOrEmpty(_settings.ImportScapToolResultDestination) ? "Comments" : _settings.ImportScapToolResultDestination;
        segToolResultMode.SelectedIndex = _settings.ImportScapToolResultMode;
    }

    /// <summary>
    /// Enum modes are stored as their integer values.
    /// </summary>
    private void SaveOptions(CKLImportOptions o, CKLUpdateOptions u)
    {
        if (_settings == null) return;
        _settings.ImportCKLStatus = o.ImportStatus;
        _settings.ImportCKLStatusOpen = o.ImportOpen;
        _settings.ImportCKLStatusNotAFinding = o.ImportNotAFinding;
        _settings.ImportCKLStatusNotApplicable = o.ImportNotApplicable;
        _settings.ImportCKLStatusNotReviewed = o.ImportNotReviewed;
        _settings.ImportCKLFindingDetails = o.ImportFindingDetails;
        _settings.ImportCKLFindingDetailsMode = (int)o.FindingDetailsMode;
        _settings.ImportCKLComments = o.ImportComments;
        _settings.ImportCKLCommentsMode = (int)o.CommentsMode;
        _settings.UpdateCKLOpen = u.UpdateOpen;
        _settings.UpdateCKLNotAFinding = u.UpdateNotAFinding;
        _settings.UpdateCKLNotApplicable = u.UpdateNotApplicable;
        _settings.UpdateCKLNotReviewed = u.UpdateNotReviewed;
        _settings.ImportScapTestResult = o.ImportTestResult;
        _settings.ImportScapTestResultDestination = o.TestResultDestination;
        _settings.ImportScapTestResultMode = (int)o.TestResultMode;
        _settings.ImportScapToolResult = o.ImportToolResult;
        _settings.ImportScapToolResultDestination = o.ToolResultDestination;
        _settings.ImportScapToolResultMode = (int)o.ToolResultMode;
    }

    /// <summary>The rows shown: the source rows that name a finding, blank ids dropped.</summary>
    private DataTable BuildPreviewTable()
    {
        // Clone copies only the schema, so ImportRow adds copies of the matching rows. For rows
        // with VulnID "V-1", "" and "  ", only the V-1 row is kept. The raw table must have a
        // VulnID column.
        var preview = _rawTable.Clone();
        foreach (DataRow row in _rawTable.Rows)
            if (!string.IsNullOrWhiteSpace(row["VulnID"]?.ToString())) preview.ImportRow(row);
        return preview;
    }

    /// <summary>
    /// With no rows checked the button reads "Import All Rows"; with 3 checked it reads "Import 3
    /// Selected Rows".
    /// </summary>
    private void UpdateToolstrip()
    {
        int selected = _selectedRows.Count;
        lblTotalCount.Text = $"{_sourceTable.Rows.Count} rows";
        lblSelectedCount.Text = $"{selected} selected";
        lblSelectedCount.IsVisible = selected > 0;
        btnImport.Text = selected > 0 ? $"Import {selected} Selected Rows" : "Import All Rows";
        lblImportMode.Text = selected > 0 ? "Only the checked rows are imported." : "All rows are imported.";
    }

    /// <summary>Warns when the file is of another host, or when rows name findings this checklist lacks.</summary>
    private void UpdateMatchWarning()
    {
        // Empty IDs are left out, so a row with an empty or null VulnID can never match.
        var known = new HashSet<string>(_currentVulnIds.Where(v => !string.IsNullOrEmpty(v)), StringComparer.OrdinalIgnoreCase);
        // Example: known {V-1, V-2} and rows V-1, v-2, V-3 give 1 unmatched, because the set
        // ignores case.
        int unmatched = _isExcelMode || _isScapMode ? 0 : _sourceTable.Rows.Cast<DataRow>().Count(r => !known.Contains(r["VulnID"]?.ToString() ?? ""));
        var messages = new List<string>();
        // A warning needs both names to be present, and they must still differ after trimming: "
        // HostA" and "hosta" raise no warning.
        if (!string.IsNullOrWhiteSpace(_importHostname) && !string.IsNullOrWhiteSpace(_currentHostname)
            && !string.Equals(_importHostname.Trim(), _currentHostname.Trim(), StringComparison.OrdinalIgnoreCase))
            messages.Add($"The imported results are for host \"{_importHostname}\", this checklist is for \"{_currentHostname}\".");
        if (unmatched > 0)
            messages.Add($"{unmatched} of {_sourceTable.Rows.Count} rows have no matching Vuln ID in this checklist and will be skipped.");
        // Both messages can show at once, on separate lines; with none the banner is hidden.
        lblMatchWarning.Text = string.Join("\n", messages);
        warningBanner.IsVisible = messages.Count > 0;
    }

    /// <summary>
    /// Lets the checkboxes share the segment handler.
    /// </summary>
    private void OnImportOptionChecked(object? sender, IsCheckedChangedEventArgs e) => OnImportOptionChanged(sender, e);

    // Import stays possible only while something is to be imported.
    private void OnImportOptionChanged(object? sender, EventArgs e)
    {
        // The segments raise this while InitializeComponent builds them, before the button exists.
        if (_loadingOptions || btnImport is null) return;
        // Status import counts in every mode; beyond that, SCAP mode looks at the test/tool result
        // boxes and other modes look at the details/comments boxes.
        btnImport.IsEnabled = chkImportStatus.IsChecked == true
            || (_isScapMode ? chkImportTestResult.IsChecked == true || chkImportToolResult.IsChecked == true
                            : chkImportFindingDetails.IsChecked == true || chkImportComments.IsChecked == true);
    }

    /// <summary>
    /// Refreshes the counts once the grid has bound the new source.
    /// </summary>
    private void OnDataBindingComplete(object? sender, DataBindingCompleteEventArgs e) => UpdateToolstrip();

    /// <summary>
    /// Checking the header selects every source row, and unchecking it empties the set, which
    /// returns to import-all mode.
    /// </summary>
    private void OnHeaderCheckboxChanged(object? sender, IsCheckedChangedEventArgs e)
    {
        _selectedRows.Clear();
        if (e.NewValue == true)
            foreach (DataRow row in _sourceTable.Rows) _selectedRows.Add(row);
        UpdateToolstrip();
    }

    private void OnRowCheckboxChanged(object? sender, IsCheckedChangedEventArgs e)
    {
        // Only senders bound to a DataRowView count; the underlying DataRow is what gets stored.
        if ((sender as BindableObject)?.BindingContext is not DataRowView view) return;
        // Adding a row twice has no effect, so repeated check events cannot inflate the count.
        if (e.NewValue == true) _selectedRows.Add(view.Row);
        else _selectedRows.Remove(view.Row);
        UpdateToolstrip();
    }

    private void OnCancelClicked(object? sender, EventArgs e)
    {
        if (_popup != null) _popup.IsOpen = false;
        // A null result tells the caller the import was cancelled.
        _tcs.TrySetResult(null!);
    }

    private void OnImportClicked(object? sender, EventArgs e)
    {
        // Parses the selected segment text as a TextMergeMode name; no selection or an unknown
        // name gives Replace.
        static TextMergeMode Mode(RadSegmentedControl seg) => Enum.TryParse<TextMergeMode>(seg.SelectedItem?.ToString(), out var m) ? m : TextMergeMode.Replace;
        // Details and comments are forced off in SCAP mode, and test and tool results are forced
        // off outside it. The merge modes and destinations are read whatever the mode.
        var options = new CKLImportOptions
        {
            ImportStatus = chkImportStatus.IsChecked == true,
            ImportOpen = chkStatusOpen.IsChecked == true,
            ImportNotAFinding = chkStatusNotAFinding.IsChecked == true,
            ImportNotApplicable = chkStatusNA.IsChecked == true,
            ImportNotReviewed = chkStatusNotReviewed.IsChecked == true,
            ImportFindingDetails = !_isScapMode && chkImportFindingDetails.IsChecked == true,
            FindingDetailsMode = Mode(segFindingDetails),
            ImportComments = !_isScapMode && chkImportComments.IsChecked == true,
            CommentsMode = Mode(segComments),
            IdType = _excelVulnIdType,
            IsScapMode = _isScapMode,
            ImportTestResult = _isScapMode && chkImportTestResult.IsChecked == true,
            TestResultDestination = segTestResultDest.SelectedItem?.ToString() ?? "Finding Details",
            TestResultMode = Mode(segTestResultMode),
            ImportToolResult = _isScapMode && chkImportToolResult.IsChecked == true,
            ToolResultDestination = segToolResultDest.SelectedItem?.ToString() ?? "Comments",
            ToolResultMode = Mode(segToolResultMode),
        };
        var update = new CKLUpdateOptions
        {
            UpdateOpen = chkUpdateOpen.IsChecked == true,
            UpdateNotAFinding = chkUpdateNotAFinding.IsChecked == true,
            UpdateNotApplicable = chkUpdateNA.IsChecked == true,
            UpdateNotReviewed = chkUpdateNotReviewed.IsChecked == true,
        };
        // The settings are saved on every Import, before the rows are gathered.
        SaveOptions(options, update);
        // With nothing checked, the source table itself is passed, not a copy.
        var rows = _sourceTable;
        if (_selectedRows.Count > 0)
        {
            // The copy has the same schema, and its rows follow the set's enumeration order rather
            // than the grid order.
            rows = _sourceTable.Clone();
            foreach (var row in _selectedRows) rows.ImportRow(row);
        }
        // The popup closes before the caller gets its result.
        if (_popup != null) _popup.IsOpen = false;
        // IsSelectedRowsMode is true exactly when a copy of the checked rows was made.
        _tcs.TrySetResult(new CKLImportResult { IsSelectedRowsMode = _selectedRows.Count > 0, Rows = rows, Options = options, UpdateOptions = update });
    }
}
