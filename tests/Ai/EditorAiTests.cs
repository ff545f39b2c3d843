/*
 * Drives the checklist editor's AI fills from start to finish. Each test loads a temp copy of a
 * demo checklist into a fully wired EditChecklistViewModel and connects LlmService to a local
 * ChatServer on a free port. It then checks the answer in the view model, in the grid row and in
 * the file parsed back from disk. The tests cover which prompt runs, and that text lands on the
 * finding the request was built from even when the selection moves. They also cover fills started
 * by a status change, bulk fills with cancel, note drafting and the not-connected path. Alerts are
 * recorded as strings rather than shown.
 */
using LlmServer;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Storage;
using STIGReviewer.Tests.Core;
using STIGreviewerMAUI.Models;
using STIGreviewerMAUI.Services;
using STIGreviewerMAUI.ViewModels;
using STIGreviewerMAUI.Views;
using Telerik.Maui.Controls;
using VelriLio.Core.DataStores;
using VelriLio.Core.Helpers;
using VelriLio.Core.Models;
using VelriLio.Core.Services;

namespace STIGReviewer.Tests.Ai;

/// <summary>
/// The editor's AI jobs through EditChecklistViewModel, as EditChecklistPage joins it, on a copy of Demo_HOST1.ckl,
/// with LlmService connected to the LlmServer stand-in.
/// </summary>
[Collection("Core")]
public sealed class EditorAiTests : IDisposable
{
    private readonly CoreFixture _fx;
    /// <summary>
    /// Settings come from a DispatchProxy that keeps values in a dictionary, so anything never set
    /// reads as an empty string, an empty list or the type's default.
    /// </summary>
    private readonly ISettingsService _settings = FakeSettings.Create();
    /// <summary>
    /// Records every alert as "title: message". NoProviderConfigured also hands its Answer method
    /// to the window, so page alerts land in the same list.
    /// </summary>
    private readonly Alerts _alerts = new();
    /// <summary>
    /// The same revisions store instance goes both to RevisionStatusService and directly to the
    /// view model in Open.
    /// </summary>
    private readonly STIGRevisionsDataStore _revisions = new();
    private readonly LlmService _llm = new();
    /// <summary>
    /// xUnit builds a new instance per test, so each test edits its own copy in a fresh temp folder
    /// and disk writes never leak between tests.
    /// </summary>
    private readonly string _path = CoreFixture.Copy("Demo_HOST1.ckl");
    private readonly int _port = TestPlatform.FreePort();
    private readonly ChatServer _server;

    public EditorAiTests(CoreFixture fx)
    {
        _fx = fx;
        TestPlatform.Install();
        // The server is started per test on the port picked above and stopped in Dispose.
        _server = ChatServer.Start(_port);
    }

    public void Dispose() => _server.Dispose();

    /// <summary>
    /// Returns LlmService's own result for connecting to the local server's /v1 path. Some tests
    /// assert it and others only await it.
    /// </summary>
    private Task<bool> Connect() => _llm.ConnectAsync(new LlmConnectionSettings
    { Provider = LlmProvider.Local, Endpoint = $"http://127.0.0.1:{_port}/v1", ModelId = "stand-in" });

    /// <summary>
    /// Wires the view model from the same kinds of collaborators the page uses, loads the copied
    /// checklist, and selects one row. Single throws unless exactly one row has that VulnID.
    /// </summary>
    private async Task<EditChecklistViewModel> Open(string select = "V-1001")
    {
        var functions = new STIGLibraryFunctions(new STIGLibraryDataStore());
        var parser = new ChecklistParserService(_fx.ControlInfo, _settings, functions);
        var save = new ChecklistSaveService();
        // The parser and save service created above are also handed to ChecklistUpdateService, so
        // both paths read and write through the same instances.
        var vm = new EditChecklistViewModel(_llm, new AiPromptStore(), new AnswerFileService(_settings), _alerts, parser, save,
            new RevisionStatusService(_revisions), _revisions, functions, new ChecklistUpdateService(parser, save, new STIGParserService(_fx.ControlInfo), functions),
            new TelerikExcelFindingsReader(), new ExcelFindingsImportFlow(new TelerikExcelFindingsReader(), null!), new ScapXmlReader(),
            new TelerikPoamPopupService(_settings), new ConvertChecklistService(), _settings, new NotesService(_settings), null!,
            new TelerikChecklistPdfExportService(), new TelerikChecklistWordExportService(), new eMASSPOAMLoader());
        // Loading must finish before selecting, because GridItems is filled by this call.
        await vm.LoadChecklistFileAsync(_path);
        vm.SelectedEditGridItem = vm.GridItems.Single(i => i.VulnID == select);
        return vm;
    }

