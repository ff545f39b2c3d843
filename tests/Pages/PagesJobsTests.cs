/*
 * Tests for the Business Rules, Theme Settings, STIG Revisions, Reference Files and SCAP to
 * Checklist jobs, using real services and real files written to temp folders. Listen registers
 * this test instance with WeakReferenceMessenger for one message type and stores what arrives in
 * _messages. Each test unregisters at its end, so assertions see only messages sent during that
 * test. The revisions and POA&M tests open an editor from the MauiProgram service provider and
 * poll it with Until, because the editor reacts to messages instead of direct calls. The refusal
 * tests check that a failed load keeps no path, lists no file and sends no message.
 */
using ClosedXML.Excel;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using STIGReviewer.Tests.Core;
using STIGreviewerMAUI;
using STIGreviewerMAUI.Services;
using STIGreviewerMAUI.ViewModels;
using STIGreviewerMAUI.Views;
using Telerik.Maui.Controls;
using VelriLio.Core.DataStores;
using VelriLio.Core.Helpers;
using VelriLio.Core.Messages;
using VelriLio.Core.Services;

namespace STIGReviewer.Tests.Pages;

/// <summary>
/// The jobs of the Business Rules, Theme Settings, STIG Revisions, Reference Files and SCAP to
/// Checklist pages, through their view models (or page) and the services MauiProgram registers;
/// an editor open meanwhile follows the revisions and the POA&amp;M.
/// </summary>
[Collection("Core")]
public class PagesJobsTests
{
    /// <summary>
    /// The shared "Core" collection fixture supplies ControlInfo to the parser services.
    /// </summary>
    private readonly CoreFixture _fixture;
    private readonly ISettingsService _settings;
    /// <summary>
    /// Holds the messages of whichever types Listen registered, in arrival order. The list belongs
    /// to one test instance.
    /// </summary>
    private readonly List<object> _messages = [];

    public PagesJobsTests(CoreFixture fixture)
    {
        TestPlatform.Install();
        _fixture = fixture;
        // A SettingsService of the test's own. The tests read from it values that other instances
        // wrote.
        _settings = new SettingsService();
    }

    /// <summary>
    /// The handler reaches the list through the recipient argument r, not through a captured this.
    /// </summary>
    private void Listen<TMessage>() where TMessage : class =>
        WeakReferenceMessenger.Default.Register<PagesJobsTests, TMessage>(this, (r, m) => r._messages.Add(m));

