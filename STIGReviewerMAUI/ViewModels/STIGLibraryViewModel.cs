using System.Collections.ObjectModel;
using System.IO.Compression;
using System.Text.Json;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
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
/// The STIG library: the STIGs of the library folder, kept in the shared STIGLibraryDataStore so
/// that every instance (App's preload, the page's) shows one library; adding and removing STIGs,
/// and the options and steps for creating checklists from them.
/// </summary>
public partial class STIGLibraryViewModel : BaseViewModel, IRecipient<STIGLibraryChangedMessage>
{
    private readonly STIGLibraryDataStore _library;
    private readonly ISTIGParserService _parser;
    private readonly ISettingsService _settingsService;
    private readonly IEditableFilePicker _filePicker;
    private readonly IEditableFolderPicker _folderPicker;
    private readonly IDialogService _dialogs;

    [ObservableProperty]
    private string busyMessage = string.Empty;

    [ObservableProperty]
    private bool autoSaveChecklists;

    [ObservableProperty]
    private string autoCreatePath;

    [ObservableProperty]
    private bool createSeparateChecklists;

    [ObservableProperty]
    private bool askForHostInfo;

    [ObservableProperty]
    private bool loadNewChecklistsOnCreation;

    [ObservableProperty]
    private string checklistType;

    [ObservableProperty]
    private string defaultClassification;

    [ObservableProperty]
    private int selectedCount;

    public STIGLibraryViewModel(STIGLibraryDataStore library, ISTIGParserService parser, ISettingsService settingsService,
        IEditableFilePicker filePicker, IEditableFolderPicker folderPicker, IDialogService dialogs)
    {
        _library = library;
        _parser = parser;
        _settingsService = settingsService;
        _filePicker = filePicker;
        _folderPicker = folderPicker;
        _dialogs = dialogs;
        Title = "STIG Library";
        // The options without a settings key are kept in Preferences under their own names.
        autoSaveChecklists = Preferences.Default.Get(nameof(AutoSaveChecklists), false);
        createSeparateChecklists = Preferences.Default.Get(nameof(CreateSeparateChecklists), true);
        RecentAutoCreatePaths = new(JsonSerializer.Deserialize<List<string>>(Preferences.Default.Get(nameof(RecentAutoCreatePaths), "[]"))!);
        autoCreatePath = settingsService.AutoCreatePath;
        askForHostInfo = settingsService.AskForHostInfo;
        loadNewChecklistsOnCreation = settingsService.LoadNewChecklistsOnCreation;
        checklistType = settingsService.ChecklistType;
        defaultClassification = settingsService.DefaultClassification;
        Refresh();
        WeakReferenceMessenger.Default.Register(this);
    }

    /// <summary>The settings the page's host info popup validates against.</summary>
    public ISettingsService SettingsService => _settingsService;

    public ObservableCollection<STIGLibraryItemModel> StigLibraryItems { get; } = [];
    public ObservableCollection<string> RecentAutoCreatePaths { get; }
    public List<string> ClassificationValues => _settingsService.ClassificationValues;
    public bool HasOutdatedItems => _library.GetOutdatedSTIGs().Count > 0;
    public bool HasNoFiles => StigLibraryItems.Count == 0;
    private bool IsCkl => string.Equals(ChecklistType, "CKL", StringComparison.OrdinalIgnoreCase);

    partial void OnAutoSaveChecklistsChanged(bool value) => Preferences.Default.Set(nameof(AutoSaveChecklists), value);
    partial void OnCreateSeparateChecklistsChanged(bool value) => Preferences.Default.Set(nameof(CreateSeparateChecklists), value);
    partial void OnAskForHostInfoChanged(bool value) => _settingsService.AskForHostInfo = value;
    partial void OnLoadNewChecklistsOnCreationChanged(bool value) => _settingsService.LoadNewChecklistsOnCreation = value;
    partial void OnChecklistTypeChanged(string value) => _settingsService.ChecklistType = value;
    partial void OnDefaultClassificationChanged(string value) => _settingsService.DefaultClassification = value;

    partial void OnAutoCreatePathChanged(string value)
    {
        _settingsService.AutoCreatePath = value;
        if (string.IsNullOrWhiteSpace(value) || RecentAutoCreatePaths.Contains(value)) return;
        RecentAutoCreatePaths.Insert(0, value);
        Preferences.Default.Set(nameof(RecentAutoCreatePaths), JsonSerializer.Serialize(RecentAutoCreatePaths));
    }

