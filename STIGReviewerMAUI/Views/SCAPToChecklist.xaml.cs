/*
 * Builds a checklist from SCAP XCCDF results in two steps that share the _scan, _librarySTIG and
 * _resultsPath fields. LoadResultsAsync must run first: it reads the scan, picks the matching
 * library STIG with the highest numeric version and release, and enables Create only when one is
 * found. CreateChecklistAsync generates a CKL or CKLB with the scan's host data and reads its
 * findings back. It then matches each scan result to a finding, places test and tool text as the
 * SCAP settings direct, and writes every update in one UpdateFindingsAsync call. When the settings
 * ask for it, a LoadNewChecklistMessage is sent for the new file.
 */
using CommunityToolkit.Mvvm.Messaging;
using STIGreviewerMAUI.Services;
using VelriLio.Core.DataStores;
using VelriLio.Core.Messages;
using VelriLio.Core.Models;
using VelriLio.Core.Services;

namespace STIGreviewerMAUI.Views;

/// <summary>
/// Makes a checklist from SCAP XCCDF results: reads the results (IScapReader), finds the newest
/// library STIG with the results' benchmark identifier, writes a new CKL/CKLB for the scanned host
/// and sets each rule's status (and, as the SCAP import settings say, its details and comments).
/// </summary>
public partial class SCAPToChecklist : ContentPage
{
    private readonly IScapReader _scapReader;
    private readonly ISTIGParserService _stigParserService;
    private readonly IChecklistParserService _checklistParserService;
    private readonly IChecklistSaveService _checklistSaveService;
    private readonly STIGLibraryDataStore _stigLibraryDataStore;
    private readonly ISettingsService _settingsService;
    private readonly IEditableFilePicker _filePicker;

    /// <summary>
    /// Gives the default output folder when no AutoCreatePath is set.
    /// </summary>
    private string? _resultsPath;
    private ScapScan? _scan;
    private STIGLibraryItemModel? _librarySTIG;

    public SCAPToChecklist(IScapReader scapReader, ISTIGParserService stigParserService, IChecklistParserService checklistParserService,
        IChecklistSaveService checklistSaveService, STIGLibraryDataStore stigLibraryDataStore, ISettingsService settingsService,
        IEditableFilePicker filePicker)
    {
        InitializeComponent();
        _scapReader = scapReader;
        _stigParserService = stigParserService;
        _checklistParserService = checklistParserService;
        _checklistSaveService = checklistSaveService;
        _stigLibraryDataStore = stigLibraryDataStore;
        _settingsService = settingsService;
        _filePicker = filePicker;

        ChecklistTypeComboBox.ItemsSource = new[] { "CKL", "CKLB" };
        // The saved checklist type preselects the box.
        ChecklistTypeComboBox.SelectedItem = _settingsService.ChecklistType;
    }

    /// <summary>Reads the results file and finds its STIG in the library; shows both.</summary>
    public async Task LoadResultsAsync(string resultsPath)
    {
        _resultsPath = resultsPath;
        _scan = await _scapReader.ReadAsync(resultsPath);
        // Version and release compare as numbers, and text that does not parse counts as 0. With
        // V1R10 and V2R3 present, V2R3 wins; between V2R9 and V2R10, R10 wins.
        _librarySTIG = _stigLibraryDataStore.STIGLibraryItems
            .Where(i => string.Equals(i.BenchmarkId, _scan.StigData.Id, StringComparison.OrdinalIgnoreCase))
            .OrderByDescending(i => float.TryParse(i.Version, out var v) ? v : 0)
            .ThenByDescending(i => float.TryParse(i.Release, out var r) ? r : 0)
            .FirstOrDefault();

        ResultsFileLabel.Text = Path.GetFileName(resultsPath);
        HostLabel.Text = $"Host: {_scan.Host.Hostname}  IP: {_scan.Host.IpAddress}  MAC: {_scan.Host.MacAddress}  FQDN: {_scan.Host.Fqdn}";
        BenchmarkLabel.Text = $"{_scan.StigData.Title} ({_scan.StigData.Release}), {_scan.Results.Count} rule results";
        LibrarySTIGLabel.Text = _librarySTIG == null
            ? "No STIG in the library matches these results. Add the STIG to the library first."
            : $"Library STIG: {_librarySTIG.Title} V{_librarySTIG.Version}R{_librarySTIG.Release}";
        // Create stays disabled until a library STIG matches.
        CreateButton.IsEnabled = _librarySTIG != null;
        StatusLabel.Text = string.Empty;
    }

