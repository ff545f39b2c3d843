using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.IO.Compression;
using System.Text.Json;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using STIGreviewerMAUI.Services;
using STIGreviewerMAUI.Views;
using VelriLio.Core.DataStores;
using VelriLio.Core.Helpers;
using VelriLio.Core.Messages;
using VelriLio.Core.Models;
using VelriLio.Core.Services;

namespace STIGreviewerMAUI.ViewModels;

/// <summary>
/// The checklist files grid of the Checklists page: one row per STIG of each loaded CKL/CKLB file
/// (the rows ChecklistParserService adds to the files table), the status cards' findings, and the
/// loaded files and recent folders kept for the next start.
/// </summary>
public partial class ChecklistsViewModel : BaseViewModel
{
    private const string LoadedPathsKey = "Checklists_LoadedPaths";
    private const string RecentFoldersKey = "Checklists_RecentFolders";
    private const int MaxRecentFolders = 10;

    private readonly IChecklistParserService _parser;
    private readonly ChecklistDataStore _dataStore;
    private readonly IChecklistStateService _stateService;
    private readonly STIGLibraryDataStore _library;
    private readonly STIGLibraryFunctions _libraryFunctions;
    private readonly ISettingsService _settings;
    private readonly IEditableFilePicker _filePicker;
    private readonly IServiceProvider _services;
    private readonly Dictionary<GridFileItem, DataRow> _rows = new();
    private readonly SemaphoreSlim _fileChangeLock = new(1, 1);

    private string _stigLibraryMessage = string.Empty;
    private string _outdatedSTIGMessage = string.Empty;
    private string _missingHostInfoMessage = string.Empty;
    private string _severityOverrideIssueMessage = string.Empty;

    [ObservableProperty]
    string statusMessage = string.Empty;

    public ChecklistsViewModel(IChecklistParserService parser, ChecklistDataStore dataStore, IChecklistStateService stateService,
        STIGLibraryDataStore library, STIGLibraryFunctions libraryFunctions, ISettingsService settings, IEditableFilePicker filePicker, IServiceProvider services)
    {
        _parser = parser;
        _dataStore = dataStore;
        _stateService = stateService;
        _library = library;
        _libraryFunctions = libraryFunctions;
        _settings = settings;
        _filePicker = filePicker;
        _services = services;
        Title = "Checklists";
        foreach (var folder in ReadList(RecentFoldersKey)) RecentFolders.Add(folder);
        // Checklists made elsewhere (STIG Library, SCAP) come in here.
        WeakReferenceMessenger.Default.Register<ChecklistsViewModel, LoadNewChecklistMessage>(this,
            (vm, m) => _ = vm.LoadFilesAsync([m.FilePath]));
        // The editor's saves, imports, STIG updates and conversions.
        WeakReferenceMessenger.Default.Register<ChecklistsViewModel, ChecklistFileChangedMessage>(this,
            (vm, m) => _ = vm.ApplyFileChangeAsync(m));
        // STIGs added to or removed from the library, and changes on the Business Rules page.
        WeakReferenceMessenger.Default.Register<ChecklistsViewModel, STIGLibraryChangedMessage>(this,
            (vm, _) => vm.RefreshUpdatedSTIGVersions());
        WeakReferenceMessenger.Default.Register<ChecklistsViewModel, BusinessRulesChangedMessage>(this,
            (vm, m) => _ = vm.ApplyBusinessRuleAsync(m.SettingName));
    }

    public ObservableCollection<GridFileItem> GridFiles { get; } = new();
    public ObservableCollection<string> RecentFolders { get; } = new();

    public string STIGLibraryMessage { get => _stigLibraryMessage; private set => SetProperty(ref _stigLibraryMessage, value); }
    public string OutdatedSTIGMessage { get => _outdatedSTIGMessage; private set => SetProperty(ref _outdatedSTIGMessage, value); }
    public string MissingHostInfoMessage { get => _missingHostInfoMessage; private set => SetProperty(ref _missingHostInfoMessage, value); }
    public string SeverityOverrideIssueMessage { get => _severityOverrideIssueMessage; private set => SetProperty(ref _severityOverrideIssueMessage, value); }
    public bool HasSTIGLibraryIssues => STIGLibraryMessage.Length > 0;
    public bool HasOutdatedSTIGs => OutdatedSTIGMessage.Length > 0;
    public bool HasMissingHostInfo => MissingHostInfoMessage.Length > 0;
    public bool HasSeverityOverrideIssues => SeverityOverrideIssueMessage.Length > 0;
    public bool HasNoFiles => GridFiles.Count == 0;