    private static async Task Until(Func<bool> done)
    {
        // Polls up to 100 times at 50 ms (about 5 seconds). The final Assert makes a timeout fail
        // the test instead of passing silently.
        for (int i = 0; i < 100 && !done(); i++) await Task.Delay(50);
        Assert.True(done());
    }

    /// <summary>
    /// Parses the file again with a fresh parser, so asserts see what was saved rather than the
    /// view model's in-memory finding.
    /// </summary>
    private async Task<ChecklistFinding> OnDisk(string vulnId) =>
        (await new ChecklistParserService(_fx.ControlInfo, _settings, new STIGLibraryFunctions(new STIGLibraryDataStore()))
            .ReadChecklistFileDataAsync(_path)).Findings.Single(f => f.VulnId == vulnId);

    [Fact]
    public async Task FillFindingDetails_WritesTheAnswerToTheFindingAndTheFile()
    {
        // The editor is opened before connecting here, so the view model must pick up the
        // connection made after it was built.
        var vm = await Open("V-1002");
        var ready = 0;
        // Counts IsAiReady change notifications. Connecting should raise exactly one, and
        // disconnecting a second.
        vm.PropertyChanged += (_, e) => ready += e.PropertyName == nameof(vm.IsAiReady) ? 1 : 0;
        Assert.True(await Connect());
        Assert.Equal((1, true), (ready, vm.IsAiReady));

        vm.FillFindingDetailsWithAiCommand.Execute(null);

        // Waits only for the answer's prefix. The next asserts check that the rendered prompt text
        // is inside it.
        await Until(() => vm.FindingDetails?.StartsWith("Summary of ") == true);
        // The linked prompt by default (the built-in Not a Finding prompt), rendered for V-1002.
        Assert.Contains("Rule: Accounts must be reviewed.", vm.FindingDetails);
        // The grid row for V-1002 must hold the same text as the editor fields.
        Assert.Equal(vm.FindingDetails, vm.GridItems.Single(i => i.VulnID == "V-1002").FindingDetails);
        // Saving can lag behind the in-memory update, so this polls the file up to 50 times at 100
        // ms before the hard assert.
        for (int i = 0; i < 50 && (await OnDisk("V-1002")).FindingDetails != vm.FindingDetails; i++) await Task.Delay(100);
        Assert.Equal(vm.FindingDetails, (await OnDisk("V-1002")).FindingDetails);
        _llm.Disconnect();
        Assert.Equal((2, false), (ready, vm.IsAiReady));
    }

    [Fact]
    public async Task FillComments_UsesThePromptLinkedToTheButton()
    {
        await Connect();
        var vm = await Open("V-1003");
        // A custom template whose {VulnID} placeholder is filled from the selected finding. The
        // expected answer wraps it as "Summary of 1 line: Comment on V-1003.".
        var mine = new AiPrompt { Name = "Mine", Template = "Comment on {VulnID}" };
        vm.AiPrompts.Save(mine);
        // The link is set only for the comments target. The assert below shows the finding-details
        // link still points at the built-in prompt.
        vm.SetLinkedPromptId(EditChecklistViewModel.AiTargetComments, mine.Id);

        vm.FillCommentsWithAiCommand.Execute(null);

        await Until(() => vm.Comments == "Summary of 1 line: Comment on V-1003.");
        Assert.Equal("builtin-not-a-finding", vm.GetLinkedPromptId(EditChecklistViewModel.AiTargetFindingDetails));

        // With V-1002 selected as the request starts, the text still goes to V-1004, the finding the prompt was built from.
        vm.SelectedEditGridItem = vm.GridItems.Single(i => i.VulnID == "V-1004");
        // From here on, every fill start moves the selection to V-1002.
        SelectOnStart(vm, "V-1002");
        vm.FillCommentsWithAiCommand.Execute(null);
        // Waits for the fill to end rather than for text, because the text goes to a finding that
        // is no longer selected.
        await Until(() => !vm.IsAiFilling);
        Assert.Equal(("Summary of 1 line: Comment on V-1004.", ""), ((await OnDisk("V-1004")).Comments, (await OnDisk("V-1002")).Comments));
        // vm.Comments is empty because it now shows V-1002, while the V-1004 grid row holds the
        // answer.
        Assert.Equal(("Summary of 1 line: Comment on V-1004.", ""), (vm.GridItems.Single(i => i.VulnID == "V-1004").FindingComments, vm.Comments));
    }