    /// <summary>Reads the STIGs of the library folder into the library table (App runs it at start).</summary>
    public async Task LoadSTIGLibraryFromFolder()
    {
        foreach (var file in filePathFunctions.GetAllSTIGFiles())
        {
            try
            {
                var benchmark = await _parser.ParseSTIGFileAsync(file);
                // The table is also read on the main thread, so it is changed there.
                await MainThread.InvokeOnMainThreadAsync(() => _library.AddSTIGToLibrary(benchmark, file));
            }
            catch (Exception)
            {
                // A file that holds no benchmark stays out of the table.
            }
        }
        WeakReferenceMessenger.Default.Send(new STIGLibraryChangedMessage(STIGLibraryChangeType.Added, _library.STIGLibraryItems.Count));
    }

    [RelayCommand]
    private async Task AddSTIGsAsync()
    {
        var paths = await _filePicker.PickAsync([".xml", ".zip"], allowMultiple: true, "Select STIG XML or ZIP files");
        if (paths.Count > 0)
            await AddSTIGFilesAsync(paths);
    }

    /// <summary>
    /// Copies STIG XML files, and the XML files inside ZIP files, into the library folder and table
    /// (browse and drop); files that hold no benchmark are named in one alert.
    /// </summary>
    public async Task AddSTIGFilesAsync(IEnumerable<string> paths)
    {
        var failed = new List<string>();
        int added = 0;
        IsBusy = true;
        try
        {
            foreach (var path in paths)
            {
                BusyMessage = $"Adding {Path.GetFileName(path)}...";
                var tempFolder = Directory.CreateTempSubdirectory("stiglib-").FullName;
                try
                {
                    var xmlFiles = new List<string> { path };
                    if (path.EndsWith(".zip", StringComparison.OrdinalIgnoreCase))
                    {
                        SafeZipExtractor.ValidateArchive(path);
                        using var archive = ZipFile.OpenRead(path);
                        xmlFiles.Clear();
                        foreach (var entry in archive.Entries.Where(e => e.Name.EndsWith(".xml", StringComparison.OrdinalIgnoreCase)))
                        {
                            var extracted = Path.Combine(tempFolder, entry.Name);
                            entry.ExtractToFile(extracted, overwrite: true);
                            xmlFiles.Add(extracted);
                        }
                    }
                    foreach (var xml in xmlFiles)
                    {
                        try
                        {
                            var benchmark = await _parser.ParseSTIGFileAsync(xml);
                            var libraryFile = filePathFunctions.CopySTIGToLibrary(xml);
                            // A file added again replaces its row.
                            _library.RemoveSTIG(libraryFile);
                            _library.AddSTIGToLibrary(benchmark, libraryFile);
                            added++;
                        }
                        catch (Exception)
                        {
                            failed.Add(Path.GetFileName(xml));
                        }
                    }
                }
                catch (Exception)
                {
                    failed.Add(Path.GetFileName(path));
                }
                finally
                {
                    Directory.Delete(tempFolder, recursive: true);
                }
            }
        }
        finally
        {
            IsBusy = false;
        }

        WeakReferenceMessenger.Default.Send(new STIGLibraryChangedMessage(STIGLibraryChangeType.Added, added));
        if (failed.Count > 0)
            await _dialogs.AlertAsync("Add STIGs", $"These files could not be added as STIGs:\n{string.Join("\n", failed)}", "OK");
    }

    /// <summary>Deletes the STIGs from the library folder and table.</summary>
    public void RemoveSTIGs(IReadOnlyCollection<STIGLibraryItemModel> items)
    {
        foreach (var item in items)
        {
            filePathFunctions.RemoveSTIGFromLibrary(item.Filename);
            _library.RemoveSTIG(item.FilePath);
        }
        WeakReferenceMessenger.Default.Send(new STIGLibraryChangedMessage(STIGLibraryChangeType.Removed, items.Count));
    }

    [RelayCommand]
    private async Task RemoveOutdatedSTIGsAsync()
    {
        int count = _library.GetOutdatedSTIGs().Count;
        if (count == 0 || !await _dialogs.ConfirmAsync("Remove Outdated STIGs",
                $"Remove {count} older version{(count == 1 ? "" : "s")} of STIGs from the library?", "Remove", "Cancel"))
            return;
        _library.RemoveOutdatedSTIGs();
        WeakReferenceMessenger.Default.Send(new STIGLibraryChangedMessage(STIGLibraryChangeType.Removed, count));
    }

    [RelayCommand]
    private async Task BrowseAutoCreatePathAsync()
    {
        var folder = await _folderPicker.PickFolderAsync("Select the folder new checklists are saved to");
        if (!string.IsNullOrWhiteSpace(folder))
            AutoCreatePath = folder;
    }