    /// <summary>
    /// Parses the files into the grid; with <paramref name="replaceExisting"/> the grid is emptied first.
    /// Files already loaded are skipped.
    /// </summary>
    public async Task LoadFilesAsync(IEnumerable<string> filePaths, bool replaceExisting = false)
    {
        var paths = filePaths.ToList();
        if (replaceExisting) RemoveItems(GridFiles.ToList());
        if (paths.Count == 0) return;
        IsBusy = true;
        try
        {
            var result = await _parser.ParseAndLoadFilesAsync(paths, _dataStore);
            AddNewRows();
            StatusMessage = $"Loaded {result.LoadedFiles.Count} file(s)" +
                (result.SkippedFiles.Count > 0 ? $", skipped {result.SkippedFiles.Count}" : "") +
                (result.EmptyFiles.Count > 0 ? $", {result.EmptyFiles.Count} without STIGs" : "") +
                (result.FailedFiles.Count > 0 ? $". Failed: {string.Join("; ", result.FailedFiles)}" : ".");
        }
        finally
        {
            IsBusy = false;
        }
    }

    /// <summary>Loads every CKL/CKLB in the folder and its subfolders, and remembers the folder.</summary>
    public async Task LoadFolderAsync(string folderPath)
    {
        if (!Directory.Exists(folderPath))
        {
            StatusMessage = $"Folder not found: {folderPath}";
            return;
        }
        var index = RecentFolders.IndexOf(folderPath);
        if (index != 0)
        {
            if (index > 0) RecentFolders.RemoveAt(index);
            RecentFolders.Insert(0, folderPath);
            while (RecentFolders.Count > MaxRecentFolders) RecentFolders.RemoveAt(RecentFolders.Count - 1);
            Preferences.Set(RecentFoldersKey, JsonSerializer.Serialize(RecentFolders));
        }
        await LoadFilesAsync(ChecklistsIn(folderPath));
    }

    /// <summary>Loads CKL/CKLB files and the checklists inside ZIP files.</summary>
    public async Task LoadMixedFilesAsync(List<string> filePaths)
    {
        var paths = new List<string>();
        foreach (var path in filePaths)
        {
            if (string.Equals(Path.GetExtension(path), ".zip", StringComparison.OrdinalIgnoreCase))
                paths.AddRange(ExtractChecklists(path));
            else
                paths.Add(path);
        }
        await LoadFilesAsync(paths);
    }

    public async Task OpenZIPFilesAsync()
    {
        var zips = await _filePicker.PickAsync([".zip"], allowMultiple: true, "Select ZIP files of checklists");
        if (zips.Count > 0) await LoadMixedFilesAsync(zips.ToList());
    }

    /// <summary>Dropped folders load their checklists; dropped files load as picked files.</summary>
    public async Task HandleDroppedPathsAsync(IEnumerable<string> paths)
    {
        var files = new List<string>();
        foreach (var path in paths)
        {
            if (Directory.Exists(path)) files.AddRange(ChecklistsIn(path));
            else files.Add(path);
        }
        await LoadMixedFilesAsync(files);
    }

    /// <summary>Opens the SCAP to Checklist page on a picked results file; the checklist it makes comes back as a LoadNewChecklistMessage.</summary>
    public async Task ImportScapAndCreateChecklistAsync()
    {
        var results = await _filePicker.PickAsync([".xml"], allowMultiple: false, "Select SCAP XCCDF results");
        if (results.Count == 0) return;
        var page = _services.GetRequiredService<SCAPToChecklist>();
        await page.LoadResultsAsync(results[0]);
        await Shell.Current.Navigation.PushAsync(page);
    }

    public Task RemoveSelectedFilesAsync()
    {
        RemoveItems(GridFiles.Where(f => f.IsSelected).ToList());
        return Task.CompletedTask;
    }

    public Task RemoveAllFilesAsync()
    {
        RemoveItems(GridFiles.ToList());
        return Task.CompletedTask;
    }

    /// <summary>Of rows with the same host, STIG ID, version and release, keeps the most recently modified file's.</summary>
    public Task RemoveOlderDuplicatesAsync()
    {
        RemoveItems(GridFiles
            .GroupBy(f => (HostKey(f), StigKey(f), f.Version, f.Release))
            .SelectMany(g => g.OrderByDescending(f => _rows[f]["File Modified Date"] as DateTime? ?? DateTime.MinValue).Skip(1))
            .ToList());
        return Task.CompletedTask;
    }