    [Fact]
    public async Task StatusChange_AutoFillsFindingDetailsWithTheStatusPrompt_OnlyWhenTurnedOn()
    {
        await Connect();
        var vm = await Open("V-1004");
        await Task.Delay(600); // past the settle time after a new row is selected
        // Recorded as it starts: the local server may answer before the next line runs.
        var filling = false;
        // The |= keeps the flag true once any fill has started, even if it finishes before the
        // assert.
        vm.PropertyChanged += (_, e) => filling |= e.PropertyName == nameof(vm.IsAiFilling) && vm.IsAiFilling;
        // With auto-fill not yet turned on in Preferences, a status change must start no fill.
        vm.SelectedStatus = "Open";
        Assert.False(filling);

        var mine = new AiPrompt { Name = "NA", Template = "{VulnID} does not apply" };
        vm.AiPrompts.Save(mine);
        // Preferences are process-wide, so these keys map Not Applicable to the custom prompt and
        // turn auto-fill on for the rest of the run.
        Preferences.Set(EditChecklistViewModel.StatusNotApplicablePromptKey, mine.Id);
        Preferences.Set(EditChecklistViewModel.AutoFillOnStatusKey, true);
        vm.SelectedStatus = "Not Applicable";

        // The fill has already started by the time the status setter returns.
        Assert.True(filling);
        await Until(() => vm.FindingDetails == "Summary of 1 line: V-1004 does not apply.");

        // With V-1001 selected as the request starts, the text still goes to V-1003.
        vm.SelectedEditGridItem = vm.GridItems.Single(i => i.VulnID == "V-1003");
        // The new row needs the same settle delay as the first selection, or the status change
        // might not start a fill.
        await Task.Delay(600);
        SelectOnStart(vm, "V-1001");
        vm.SelectedStatus = "Not Applicable";
        await Until(() => !vm.IsAiFilling);
        Assert.Equal("Summary of 1 line: V-1003 does not apply.", (await OnDisk("V-1003")).FindingDetails);
        // V-1001 keeps its original details both on disk and in the editor now showing it, so the
        // answer went only to V-1003.
        Assert.Equal(("minlen not set", "minlen not set"), ((await OnDisk("V-1001")).FindingDetails, vm.FindingDetails));
    }

    /// <summary>Selects another finding as soon as an AI fill starts.</summary>
    private static void SelectOnStart(EditChecklistViewModel vm, string vulnId) => vm.PropertyChanged += (_, e) =>
    {
        // The handler stays subscribed for the rest of the test, so every later fill start also
        // switches the selection.
        if (e.PropertyName == nameof(vm.IsAiFilling) && vm.IsAiFilling) vm.SelectedEditGridItem = vm.GridItems.Single(i => i.VulnID == vulnId);
    };

    [Fact]
    public async Task BulkFill_RunsThePromptChosenInTheList_WhenTwoShareAName()
    {
        await Connect();
        var vm = await Open("V-1004");
        // Two prompts share the name Draft. IndexOf below finds the first of them in the list, and
        // the expected ALPHA text shows that the chosen index, not the name, picks the template.
        vm.AiPrompts.Save(new AiPrompt { Name = "Draft", Template = "ALPHA {VulnID}" });
        vm.AiPrompts.Save(new AiPrompt { Name = "Draft", Template = "BRAVO {VulnID}" });
        // The real page is built so the popup opens through the same button click a user would
        // make.
        var page = new EditChecklistPage(vm, _alerts);
        Descendants(page).OfType<Button>().Single(b => b.Text == "Bulk Update").SendClicked();
        // Takes the newest open popup whose content is the bulk update view.
        var view = RadPopup.OpenPopups.Select(p => p.Content).OfType<BulkUpdatePopupView>().Last();
        // Identifies the prompt list by its binding to AiPromptNames, since the view holds more
        // than one combo box.
        var prompts = Descendants(view).OfType<RadComboBox>().Single(c => c.ItemsSource == ((BulkUpdatePopupViewModel)view.BindingContext).AiPromptNames);
        prompts.SelectedIndex = prompts.Items.IndexOf("Draft");
        Descendants(view).OfType<RadTabView>().Single().SelectedIndex = 3;
        Descendants(view).OfType<RadButton>().Single(b => b.Text == "Apply").SendClicked();
        // Only V-1004 is selected, so one summary alert reports one filled finding.
        await Until(() => _alerts.Shown.Count == 1);
        Assert.Equal("AI Fill: Filled 1, failed 0, skipped 0.", _alerts.Shown[0]);
        Assert.Equal("Summary of 1 line: ALPHA V-1004.", (await OnDisk("V-1004")).FindingDetails);
    }

