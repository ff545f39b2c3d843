using System.IO.Compression;
using System.Text.Json.Nodes;
using System.Xml.Linq;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Storage;
using STIGReviewer.Tests.Core;
using STIGReviewer.Tests.Pages;
using STIGreviewerMAUI;
using STIGreviewerMAUI.Services;
using STIGreviewerMAUI.ViewModels;
using STIGreviewerMAUI.Views;
using Telerik.Maui.Controls;
using VelriLio.Core.Helpers;
using VelriLio.Core.Messages;
using VelriLio.Core.Models;
using VelriLio.Maui.DataGridKit.Toolbar;
using VelriLio.Maui.DragDrop.Controls;

namespace STIGReviewer.Tests.Library;

/// <summary>
/// The STIG Library page's jobs, through STIGLibraryViewModel and STIGLibraryPage as MauiProgram
/// joins them; the page sits in a window whose alerts are answered here (as stubs/MauiHost does).
/// </summary>
[Collection("Core")]
public class LibraryPageTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test gets its own temporary folder.
    /// </summary>
    private readonly string _dir = Directory.CreateTempSubdirectory("library-page-").FullName;
    private readonly string _savedAppData;
    private readonly IServiceProvider _services;
    private readonly Dialogs _dialogs = new();
    private readonly List<string> _loaded = [];
    private STIGLibraryViewModel _vm = null!;
    private STIGLibraryPage _page = null!;

    public LibraryPageTests(CoreFixture fixture)
    {
        TestPlatform.Install();
        _services = MauiProgram.CreateMauiApp().Services;
        // A library folder of this test's own.
        _savedAppData = filePathFunctions.AppDataDirectory;
        filePathFunctions.AppDataDirectory = Directory.CreateDirectory(Path.Combine(_dir, "appdata")).FullName;
        // The default messenger is static; Dispose unregisters this instance so later tests do not
        // record into a finished one's list.
        WeakReferenceMessenger.Default.Register<LibraryPageTests, LoadNewChecklistMessage>(this, (r, m) => r._loaded.Add(m.FilePath));
    }

    public void Dispose()
    {
        // AppDataDirectory is static, so it must be put back or the next test would use this
        // test's library folder.
        filePathFunctions.AppDataDirectory = _savedAppData;
        WeakReferenceMessenger.Default.UnregisterAll(this);
        // A test that ends with a popup open, such as the host info form, would otherwise leave
        // RadPopup.OpenPopups non-empty for the next one.
        RadPopup.OpenPopups.ToList().ForEach(p => p.IsOpen = false);
        // The settings the options wrote go back to their defaults for the next tests.
        foreach (var key in new[] { "AutoSaveChecklists", "CreateSeparateChecklists", "RecentAutoCreatePaths", "AutoCreatePath", "AskForHostInfo",
                     "LoadNewChecklistsOnCreation", "ChecklistType", "RequireIPAddressInHostInfo", "RequireMACAddressInHostInfo", "RequireFQDNInHostInfo" })
            Preferences.Default.Remove(key);
    }

    /// <summary>The page over a new view model, shown in a window; files picked come from <paramref name="picked"/>.</summary>
    private void Show(params string[] picked)
    {
        // The dialogs object serves as both the dialog service and the folder picker; the other
        // constructor arguments come from the app's container.
        _vm = ActivatorUtilities.CreateInstance<STIGLibraryViewModel>(_services, new PathPicker(picked), _dialogs, _dialogs);
        _page = new STIGLibraryPage(_vm);
        // Alerts shown by the page go to the same recorder the view model's dialogs use.
        TestPlatform.ShowInWindow(_page, _services, _dialogs.Answer);
    }

    private async Task AddLibraryAsync(params string[] dataFiles) =>
        await _vm.AddSTIGFilesAsync(dataFiles.Select(CoreFixture.DataPath));

    /// <summary>
    /// Items not named are unchecked, so each call replaces the whole selection.
    /// </summary>
    private void Check(params string[] stigIds)
    {
        foreach (var item in _vm.StigLibraryItems)
            item.IsSelected = stigIds.Contains(item.STIGId);
    }

    /// <summary>The toolbar holds the page's Remove and Create items in its selection group.</summary>
    private ButtonToolbarItem ToolbarButton(string text) =>
        _page.GetVisualTreeDescendants().OfType<DataGridToolbar>().Single().FindByName<GroupToolbarItem>("PART_SelectionGroup").Items
            .OfType<ButtonToolbarItem>().Single(i => i.Text == text);

    /// <summary>
    /// Polls for up to 300 × 50 ms = 15 s. The final assert makes a timeout fail rather than pass
    /// silently.
    /// </summary>
    private static async Task Until(Func<bool> condition)
    {
        for (int i = 0; i < 300 && !condition(); i++) await Task.Delay(50);
        Assert.True(condition());
    }

    [Fact]
    public async Task AddSTIGs_XmlByBrowseAndZipByDrop_TheGridListsThem()
    {
        // The archive holds a root entry, an entry in a subfolder, an XML file that is not a
        // benchmark, and a non-XML file.
        var zip = Path.Combine(_dir, "stigs.zip");
        using (var archive = ZipFile.Open(zip, ZipArchiveMode.Create))
        {
            archive.CreateEntryFromFile(CoreFixture.DataPath("B/B_Alpha_V1R1-xccdf.xml"), "B_Alpha_V1R1-xccdf.xml");
            archive.CreateEntryFromFile(CoreFixture.DataPath("B/B_Beta_V1R1-xccdf.xml"), "nested/B_Beta_V1R1-xccdf.xml");
            using (var writer = new StreamWriter(archive.CreateEntry("notes.xml").Open())) writer.Write("<notes/>");
            archive.CreateEntry("readme.txt");
        }
        // The browse picker returns the Demo file.
        Show(CoreFixture.DataPath("U_Demo_STIG_V2R3_Manual-xccdf.xml"));

        await _vm.AddSTIGsCommand.ExecuteAsync(null);
        var data = new DataPackage();
        data.Properties.Add("FilePaths", new[] { zip });
        await _page.GetVisualTreeDescendants().OfType<DragDropOverlay>().Single().HandleDropAsync(new DropEventArgs(data.View));
        // The browse and the drop finish on their own. The test waits for all three STIGs and the
        // one alert.
        await Until(() => _vm.StigLibraryItems.Count == 3 && _dialogs.Alerts.Count == 1);

        var grid = _page.GetVisualTreeDescendants().OfType<RadDataGrid>().Single();
        // Ordered, so the assertion does not depend on the grid's row order.
        Assert.Equal(["Alpha_STIG", "Beta_STIG", "Demo_STIG"],
            grid.GetDataView().Items.OfType<STIGLibraryItemModel>().Select(i => i.STIGId).Order());
        Assert.All(_vm.StigLibraryItems, i => Assert.True(File.Exists(Path.Combine(filePathFunctions.stiglibPath(), i.Filename))));
        Assert.False(_vm.HasNoFiles);
        // The XML that holds no benchmark is named, and stays out of the library.
        Assert.Contains("notes.xml", _dialogs.Alerts.Single());
        Assert.False(File.Exists(Path.Combine(filePathFunctions.stiglibPath(), "notes.xml")));
    }

    [Fact]
    public async Task LibraryPreloadedAtStart_ShowsOnThePageOfAnotherViewModel()
    {
        Show();
        filePathFunctions.CopySTIGToLibrary(CoreFixture.DataPath("B/B_Beta_V1R1-xccdf.xml"));
        File.WriteAllText(Path.Combine(filePathFunctions.stiglibPath(), "notes.xml"), "<notes/>");

        // As App does: its own (transient) view model reads the folder.
        await _services.GetRequiredService<STIGLibraryViewModel>().LoadSTIGLibraryFromFolder();

        // The page's view model lists the STIG even though another view model read the folder, and
        // notes.xml in the folder adds no item.
        Assert.Equal("Beta_STIG", Assert.Single(_vm.StigLibraryItems).STIGId);
        Assert.False(_vm.HasNoFiles);
    }

    [Fact]
    public async Task RemoveSelected_DeletesTheCheckedSTIGs()
    {
        Show();
        await AddLibraryAsync("B/B_Alpha_V1R2-xccdf.xml", "B/B_Beta_V1R1-xccdf.xml");
        Check("Beta_STIG");

        // The click goes through the toolbar. The confirmation it raises is accepted by Dialogs.
        ToolbarButton("Remove").SendClicked();
        await Until(() => _vm.StigLibraryItems.Count == 1);

        Assert.Equal("Alpha_STIG", _vm.StigLibraryItems.Single().STIGId);
        Assert.StartsWith("Confirm: Remove 1 selected STIG", _dialogs.Alerts.Single());
        Assert.False(File.Exists(Path.Combine(filePathFunctions.stiglibPath(), "B_Beta_V1R1-xccdf.xml")));
    }

    [Fact]
    public async Task RemoveOutdated_KeepsTheNewestRelease()
    {
        Show();
        // Alpha is present in releases 1 and 2, so one Alpha item counts as outdated.
        await AddLibraryAsync("B/B_Alpha_V1R1-xccdf.xml", "B/B_Alpha_V1R2-xccdf.xml", "B/B_Beta_V1R1-xccdf.xml");
        Assert.True(_vm.HasOutdatedItems);

        await _vm.RemoveOutdatedSTIGsCommand.ExecuteAsync(null);

        Assert.Equal([("Alpha_STIG", "2"), ("Beta_STIG", "1")], _vm.StigLibraryItems.Select(i => (i.STIGId, i.Release)).Order());
        Assert.False(_vm.HasOutdatedItems);
        Assert.False(File.Exists(Path.Combine(filePathFunctions.stiglibPath(), "B_Alpha_V1R1-xccdf.xml")));
    }

    [Theory]
    [InlineData(true, "CKL")]
    [InlineData(true, "CKLB")]
    [InlineData(false, "CKL")]
    [InlineData(false, "CKLB")]
    public async Task CreateSelected_OnePerSTIGOrCombined_IntoTheAutoSaveFolder(bool separate, string type)
    {
        Show();
        await AddLibraryAsync("B/B_Alpha_V1R2-xccdf.xml", "B/B_Beta_V1R1-xccdf.xml");
        var output = Directory.CreateDirectory(Path.Combine(_dir, "out")).FullName;
        (_vm.AutoSaveChecklists, _vm.AutoCreatePath, _vm.AskForHostInfo) = (true, output, false);
        (_vm.CreateSeparateChecklists, _vm.ChecklistType, _vm.LoadNewChecklistsOnCreation) = (separate, type, false);
        Check("Alpha_STIG", "Beta_STIG");

        ToolbarButton("Create").SendClicked();
        // Creation is waited on through the alerts it raises, two here.
        await Until(() => _dialogs.Alerts.Count == 2);

        var ext = "." + type.ToLowerInvariant();
        var files = Directory.GetFiles(output).Select(Path.GetFileName).Order().ToList();
        // Separate files take the library file name without "-xccdf". The combined one carries
        // today's date as yyyyMMdd.
        Assert.Equal(separate ? ["B_Alpha_V1R2" + ext, "B_Beta_V1R1" + ext] : [$"Combined_STIGs_{DateTime.Now:yyyyMMdd}{ext}"], files);
        // Each file holds its STIGs: one each, or both in the combined one.
        var stigCounts = files.Select(f => Path.Combine(output, f!)).Select(p => type == "CKL"
            ? XDocument.Load(p).Root!.Element("STIGS")!.Elements("iSTIG").Count()
            : JsonNode.Parse(File.ReadAllText(p))!["stigs"]!.AsArray().Count);
        Assert.Equal(separate ? [1, 1] : [2], stigCounts);
        // The host info (here the default classification) reaches every file, combined CKLB included.
        Assert.All(files.Select(f => Path.Combine(output, f!)), p => Assert.Equal(_vm.DefaultClassification, type == "CKL"
            ? XDocument.Load(p).Root!.Element("ASSET")!.Element("MARKING")!.Value
            : (string?)JsonNode.Parse(File.ReadAllText(p))!["target_data"]!["classification"]));
        // Creation clears the selection.
        Assert.All(_vm.StigLibraryItems, i => Assert.False(i.IsSelected));
        Assert.Empty(_loaded);
    }

    [Fact]
    public async Task CreateWithHostInfo_AMissingHostnameIsRefused()
    {
        Show();
        await AddLibraryAsync("U_Demo_STIG_V2R3_Manual-xccdf.xml");
        var output = Directory.CreateDirectory(Path.Combine(_dir, "out")).FullName;
        (_vm.AutoSaveChecklists, _vm.AutoCreatePath, _vm.AskForHostInfo, _vm.ChecklistType) = (true, output, true, "CKL");
        // Only the hostname is required (the Business Rules may have asked for more).
        (_vm.SettingsService.RequireIPAddressInHostInfo, _vm.SettingsService.RequireMACAddressInHostInfo, _vm.SettingsService.RequireFQDNInHostInfo) = (false, false, false);
        Check("Demo_STIG");

        ToolbarButton("Create").SendClicked();
        // The host info form is the only popup open.
        var form = Assert.Single(RadPopup.OpenPopups).Content!;
        var add = form.GetVisualTreeDescendants().OfType<RadButton>().Single(b => b.Text == "Add Host Info");
        // The first click has an empty hostname.
        add.SendClicked();

        Assert.Equal("Validation Error: Hostname is required", Assert.Single(_dialogs.Alerts));
        // The refusal keeps the form open and writes nothing.
        Assert.Single(RadPopup.OpenPopups);
        Assert.Empty(Directory.GetFiles(output));

        form.GetVisualTreeDescendants().OfType<RadEntry>().First().Text = "web01";
        add.SendClicked();
        // Three alerts in all: the validation error plus the creation's own.
        await Until(() => _dialogs.Alerts.Count == 3);

        Assert.Empty(RadPopup.OpenPopups);
        // The hostname prefixes the name: web01 + "_" + U_Demo_STIG_V2R3.
        var ckl = XDocument.Load(Path.Combine(output, "web01_U_Demo_STIG_V2R3.ckl"));
        Assert.Equal("web01", ckl.Root!.Element("ASSET")!.Element("HOST_NAME")!.Value);
    }

    [Fact]
    public async Task LoadNewChecklistsOnCreation_SendsTheNewFileToTheChecklistsPage()
    {
        Show();
        await AddLibraryAsync("B/B_Beta_V1R1-xccdf.xml");
        var output = Directory.CreateDirectory(Path.Combine(_dir, "out")).FullName;
        // Auto-save is off, so the folder comes from the picker, which answers this folder.
        _dialogs.Folder = output;
        (_vm.AutoSaveChecklists, _vm.AskForHostInfo, _vm.ChecklistType, _vm.LoadNewChecklistsOnCreation) = (false, false, "CKLB", true);

        // The row's "+": no auto-save, so the folder is picked.
        await _vm.CreateChecklistCommand.ExecuteAsync(_vm.StigLibraryItems.Single());

        var path = Path.Combine(output, "B_Beta_V1R1.cklb");
        Assert.True(File.Exists(path));
        // The new file's path arrives as a LoadNewChecklistMessage.
        Assert.Equal([path], _loaded);
    }

    /// <summary>Alerts are recorded as "title: message" and accepted; the folder picker answers <see cref="Folder"/>.</summary>
    private sealed class Dialogs : IDialogService, IEditableFolderPicker
    {
        public readonly List<string> Alerts = [];
        public string? Folder { get; set; }

        /// <summary>
        /// Every confirmation is answered true.
        /// </summary>
        public Task<bool> Answer(Page page, AlertArguments args)
        {
            lock (Alerts) Alerts.Add($"{args.Title}: {args.Message}");
            return Task.FromResult(true);
        }

        public Task AlertAsync(string title, string message, string cancel) => Answer(null!, new AlertArguments(title, message, null, cancel));
        public Task<bool> ConfirmAsync(string title, string message, string accept, string cancel) => Answer(null!, new AlertArguments(title, message, accept, cancel));
        /// <summary>
        /// Any prompt fails the test.
        /// </summary>
        public Task<string?> PromptAsync(string title, string message, string accept, string cancel, string? placeholder, string initialValue) => throw new NotSupportedException();
        public Task<string?> PickFolderAsync(string title) => Task.FromResult(Folder);
    }
}