    /// <summary>The row's "+": one checklist of the STIG, with host info asked when AskForHostInfo is set.</summary>
    [RelayCommand]
    private async Task CreateChecklistAsync(STIGLibraryItemModel item)
    {
        var hostInfo = new Dictionary<string, string>();
        if (AskForHostInfo)
        {
            hostInfo = await new HostInfoPopup(_settingsService).ShowAsync();
            if (hostInfo == null) return;
        }
        hostInfo["Classification"] = DefaultClassification;
        if (await CreateChecklistForItem(item, hostInfo))
            await _dialogs.AlertAsync("Create Complete", "Created 1 checklist.", "OK");
    }

    /// <summary>
    /// One checklist of the STIG in a folder the user picks (or the auto-save folder when auto-save
    /// is on); false when cancelled or when it could not be written.
    /// </summary>
    public async Task<bool> CreateChecklistForItem(STIGLibraryItemModel item, Dictionary<string, string> hostInfo)
    {
        var folder = AutoSaveChecklists && Directory.Exists(AutoCreatePath)
            ? AutoCreatePath
            : await _folderPicker.PickFolderAsync("Select destination folder");
        if (string.IsNullOrWhiteSpace(folder)) return false;

        string? hostname = hostInfo.GetValueOrDefault("Hostname") is { Length: > 0 } h ? h : null;
        var path = Path.Combine(folder, BuildChecklistFileName(item.Filename, item.Version, item.Release, hostname, ChecklistType));
        bool success = await GenerateChecklistFileAsync(item, path, hostInfo);
        if (success && LoadNewChecklistsOnCreation)
            WeakReferenceMessenger.Default.Send(new LoadNewChecklistMessage(path));
        return success;
    }

    /// <summary>
    /// The new checklist's file name: the STIG's name without "_Manual-xccdf" and its V/R part,
    /// led by the hostname when there is one. Example: "web01_U_Demo_STIG_V2R3.ckl".
    /// </summary>
    public static string BuildChecklistFileName(string file, string version, string release, string? hostname, string checklistType)
    {
        var name = Path.GetFileNameWithoutExtension(file);
        foreach (var suffix in new[] { "_Manual-xccdf", "-xccdf" })
            if (name.EndsWith(suffix, StringComparison.OrdinalIgnoreCase)) { name = name[..^suffix.Length]; break; }
        if (!name.Contains($"_V{version}R{release}", StringComparison.OrdinalIgnoreCase))
            name += $"_V{version}R{release}";
        var extension = checklistType.Equals("CKL", StringComparison.OrdinalIgnoreCase) ? ".ckl" : ".cklb";
        return (hostname != null ? $"{hostname}_{name}" : name) + extension;
    }

    /// <summary>Writes a checklist of one library STIG, as CKL or CKLB after ChecklistType.</summary>
    public Task<bool> GenerateChecklistFileAsync(STIGLibraryItemModel item, string path, Dictionary<string, string> hostInfo) =>
        // The CKL transform resolves the STIG by its name in the library folder, the CKLB builder by its path.
        IsCkl ? _parser.GenerateCKLAsync(item.Filename, path, hostInfo) : _parser.GenerateCKLBAsync(item.FilePath, path, hostInfo);

    /// <summary>Writes one checklist holding all the library STIGs, as CKL or CKLB after ChecklistType.</summary>
    public async Task<bool> GenerateCombinedChecklistAsync(List<STIGLibraryItemModel> items, string path, Dictionary<string, string> hostInfo)
    {
        var files = items.Select(i => i.Filename).ToList();
        if (IsCkl)
            return await _parser.GenerateCKLMultipleAsync(files, path, hostInfo);
        await _parser.GenerateCKLBMultipleAsync(files, path, hostInfo);
        return File.Exists(path);
    }

    /// <summary>The page's check box selection: how many rows are checked.</summary>
    public void UpdateSelectionStatus(int count, bool hasSelection) => SelectedCount = hasSelection ? count : 0;

    public void Receive(STIGLibraryChangedMessage message) => MainThread.BeginInvokeOnMainThread(Refresh);

    /// <summary>Shows the library table's items (after any instance changed it).</summary>
    private void Refresh()
    {
        StigLibraryItems.Clear();
        foreach (var item in _library.STIGLibraryItems.ToList())
            StigLibraryItems.Add(item);
        OnPropertyChanged(nameof(HasNoFiles));
        OnPropertyChanged(nameof(HasOutdatedItems));
    }
}