    /// <summary>Of rows with the same host and STIG ID, those below the highest version and release.</summary>
    public List<GridFileItem> OlderSTIGVersions() => GridFiles
        .GroupBy(f => (HostKey(f), StigKey(f)))
        .SelectMany(g =>
        {
            var newest = g.Max(VersionOf);
            return g.Where(f => VersionOf(f).CompareTo(newest) < 0);
        })
        .ToList();

    /// <summary>Of rows with the same host and STIG ID, keeps those of the highest version and release.</summary>
    public Task RemoveOlderSTIGVersionsAsync()
    {
        RemoveItems(OlderSTIGVersions());
        return Task.CompletedTask;
    }

    /// <summary>Brings back the grid kept by the checklist state service (within a run).</summary>
    public Task RestoreStateAsync()
    {
        if (GridFiles.Count == 0 && _stateService.GetState() is { Rows.Count: > 0 } saved)
        {
            _dataStore.RestoreFilesDataTable(saved);
            AddNewRows();
        }
        return Task.CompletedTask;
    }

    /// <summary>Loads again the checklists that were loaded when the app last closed (those still on disk).</summary>
    public async Task LoadRecentChecklistsAsync()
    {
        var paths = ReadList(LoadedPathsKey).Where(File.Exists).ToList();
        if (paths.Count > 0)
            await MainThread.InvokeOnMainThreadAsync(() => LoadFilesAsync(paths));
    }

    /// <summary>After STIGs were added to <paramref name="target"/>: loads the copy, or reloads the changed file.</summary>
    public async Task ReloadAfterStigAddAsync(GridFileItem target, string? outputPath)
    {
        var path = outputPath ?? target.FilenamePath!;
        RemoveItems(GridFiles.Where(f => string.Equals(f.FilenamePath, path, StringComparison.OrdinalIgnoreCase)).ToList());
        await LoadFilesAsync([path]);
    }

    /// <summary>
    /// A checklist the editor saved is read again through the loader, so its rows show what a fresh load
    /// shows; one saved under a new path is loaded in place of the old one's rows and those of a loaded file
    /// it replaced. The rows keep their place and check.
    /// </summary>
    public async Task ApplyFileChangeAsync(ChecklistFileChangedMessage m)
    {
        // One reload at a time: a save that lands while the file is read again finds its rows and reads it once more.
        await _fileChangeLock.WaitAsync();
        try
        {
            var path = m.NewFilePath ?? m.OldFilePath;
            var items = GridFiles.Where(f => string.Equals(f.FilenamePath, m.OldFilePath, StringComparison.OrdinalIgnoreCase)
                || string.Equals(f.FilenamePath, path, StringComparison.OrdinalIgnoreCase)).ToList();
            if (items.Count == 0) return;
            var index = GridFiles.IndexOf(items[0]);
            var selected = items.Any(f => f.IsSelected);
            RemoveItems(items);
            await LoadFilesAsync([path]);
            foreach (var item in GridFiles.Where(f => string.Equals(f.FilenamePath, path, StringComparison.OrdinalIgnoreCase)).ToList())
            {
                GridFiles.Move(GridFiles.IndexOf(item), Math.Min(index++, GridFiles.Count - 1));
                item.IsSelected = selected;
            }
        }
        finally
        {
            _fileChangeLock.Release();
        }
    }

    /// <summary>After the STIG library changed: each row's newer-version flag, as the parser sets it at load.</summary>
    public void RefreshUpdatedSTIGVersions()
    {
        foreach (var (item, row) in _rows)
        {
            var (version, release) = VersionOf(item);
            row["Updated STIG Version Available?"] = _libraryFunctions.IsNewestSTIGVersion(item.STIGID ?? string.Empty, version, release);
            Fill(item, row);
        }
        _stateService.SaveState(_dataStore._dtFiles);
        RefreshStatus();
    }

    /// <summary>After a business rule changed: the percent-complete rule reloads the files, any rule refreshes the cards.</summary>
    public async Task ApplyBusinessRuleAsync(string settingName)
    {
        if (settingName == nameof(ISettingsService.RequireCompletedFindingDetailsInPercentComplete))
            await LoadFilesAsync(GridFiles.Select(f => f.FilenamePath!).Distinct(StringComparer.OrdinalIgnoreCase).ToList(), replaceExisting: true);
        else
            RefreshStatus();
    }