    /// <summary>
    /// Writes the checklist into <paramref name="outputFolder"/> and returns its path, or null when
    /// no results are loaded or no library STIG matches them.
    /// </summary>
    public async Task<string?> CreateChecklistAsync(string outputFolder)
    {
        if (_scan == null || _librarySTIG == null) return null;

        // Any selection other than "CKLB", including none, produces a CKL.
        var isCKLB = (ChecklistTypeComboBox.SelectedItem as string) == "CKLB";
        var hostname = _scan.Host.Hostname;
        // Hostname "web01" with library file "Sample_STIG.xml" gives "web01_Sample_STIG.ckl"; an
        // empty hostname gives "Sample_STIG.ckl".
        var fileName = (string.IsNullOrEmpty(hostname) ? "" : hostname + "_") + Path.GetFileNameWithoutExtension(_librarySTIG.Filename);
        var outputPath = Path.Combine(outputFolder, fileName + (isCKLB ? ".cklb" : ".ckl"));
        var hostInfo = new Dictionary<string, string>
        {
            ["Hostname"] = hostname,
            ["IPAddress"] = _scan.Host.IpAddress,
            ["MACAddress"] = _scan.Host.MacAddress,
            ["FQDN"] = _scan.Host.Fqdn,
            ["Classification"] = _settingsService.DefaultClassification,
        };
        var created = isCKLB
            ? await _stigParserService.GenerateCKLBAsync(_librarySTIG.FilePath, outputPath, hostInfo)
            : await _stigParserService.GenerateCKLAsync(_librarySTIG.FilePath, outputPath, hostInfo);
        // A false result from the generator becomes an exception, which OnCreateClicked shows as
        // an alert.
        if (!created) throw new InvalidOperationException($"The checklist could not be created from {_librarySTIG.Filename}.");

        // The library STIG's rule revisions may differ from the SCAP benchmark's, so a result
        // matches a finding by its rule ID without the revision ("SV-1001" of "SV-1001r1_rule"),
        // or by its STIG ID.
        var (_, _, findings) = await _checklistParserService.ReadChecklistRawAsync(outputPath);
        var updates = new List<FindingUpdate>();
        foreach (var result in _scan.Results)
        {
            // The first finding with the same rule base wins; the STIG ID fallback is used only
            // when the result has one.
            var finding = findings.FirstOrDefault(f => RuleBase(f.RuleId) == RuleBase(result.RuleID))
                ?? findings.FirstOrDefault(f => !string.IsNullOrEmpty(result.StigId) && f.StigRuleId == result.StigId);
            // Results without a finding are skipped and are not counted in the status message.
            if (finding == null) continue;

            // Place appends to these two locals, so both results can land in the same field.
            string? details = null, comments = null;
            Place(_settingsService.ImportScapTestResult, _settingsService.ImportScapTestResultDestination, result.FindingDetail);
            Place(_settingsService.ImportScapToolResult, _settingsService.ImportScapToolResultDestination, result.ToolResult);
            updates.Add(new FindingUpdate(finding.VulnId, result.Status, details, comments));

            void Place(bool enabled, string destination, string text)
            {
                if (!enabled || string.IsNullOrEmpty(text)) return;
                // Only the exact text "Comments" selects comments; any other destination goes to
                // details. Two texts bound for one field are joined by a newline, test result
                // first.
                if (destination == "Comments") comments = comments == null ? text : comments + Environment.NewLine + text;
                else details = details == null ? text : details + Environment.NewLine + text;
            }
        }
        await _checklistSaveService.UpdateFindingsAsync(outputPath, updates);

        StatusLabel.Text = $"Created {Path.GetFileName(outputPath)} with {updates.Count} results.";
        if (_settingsService.LoadNewChecklistsOnCreation)
            WeakReferenceMessenger.Default.Send(new LoadNewChecklistMessage(outputPath));
        return outputPath;
    }

    /// <summary>
    /// Cuts at the first lowercase 'r' after position 0. "SV-1001r1_rule" becomes "SV-1001", and
    /// "SV-1001_rule" becomes "SV-1001_" because of the r in "rule". A string with no such 'r' is
    /// kept whole.
    /// </summary>
    private static string RuleBase(string ruleId)
    {
        var index = ruleId.IndexOf('r');
        return index > 0 ? ruleId[..index] : ruleId;
    }

    private async void OnSelectResultsClicked(object? sender, EventArgs e)
    {
        try
        {
            // Cancelling the picker returns no paths, which leaves the current results unchanged.
            var paths = await _filePicker.PickAsync([".xml"], allowMultiple: false, "Select SCAP XCCDF results");
            if (paths.Count > 0) await LoadResultsAsync(paths[0]);
        }
        catch (Exception ex)
        {
            // As an async void handler it must catch here, since nothing above it can observe the
            // exception.
            await DisplayAlertAsync("Error", $"Failed to read the SCAP results: {ex.Message}", "OK");
        }
    }

    private async void OnCreateClicked(object? sender, EventArgs e)
    {
        try
        {
            // Starts in AutoCreatePath when it is set, otherwise in the folder of the loaded
            // results.
            var startFolder = string.IsNullOrEmpty(_settingsService.AutoCreatePath) ? Path.GetDirectoryName(_resultsPath) : _settingsService.AutoCreatePath;
            var folder = await OutputFolderResolver.ResolveAsync(startFolder, "Select the folder for the new checklist");
            // A null folder means the user cancelled.
            if (folder != null) await CreateChecklistAsync(folder);
        }
        catch (Exception ex)
        {
            await DisplayAlertAsync("Error", $"Failed to create checklist from SCAP: {ex.Message}", "OK");
        }
    }

    private async void OnCloseClicked(object? sender, EventArgs e) => await Navigation.PopAsync();
}