    /// <summary>
    /// Depth-first walk of the visual tree that yields the element itself first, then all its
    /// descendants.
    /// </summary>
    private static IEnumerable<Element> Descendants(Element e) =>
        new[] { e }.Concat(((IVisualTreeElement)e).GetVisualChildren().OfType<Element>().SelectMany(Descendants));

    [Fact]
    public async Task BulkFill_FillsThreeFindings_AndCancelStopsTheRest()
    {
        await Connect();
        var vm = await Open();
        // The tuple result is expected to show all three filled, with zeros for the other two
        // counts.
        var result = await vm.BulkFillWithAiAsync(["V-1001", "V-1002", "V-1003"], toComments: true, toNotes: false, "builtin-open-finding", ["VulnID"]);
        Assert.Equal((3, 0, 0), result);
        foreach (var id in new[] { "V-1001", "V-1002", "V-1003" })
            Assert.Contains("Summary of ", (await OnDisk(id)).Comments);
        // V-1001 is the selected row from Open, so the editor's comments field shows its new text.
        Assert.Equal((await OnDisk("V-1001")).Comments, vm.Comments);

        // One at a time, and Cancel as the first is done: the queued findings are never sent.
        Preferences.Set(EditChecklistViewModel.BulkConcurrencyKey, 1);
        vm.PropertyChanged += (_, e) =>
        {
            // Cancels only while the bulk fill is running and its progress reads the first of
            // three.
            if (e.PropertyName == nameof(vm.AiProgressText) && vm.AiProgressText == "Generating 1 of 3..." && vm.IsBulkAiFilling) vm.CancelAiFillCommand.Execute(null);
        };
        // The prompt id list is empty here and comments are off, so answers go to finding details.
        // Only the first finding completes.
        Assert.Equal(1, (await vm.BulkFillWithAiAsync(["V-1001", "V-1002", "V-1004"], toComments: false, toNotes: false, "builtin-open-finding", [])).Filled);
        Assert.False(vm.IsAiFilling);
        // V-1004 was queued third, so its details stay empty after cancel.
        Assert.True(string.IsNullOrEmpty((await OnDisk("V-1004")).FindingDetails));
    }

    [Fact]
    public async Task DraftNote_PutsTheAnswerInTheNoteTextOnly()
    {
        await Connect();
        var vm = await Open();
        // The Title value already ends in a period, so the expected answer ends with two.
        await vm.GenerateNoteWithAiAsync("Note for {VulnID}: {Title}");
        Assert.Equal("Summary of 1 line: Note for V-1001: The system must enforce password complexity..", vm.NewNoteText);
        // The draft fills only the new-note text and creates or selects no note.
        Assert.Empty(vm.SelectedNotes);
    }

    [Fact]
    public async Task NoProviderConfigured_TheEditorSaysSo()
    {
        // No connection settings were ever stored, so auto-connect fails and the status text says
        // why.
        await _llm.TryAutoConnectAsync();
        Assert.Contains("No AI provider configured", _llm.StatusText);
        var vm = await Open();
        // The editor's AI alerts go to the shell's page.
        TestPlatform.ShowInWindow(new Shell { Items = { new ContentPage() } }, new ServiceCollection().BuildServiceProvider(), _alerts.Answer);
        vm.FillFindingDetailsWithAiCommand.Execute(null);
        await Until(() => _alerts.Shown.Count == 1);
        Assert.Equal("AI Fill: AI is not connected. Open AI Settings to connect.", _alerts.Shown[0]);
        // The failed fill leaves the finding's original details untouched.
        Assert.Equal("minlen not set", vm.FindingDetails);
        // Bulk fill does not alert when disconnected; it throws InvalidOperationException to its
        // caller.
        await Assert.ThrowsAsync<InvalidOperationException>(() => vm.BulkFillWithAiAsync(["V-1001"], false, false, "builtin-open-finding", []));
    }

    /// <summary>Keeps each alert as "title: message".</summary>
    private sealed class Alerts : IDialogService
    {
        public List<string> Shown { get; } = new();
        /// <summary>
        /// Alerts are recorded and never block, whether they come through the dialog service or the
        /// page.
        /// </summary>
        public Task AlertAsync(string title, string message, string cancel) { Shown.Add(title + ": " + message); return Task.CompletedTask; }
        public Task<bool> Answer(Page page, AlertArguments args) { Shown.Add(args.Title + ": " + args.Message); return Task.FromResult(false); }
        /// <summary>
        /// Confirmations always answer no, and prompts always return null as if cancelled.
        /// </summary>
        public Task<bool> ConfirmAsync(string title, string message, string accept, string cancel) => Task.FromResult(false);
        public Task<string?> PromptAsync(string title, string message, string accept, string cancel, string? placeholder, string initialValue) => Task.FromResult<string?>(null);
    }
}