    /// <summary>Recomputes the status cards' findings and the duplicate-row colouring.</summary>
    public void RefreshStatus()
    {
        var libraryIds = new HashSet<string>(_library.STIGLibraryItems.Select(i => i.STIGId), StringComparer.OrdinalIgnoreCase);
        STIGLibraryMessage = Lines(GridFiles.Where(f => !libraryIds.Contains(f.STIGID ?? "")), f => $"{f.STIGID} ({f.FileName})");
        OutdatedSTIGMessage = Lines(GridFiles.Where(f => f.UpdatedSTIGVersionAvailable), f => $"{f.FileName}: {f.STIGID} V{f.Version}R{f.Release}");
        MissingHostInfoMessage = Lines(GridFiles.Where(f => MissingHostInfo(f).Length > 0), f => $"{f.FileName}: {MissingHostInfo(f)}");
        SeverityOverrideIssueMessage = _settings.ReportSeverityOverrideAsIssue
            ? Lines(GridFiles.Where(f => f.SeverityOverrideCount > 0), f => $"{f.FileName}: {f.SeverityOverrideCount} item(s)")
            : string.Empty;

        var group = 0;
        foreach (var rows in GridFiles.GroupBy(f => (HostKey(f), StigKey(f), f.Version, f.Release)))
        {
            var duplicate = rows.Count() > 1;
            foreach (var f in rows) f.DuplicateGroupColorIndex = duplicate ? group : -1;
            if (duplicate) group++;
        }

        OnPropertyChanged(nameof(HasSTIGLibraryIssues));
        OnPropertyChanged(nameof(HasOutdatedSTIGs));
        OnPropertyChanged(nameof(HasMissingHostInfo));
        OnPropertyChanged(nameof(HasSeverityOverrideIssues));
        OnPropertyChanged(nameof(HasNoFiles));
    }

    /// <summary>Adds a grid row for each files-table row that has none; a multi-STIG file's rows list all its STIGs.</summary>
    private void AddNewRows()
    {
        var known = new HashSet<DataRow>(_rows.Values);
        var added = new List<GridFileItem>();
        foreach (DataRow row in _dataStore._dtFiles.Rows)
        {
            if (known.Contains(row)) continue;
            var item = ToItem(row);
            _rows[item] = row;
            GridFiles.Add(item);
            added.Add(item);
        }
        foreach (var file in added.GroupBy(f => f.FilenamePath, StringComparer.OrdinalIgnoreCase).Where(g => g.Count() > 1))
        {
            var stigs = file.Select(f => new StigSummary
            {
                StigId = f.STIGID ?? "", Title = f.Title ?? "", Version = f.Version ?? "", Release = f.Release ?? "",
                ReleaseDate = f.STIGReleaseDate ?? "", StigFilename = f.STIGFilename ?? ""
            }).ToList();
            foreach (var f in file) f.Stigs = stigs;
        }
        Changed();
    }

    private void RemoveItems(IReadOnlyCollection<GridFileItem> items)
    {
        foreach (var item in items)
        {
            GridFiles.Remove(item);
            if (_rows.Remove(item, out var row)) _dataStore._dtFiles.Rows.Remove(row);
        }
        Changed();
    }

    /// <summary>Keeps the grid for the state service and the list of loaded files for the next start.</summary>
    private void Changed()
    {
        _stateService.SaveState(_dataStore._dtFiles);
        Preferences.Set(LoadedPathsKey, JsonSerializer.Serialize(GridFiles.Select(f => f.FilenamePath).Distinct(StringComparer.OrdinalIgnoreCase)));
        RefreshStatus();
    }

    private static GridFileItem ToItem(DataRow r) => Fill(new GridFileItem(), r);