    [Fact]
    public void BusinessRules_ChangeReachesSettingsReadersAndIsAnnounced()
    {
        Listen<BusinessRulesChangedMessage>();
        var vm = new BusinessRulesViewModel(_settings);

        vm.RequireIPAddressInHostInfo = true;
        vm.NewClassificationValue = "SECRET//REL";
        vm.AddClassificationValueCommand.Execute(null);
        vm.RemoveClassificationValueCommand.Execute("CUI");

        // Pages read the rules from their own settings service instance.
        var reader = new SettingsService();
        Assert.True(reader.RequireIPAddressInHostInfo);
        Assert.Contains("SECRET//REL", reader.ClassificationValues);
        Assert.DoesNotContain("CUI", reader.ClassificationValues);
        Assert.Equal(["RequireIPAddressInHostInfo", "ClassificationValues", "ClassificationValues"],
            _messages.Cast<BusinessRulesChangedMessage>().Select(m => m.SettingName));
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    [Fact]
    public void ThemeSettings_ChoiceAppliesAtOnceAndIsReadBackAtStart()
    {
        // The theme page needs an Application.Current whose resources hold Telerik theme
        // resources, so that its choices have somewhere to apply.
        var app = new Application();
        app.Resources.MergedDictionaries.Add(new TelerikThemeResources());
        Application.Current = app;
        var page = new ThemeSettingsPage(new ThemeService());

        page.FindByName<RadComboBox>("SwatchComboBox").SelectedItem = "Fjord";
        // The Fjord swatch maps to TelerikMainDark here, and it is saved as (no theme, swatch
        // Fjord).
        Assert.Equal(TelerikTheme.TelerikMainDark, TelerikThemeResources.Current.Theme);
        Assert.Equal((null, "Fjord"), ThemeService.LoadSavedThemeChoice());

        page.FindByName<RadComboBox>("ThemeComboBox").SelectedItem = TelerikTheme.TelerikPurple;
        Assert.Equal(TelerikTheme.TelerikPurple, TelerikThemeResources.Current.Theme);
        // Choosing a theme saves (theme, no swatch) and clears the swatch box, so only one of the
        // two choices is ever saved.
        Assert.Equal((TelerikTheme.TelerikPurple, null), ThemeService.LoadSavedThemeChoice());
        Assert.Null(page.FindByName<RadComboBox>("SwatchComboBox").SelectedItem);

        // The next page shows the saved choice.
        Assert.Equal(TelerikTheme.TelerikPurple, new ThemeSettingsPage(new ThemeService()).FindByName<RadComboBox>("ThemeComboBox").SelectedItem);
    }

    [Fact]
    public async Task STIGRevisions_LoadKeepsPathSendsMessageAndMarksRevisedRules()
    {
        Listen<STIGRevisionsChangedMessage>();
        var services = MauiProgram.CreateMauiApp().Services;
        var editor = await Editor(services);
        var path = CoreFixture.Copy("stig_revisions.json");
        // The app's services provide the store and settings. The PathPicker is passed in
        // explicitly so the command loads this file without a dialog.
        var vm = ActivatorUtilities.CreateInstance<STIGRevisionsViewModel>(services, new PathPicker(path));

        await vm.LoadRevisionsFileCommand.ExecuteAsync(null);

        // _settings is a separate instance and still reads the path the view model saved.
        Assert.Equal(path, _settings.STIGRevisionsFilePath);
        var first = vm.Revisions[0];
        // Worked example: the file gives 2 revisions, and the first is Quarter 1, Version 2,
        // Release 3.
        Assert.Equal((2, 1, 2, 3), (vm.Revisions.Count, (int)first["Quarter"], (int)first["Version"], (int)first["Release"]));
        var message = Assert.IsType<STIGRevisionsChangedMessage>(Assert.Single(_messages));
        Assert.Equal((STIGRevisionsChangeType.Loaded, "Q1", "2024"), (message.ChangeType, message.Quarter, message.Year));
        // The open editor marks its revised rules.
        await Until(() => editor.SelectedRevisionText == "Check text updated.");
        // The editor's first two rules are revised and the other two have no revision text.
        Assert.Equal(["Check text updated.", "New rule.", "", ""], editor.GridItems.Select(i => i.Revision));

        // A broken file leaves these revisions loaded, remembered and shown, with the error message.
        var broken = Path.Combine(Path.GetDirectoryName(path)!, "broken.json");
        File.WriteAllText(broken, "{ not json");
        var again = ActivatorUtilities.CreateInstance<STIGRevisionsViewModel>(services, new PathPicker(broken));
        await again.LoadRevisionsFileCommand.ExecuteAsync(null);
        Assert.StartsWith("Failed to load the STIG revisions file", again.StatusMessage);
        // The second view model also shows 2 revisions and the first path, so the revisions it
        // shows are shared through the app's services.
        Assert.Equal((2, path, path), (again.Revisions.Count, again.SourceFilePath, _settings.STIGRevisionsFilePath));

        vm.ClearRevisionsCommand.Execute(null);
        Assert.Equal(string.Empty, _settings.STIGRevisionsFilePath);
        Assert.True(vm.HasNoRevisions);
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    [Fact]
    public async Task ReferenceFiles_POAMLoadFeedsPOAMMarksAndRemoveClearsThem()
    {
        Listen<ReferenceFilesChangedMessage>();
        var services = MauiProgram.CreateMauiApp().Services;
        var editor = await Editor(services);
        // The workbook has one POA&M row, for V-1001 on HOST1.
        var path = Workbook("POA&M");
        var state = new ReferenceFileStateService();

        await new ReferenceFilesViewModel(state, new eMASSPOAMLoader(), new PathPicker(path)).LoadPOAMFileCommand.ExecuteAsync(null);

        // The open editor marks the findings on the POA&M.
        await Until(() => editor.IsSelectedItemInPOAM);
        Assert.Equal("No", editor.GridItems[1].IneMassPOAM);
        var noHeader = Path.Combine(Directory.CreateTempSubdirectory("poam-").FullName, "noheader.xlsx");
        using (var workbook = new XLWorkbook()) { workbook.AddWorksheet("POA&M").Cell(1, 1).Value = "V-1001"; workbook.SaveAs(noHeader); }
        // A new page (transient view model) lists the file from the state service.
        var vm = new ReferenceFilesViewModel(state, new eMASSPOAMLoader(), new PathPicker(noHeader));
        var file = Assert.Single(vm.ReferenceFiles);
        Assert.Equal((ReferenceFilesViewModel.eMASSPOAMFileType, 1), (file.FileType, file.RecordCount));

        // A POA&M sheet without a header row leaves the loaded POA&M listed and in use, with the error message.
        await vm.LoadPOAMFileCommand.ExecuteAsync(null);
        Assert.EndsWith("Could not find header row in Excel file", vm.StatusMessage);
        // The failed load keeps the same file object listed, and a freshly opened editor still
        // shows its first finding as on the POA&M.
        Assert.Same(file, Assert.Single(vm.ReferenceFiles));
        Assert.Equal("Yes", (await Editor(services)).GridItems[0].IneMassPOAM);

        file.IsSelected = true;
        await vm.RemoveSelectedFilesCommand.ExecuteAsync(null);

        Assert.True(vm.HasNoFiles);
        Assert.False(state.HasLoadedFiles);
        await Until(() => editor.GridItems[0].IneMassPOAM == "No eMASS POA&M loaded");
        // Exactly two messages arrive: Added on load and Cleared on removal. The failed load sends
        // none.
        Assert.Equal([ReferenceFilesChangeType.Added, ReferenceFilesChangeType.Cleared], _messages.Cast<ReferenceFilesChangedMessage>().Select(m => m.ChangeType));
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    [Fact]
    public async Task SCAPToChecklist_CreatesChecklistWithResultStatusesAndHostFacts()
    {
        Listen<LoadNewChecklistMessage>();
        var library = new STIGLibraryDataStore();
        // The STIG is copied into the library folder and parsed before the page is built, so the
        // results can be matched to it.
        var stigPath = filePathFunctions.CopySTIGToLibrary(CoreFixture.DataPath("U_Demo_STIG_V2R3_Manual-xccdf.xml"));
        library.AddSTIGToLibrary(await XccdfParser.ParseFileAsync(stigPath), stigPath);
        // The test results are imported only with this setting on, which the status assertions
        // depend on.
        _settings.ImportScapTestResult = true;
        var parser = new ChecklistParserService(_fixture.ControlInfo, _settings, new STIGLibraryFunctions(library));
        var page = new SCAPToChecklist(new ScapXmlReader(), new STIGParserService(_fixture.ControlInfo), parser, new ChecklistSaveService(),
            library, _settings, new PathPicker());

        await page.LoadResultsAsync(CoreFixture.DataPath(Path.Combine("K", "xccdf-DEMOHOST-results.xml")));
        var created = await page.CreateChecklistAsync(Directory.CreateTempSubdirectory("scap-").FullName);

        // The file name joins the host name and the STIG file name, with a .cklb extension.
        Assert.Equal("DEMOHOST_U_Demo_STIG_V2R3_Manual-xccdf.cklb", Path.GetFileName(created));
        var data = await parser.ReadChecklistFileDataAsync(created!);
        Assert.Equal(("DEMOHOST", "10.0.0.5", "demohost.example.test"), (data.Host.Hostname, data.Host.HostIP, data.Host.HostFQDN));
        var findings = data.Findings.ToDictionary(f => f.VulnId);
        Assert.Equal("Open", TranslationService.NormalizeStatusToDisplay(findings["V-1001"].Status));
        Assert.Equal("minlen is 8", findings["V-1001"].FindingDetails);
        Assert.Equal("Not A Finding", TranslationService.NormalizeStatusToDisplay(findings["V-1002"].Status));
        // The created checklist is announced with its own path.
        Assert.Equal(created, Assert.IsType<LoadNewChecklistMessage>(Assert.Single(_messages)).FilePath);
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    /// <summary>Demo_HOST1.ckl open in an editor of <paramref name="services"/> (its first finding selected).</summary>
    private static async Task<EditChecklistViewModel> Editor(IServiceProvider services)
    {
        var editor = services.GetRequiredService<EditChecklistViewModel>();
        // Awaiting the load means the editor's grid items and selection exist before the caller
        // starts polling it.
        await editor.LoadChecklistFileAsync(CoreFixture.Copy("Demo_HOST1.ckl"));
        return editor;
    }

    private static async Task Until(Func<bool> done)
    {
        // Polls up to 100 times at 50 ms, about 5 seconds. The final assert re-checks the
        // condition, so a timeout fails there.
        for (int i = 0; i < 100 && !done(); i++) await Task.Delay(50);
        Assert.True(done());
    }

    /// <summary>A small eMASS POA&amp;M workbook: one row for V-1001 on HOST1, on a sheet of the given name.</summary>
    private static string Workbook(string sheetName)
    {
        // Each call gets its own temp subdirectory, so the fixed file name never collides between
        // calls.
        var path = Path.Combine(Directory.CreateTempSubdirectory("poam-").FullName, "poam.xlsx");
        using var workbook = new XLWorkbook();
        var sheet = workbook.AddWorksheet(sheetName);
        // Row 1 is the header the loader looks for and row 2 is the only record. ClosedXML cells
        // are 1-based, hence r + 1 and c + 1.
        string[][] rows = [["ID", "POA&M Item ID", "Security Checks", "Devices Affected", "POA&M Status"], ["1", "100", "V-1001", "HOST1", "Ongoing"]];
        for (var r = 0; r < rows.Length; r++)
            for (var c = 0; c < rows[r].Length; c++)
                sheet.Cell(r + 1, c + 1).Value = rows[r][c];
        workbook.SaveAs(path);
        return path;
    }

    // Refusals the jobs rest on: nothing is kept, listed or announced.

    [Fact]
    public async Task STIGRevisions_UnreadableFile_KeepsNoPathAndSendsNothing()
    {
        // The store, loader and view model are built by hand, with no app services.
        Listen<STIGRevisionsChangedMessage>();
        var store = new STIGRevisionsDataStore();
        var path = Path.Combine(Directory.CreateTempSubdirectory("revisions-").FullName, "revisions.json");
        File.WriteAllText(path, "{ not json");
        // The path is cleared first, so the empty path afterwards proves the failed load wrote
        // nothing.
        _settings.STIGRevisionsFilePath = string.Empty;
        var vm = new STIGRevisionsViewModel(new STIGRevisionsLoader(store, _settings), store, _settings, new PathPicker(path));

        await vm.LoadRevisionsFileCommand.ExecuteAsync(null);

        Assert.StartsWith("Failed to load the STIG revisions file", vm.StatusMessage);
        Assert.Equal(string.Empty, _settings.STIGRevisionsFilePath);
        Assert.Empty(_messages);
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    [Fact]
    public async Task ReferenceFiles_WorkbookWithoutPOAMSheetOrBlocked_IsNotListed()
    {
        Listen<ReferenceFilesChangedMessage>();
        // The workbook's only sheet is named Findings, so there is no POA&M sheet.
        var vm = new ReferenceFilesViewModel(new ReferenceFileStateService(), new eMASSPOAMLoader(), new PathPicker(Workbook("Findings")));

        await vm.LoadPOAMFileCommand.ExecuteAsync(null);

        Assert.StartsWith("No 'POA&M' worksheet found", vm.StatusMessage);
        Assert.True(vm.HasNoFiles);

        // A file marked as downloaded is not unblocked when there is no handler to ask the user.
        var blocked = Workbook("POA&M");
        // Writes a Zone.Identifier alternate data stream next to the workbook, which marks the
        // file as downloaded.
        File.WriteAllText($"{blocked}:Zone.Identifier", "[ZoneTransfer]\nZoneId=3");
        // ConfirmHandler is static, so it is saved, cleared for this load and restored in finally
        // for the other tests.
        var handler = eMASSPOAMLoader.ConfirmHandler;
        eMASSPOAMLoader.ConfirmHandler = null;
        vm = new ReferenceFilesViewModel(new ReferenceFileStateService(), new eMASSPOAMLoader(), new PathPicker(blocked));
        try { await vm.LoadPOAMFileCommand.ExecuteAsync(null); }
        finally { eMASSPOAMLoader.ConfirmHandler = handler; }
        Assert.Equal("File is blocked and user chose not to unblock.", vm.StatusMessage);
        Assert.True(vm.HasNoFiles);
        Assert.Empty(_messages);
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    [Fact]
    public async Task SCAPToChecklist_ResultsWithoutLibrarySTIG_CreateNothing()
    {
        // The library stays empty, so no STIG matches the loaded results.
        var library = new STIGLibraryDataStore();
        var page = new SCAPToChecklist(new ScapXmlReader(), new STIGParserService(_fixture.ControlInfo),
            new ChecklistParserService(_fixture.ControlInfo, _settings, new STIGLibraryFunctions(library)), new ChecklistSaveService(), library, _settings, new PathPicker());

        await page.LoadResultsAsync(CoreFixture.DataPath(Path.Combine("K", "xccdf-DEMOHOST-results.xml")));

        // With no matching STIG the Create button stays disabled, and calling CreateChecklistAsync
        // directly returns null and creates no file.
        Assert.False(page.FindByName<RadButton>("CreateButton").IsEnabled);
        Assert.Null(await page.CreateChecklistAsync(Directory.CreateTempSubdirectory("scap-").FullName));
    }
}