    /// <summary>Sets the grid row's fields from its files-table row.</summary>
    private static GridFileItem Fill(GridFileItem item, DataRow r)
    {
        item.PercentComplete = r.Field<decimal>("%Complete");
        item.UpdatedSTIGVersionAvailable = Text(r, "Updated STIG Version Available?") == "Yes";
        item.Hostname = Text(r, "Hostname");
        item.HostIP = Text(r, "HostIP");
        item.HostMAC = Text(r, "HostMAC");
        item.HostFQDN = Text(r, "HostFQDN");
        item.WebSiteOrDBInstance = Text(r, "Web Site or DB Instance");
        item.TargetComment = Text(r, "Target Comment");
        item.AssetType = Text(r, "Asset Type");
        item.TechnologyArea = Text(r, "Technology Area");
        item.IsWebOrDatabase = bool.TryParse(Text(r, "Is Web or Database"), out var web) && web;
        item.Title = Text(r, "Title");
        item.Version = Text(r, "Version");
        item.Release = Text(r, "Release");
        item.STIGReleaseDate = r["STIG Release Date"] is DateTime released ? released.ToString("dd MMM yyyy", CultureInfo.InvariantCulture) : null;
        item.STIGID = Text(r, "STIGID");
        item.STIGFilename = Text(r, "STIGFilename");
        item.FileName = Text(r, "Filename");
        item.FilenamePath = Text(r, "Filename/Path");
        item.Classification = Text(r, "Classification");
        item.FileModifiedDate = r["File Modified Date"] is DateTime modified ? modified.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) : null;
        item.SeverityOverrideCount = r.Field<int>("Severity Override Count");
        item.OpenCatI = r.Field<int>("Open CAT I");
        item.OpenCatII = r.Field<int>("Open CAT II");
        item.OpenCatIII = r.Field<int>("Open CAT III");
        item.IntegrityIssues = Text(r, "Integrity Issues");
        return item;
    }

    private static string? Text(DataRow r, string column) => r[column] is DBNull ? null : Convert.ToString(r[column], CultureInfo.InvariantCulture);

    private static string HostKey(GridFileItem f) => (f.Hostname ?? string.Empty).Trim().ToUpperInvariant();

    private static string StigKey(GridFileItem f) => (f.STIGID ?? string.Empty).Trim().ToUpperInvariant();

    private (float, float) VersionOf(GridFileItem f) => (_rows[f]["Version"] as float? ?? 0, _rows[f]["Release"] as float? ?? 0);

    /// <summary>The host fields the business rules require and the file lacks.</summary>
    private string MissingHostInfo(GridFileItem f)
    {
        var missing = new List<string>();
        if (_settings.RequireHostnameInHostInfo && string.IsNullOrWhiteSpace(f.Hostname)) missing.Add("Hostname");
        if (_settings.RequireIPAddressInHostInfo && string.IsNullOrWhiteSpace(f.HostIP)) missing.Add("IP address");
        if (_settings.RequireMACAddressInHostInfo && string.IsNullOrWhiteSpace(f.HostMAC)) missing.Add("MAC address");
        if (_settings.RequireFQDNInHostInfo && string.IsNullOrWhiteSpace(f.HostFQDN)) missing.Add("FQDN");
        if (_settings.EnsureHostnameInFilename && !string.IsNullOrWhiteSpace(f.Hostname)
            && f.FileName?.Contains(f.Hostname.Trim(), StringComparison.OrdinalIgnoreCase) != true)
            missing.Add("hostname not in the file name");
        return string.Join(", ", missing);
    }

    private static string Lines(IEnumerable<GridFileItem> files, Func<GridFileItem, string> line) =>
        string.Join("\n", files.Select(f => "• " + line(f)).Distinct());

    private static IEnumerable<string> ChecklistsIn(string folder) =>
        Directory.EnumerateFiles(folder, "*", SearchOption.AllDirectories).Where(IsChecklist);

    private static bool IsChecklist(string path) =>
        Path.GetExtension(path).ToLowerInvariant() is ".ckl" or ".cklb";

    /// <summary>Extracts a ZIP into a new folder of its own under the app data folder and returns the checklists in it.</summary>
    private static IEnumerable<string> ExtractChecklists(string zipPath)
    {
        SafeZipExtractor.ValidateArchive(zipPath);
        var folder = Path.Combine(filePathFunctions.AppDataDirectory, "ChecklistZips", Path.GetRandomFileName(), Path.GetFileNameWithoutExtension(zipPath));
        Directory.CreateDirectory(folder);
        ZipFile.ExtractToDirectory(zipPath, folder, overwriteFiles: true);
        SafeZipExtractor.AssertExtractedPathsWithin(folder);
        return ChecklistsIn(folder).ToList();
    }

    private static List<string> ReadList(string key) =>
        Preferences.Get(key, (string?)null) is { } json ? JsonSerializer.Deserialize<List<string>>(json) ?? [] : [];
}
