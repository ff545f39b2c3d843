/*
 * Drives EditChecklistViewModel, sometimes with EditChecklistPage on top, through the editor's
 * jobs on a fresh copy of Demo_HOST1.ckl. Results are checked by reparsing the file with a
 * separate parser. Vm wires the view model to Core services sharing one settings object, library
 * store and revisions store, plus local fakes for files, dialogs and picks. Delayed saves are
 * awaited by polling. Imports that open a popup are finished by ThroughImportPopup pressing its
 * Import button. Any alert fails the call, because FakeDialogs throws it.
 */
using System.Data;
using ClosedXML.Excel;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Storage;
using STIGReviewer.Tests.Core;
using STIGReviewer.Tests.Pages;
using STIGreviewerMAUI.Services;
using STIGreviewerMAUI.ViewModels;
using Telerik.Maui.Controls;
using VelriLio.Core.DataStores;
using VelriLio.Core.Helpers;
using VelriLio.Core.Models;
using VelriLio.Core.Services;

namespace STIGReviewer.Tests.Editor;

/// <summary>The checklist editor's jobs through EditChecklistViewModel, as EditChecklistPage joins it, on a copy of Demo_HOST1.ckl.</summary>
[Collection("Core")]
public class EditorJobsTests(CoreFixture fx)
{
    /// <summary>
    /// One settings object is shared by the view model, its services and the rereads, so a change a
    /// test makes, such as RequireHostnameInHostInfo, is seen everywhere.
    /// </summary>
    private readonly ISettingsService _settings = FakeSettings.Create();
    /// <summary>
    /// Records saved exports and serves the path that file picks return.
    /// </summary>
    private readonly FakeFiles _files = new();
    private readonly FakeDialogs _dialogs = new();
    /// <summary>
    /// Starts empty; only UpdateToNewestStig registers a STIG in it.
    /// </summary>
    private readonly STIGLibraryDataStore _library = new();
    /// <summary>
    /// Holds data only when a test loads revisions, as the page-open test does.
    /// </summary>
    private readonly STIGRevisionsDataStore _revisions = new();
    /// <summary>
    /// A new copy per test instance, so edits never touch the fixture file or another test's file.
    /// </summary>
    private readonly string _path = CoreFixture.Copy("Demo_HOST1.ckl");

    private EditChecklistViewModel Vm(ISelectionDialogService? pick = null)
    {
        TestPlatform.Install();
        var functions = new STIGLibraryFunctions(_library);
        var parser = new ChecklistParserService(fx.ControlInfo, _settings, functions);
        var save = new ChecklistSaveService();
        // The update service and the Excel flow share one parser and save service with the editor.
        // pick answers the Excel dialogs, falling back to scripted defaults when it is null.
        return new EditChecklistViewModel(new LlmService(), new AiPromptStore(), new AnswerFileService(_settings), _dialogs, parser, save,
            new RevisionStatusService(_revisions), _revisions, functions,
            new ChecklistUpdateService(parser, save, new STIGParserService(fx.ControlInfo), functions), new TelerikExcelFindingsReader(),
            new ExcelFindingsImportFlow(new TelerikExcelFindingsReader(), pick ?? new ScriptedPicks()), new ScapXmlReader(),
            new TelerikPoamPopupService(_settings), new ConvertChecklistService(), _settings, new NotesService(_settings), _files,
            new TelerikChecklistPdfExportService(), new TelerikChecklistWordExportService(), new eMASSPOAMLoader());
    }

    private async Task<EditChecklistViewModel> Open(ISelectionDialogService? pick = null)
    {
        var vm = Vm(pick);
        await vm.LoadChecklistFileAsync(_path);
        return vm;
    }

    /// <summary>
    /// Setting the selected grid item moves the editor's form to that finding; Single throws if the
    /// id is absent.
    /// </summary>
    private void Select(EditChecklistViewModel vm, string vulnId) => vm.SelectedEditGridItem = vm.GridItems.Single(i => i.VulnID == vulnId);

    private async Task<ChecklistFinding> OnDisk(string vulnId, string? path = null)
    {
        // A separate parser reads the file itself, so the check sees saved data, not view-model
        // state.
        var data = await new ChecklistParserService(fx.ControlInfo, _settings, new STIGLibraryFunctions(_library)).ReadChecklistFileDataAsync(path ?? _path);
        return data.Findings.Single(f => f.VulnId == vulnId);
    }

    /// <summary>Waits for the editor's delayed save to reach the file.</summary>
    private async Task<ChecklistFinding> WaitOnDisk(string vulnId, Func<ChecklistFinding, bool> done)
    {
        // Up to 50 reads 100 ms apart, about five seconds in all.
        for (int i = 0; i < 50; i++)
        {
            try
            {
                var f = await OnDisk(vulnId);
                if (done(f)) return f;
            }
            catch (Exception)
            {
                // Read while the save was writing: try again.
            }
            await Task.Delay(100);
        }
        // After the last try the file is read once more with no check or catch, so the test's
        // assertion reports what was actually saved.
        return await OnDisk(vulnId);
    }

    // Presses the import popup's import button once ShowAsync has opened it.
    private static async Task<int> ThroughImportPopup(Task<int> import)
    {
        RadPopup? popup = null;
        // Polls up to 100 times, 50 ms apart, for the import popup, and stops early when the
        // import finishes without one.
        for (int i = 0; i < 100 && popup == null && !import.IsCompleted; i++, await Task.Delay(50))
            popup = RadPopup.OpenPopups.LastOrDefault(p => p.Content is STIGreviewerMAUI.Views.ImportCKLCKLBPopup);
        // If no popup appeared, the import's own result or exception is passed on.
        if (popup == null) return await import;
        // Clicks the popup's button whose text begins with Import, which lets ShowAsync return and
        // the import continue.
        var button = Descendants(popup.Content!).OfType<RadButton>().Single(b => b.Text.StartsWith("Import"));
        button.SendClicked();
        return await import;
    }

    /// <summary>
    /// Walks the visual tree depth-first, starting with the element itself.
    /// </summary>
    private static IEnumerable<Element> Descendants(Element e) =>
        new[] { e }.Concat(((IVisualTreeElement)e).GetVisualChildren().OfType<Element>().SelectMany(Descendants));

    /// <summary>
    /// Throws unless exactly one button on the page has that text.
    /// </summary>
    private static Button ActionButton(Page page, string text) => Descendants(page).OfType<Button>().Single(b => b.Text == text);

    // The value the page's findings grid shows in the column under that header for the finding.
    private static object? Cell(Page page, EditChecklistViewModel vm, string header, string vulnId) =>
        vm.GridItems.Where(i => i.VulnID == vulnId).Select(i => i.GetType().GetProperty(((Telerik.Maui.Controls.DataGrid.DataGridTypedColumn)Descendants(page).OfType<RadDataGrid>().Single().Columns.Single(c => c.HeaderText == header)).PropertyName!)!.GetValue(i)).Single();

    [Fact]
    public async Task Open_ThroughThePage_FillsGridHostAndFormSelection()
    {
        // Revisions are loaded first so the Revised? column has text for changed rules.
        await new STIGRevisionsLoader(_revisions, _settings).LoadAsync(CoreFixture.DataPath("stig_revisions.json"));
        var vm = Vm();
        var page = new STIGreviewerMAUI.Views.EditChecklistPage(vm, _dialogs);
        // The page does the loading here, so its grid and buttons are built as they are in use.
        await page.LoadAsync(_path);
        Assert.Equal(4, vm.GridItems.Count);
        // After load, the first finding, V-1001, is selected.
        Assert.Equal(("HOST1", "V-1001", "Open"), (vm.Hostname, vm.SelectedVulnID, vm.SelectedStatus));
        // Display values, and the control data of each finding's CCI.
        var (v1, v2) = (vm.GridItems[0], vm.GridItems[1]);
        Assert.Equal(("CAT I", "DEMO-00-000100", "CM", "CM-6", "CM-06b.", "CM-6.1 (iv)", "Demo Security Technical Implementation Guide V2R3"),
            (v1.Severity, v1.STIGID, v1.ControlFamily, v1.Control, v1.AP, v1.Rev4AP, v1.Source));
        Assert.Equal(("AC", "AC-02(01)", "Not Reviewed"), (v2.ControlFamily, v2.AP, vm.GridItems[3].Status));
        // A rule without a CCI takes the default CCI the Business Rules page shows.
        Assert.Equal(("CCI-000366", "CM-6"), (vm.GridItems[2].CCI, vm.GridItems[2].Control));
        // V-1001 has revision text, while V-1003 shows an empty string rather than null.
        Assert.Equal(("Check text updated.", ""), (Cell(page, vm, "Revised?", "V-1001"), Cell(page, vm, "Revised?", "V-1003")));
        // Update STIG stays hidden because the library is empty; Convert to CKLB shows for a CKL
        // file.
        Assert.Equal((false, true), (ActionButton(page, "Update STIG").IsVisible, ActionButton(page, "Convert to CKLB").IsVisible));

        var grid = Descendants(page).OfType<RadDataGrid>().Single();
        // Selecting in the grid reaches the view model as a single selection.
        grid.SelectItem(vm.GridItems.Single(i => i.VulnID == "V-1002"));
        Assert.Equal(("V-1002", "Not A Finding"), (vm.SelectedVulnID, vm.SelectedStatus));
        Assert.Equal(1, vm.SelectedCount);

        // Copy Fields saves the chosen fields; Copy Findings copies the selected finding with them.
        ActionButton(page, "Copy Fields").SendClicked();
        var selector = RadPopup.OpenPopups.Select(p => p.Content).OfType<STIGreviewerMAUI.Views.CopyFieldSelectorView>().Last();
        // Only these three fields are included, and the clipboard gets them as name: value lines
        // joined by \n.
        foreach (var field in selector.CopyFields) field.IsIncluded = field.FieldName is "VulnID" or "Title" or "Revisions";
        Descendants(selector).OfType<RadButton>().Single(b => b.Text == "Save").SendClicked();
        ActionButton(page, "Copy Findings").SendClicked();
        Assert.Equal("VulnID: V-1002\nTitle: Accounts must be reviewed.\nRevisions: New rule.", await Clipboard.Default.GetTextAsync());
    }

    [Fact]
    public async Task EditFinding_StatusDetailsCommentsOverride_ReachTheFile()
    {
        var vm = await Open();
        Select(vm, "V-1004");
        // Each setter leads to a save. The status is set as display text and stored as the raw
        // NotAFinding.
        vm.SelectedStatus = "Not A Finding";
        vm.FindingDetails = "checked by hand";
        vm.Comments = "ok";
        vm.SelectedSeverityOverride = "CAT III";
        // Waits until comments, details and override have all reached the file before checking.
        var f = await WaitOnDisk("V-1004", f => f.Comments == "ok" && f.FindingDetails != "" && f.SeverityOverride != "");
        Assert.Equal(("NotAFinding", "checked by hand", "ok", "CAT III"), (f.Status, f.FindingDetails, f.Comments, f.SeverityOverride));
        var row = vm.GridItems.Single(i => i.VulnID == "V-1004");
        // The row shows the override first, with the rule's own severity in parentheses.
        Assert.Equal(("Not A Finding", "CAT III (CAT II)"), (row.Status, row.Severity));
    }

    [Fact]
    public async Task BulkUpdate_FindReplace_WriteTheSelection()
    {
        var vm = await Open();
        // Returns the number of findings written; details are replaced and comments left as they
        // were.
        var n = await vm.BulkUpdateFindingsAsync(["V-1001", "V-1003"], new BulkUpdateEventArgs
        { Status = "Not Applicable", FindingDetailsAction = "Replace", FindingDetailsText = "no such service", CommentsAction = "No change" });
        Assert.Equal(2, n);
        // The preview writes nothing; its pair is checked before the real replace runs.
        Assert.Equal((1, 1), vm.PreviewFindReplace(["V-1001", "V-1002"], new FindReplaceEventArgs { Field = "Finding Details", FindText = "SUCH" }));
        // Lower-case "such" becomes "that" in V-1001 only, and V-1003 keeps the bulk status.
        await vm.FindReplaceAsync(["V-1001"], new FindReplaceEventArgs { Field = "Finding Details", FindText = "such", ReplaceText = "that" });
        var f = await OnDisk("V-1001");
        Assert.Equal(("Not_Applicable", "no that service"), (f.Status, f.FindingDetails));
        Assert.Equal("Not_Applicable", (await OnDisk("V-1003")).Status);
    }

    [Fact]
    public async Task Notes_AddEditDelete_AndCopyIntoComments()
    {
        var vm = await Open();
        // Casting to IAsyncRelayCommand lets the test await the command's work.
        await ((CommunityToolkit.Mvvm.Input.IAsyncRelayCommand)vm.NewNotesFileCommand).ExecuteAsync(null);
        vm.NewNoteText = "first";
        await vm.AddOrSaveNoteAsync();
        // Putting the note into edit first makes the next save replace its text instead of adding
        // a second note.
        vm.EditNoteCommand.Execute(vm.SelectedNotes.Single());
        vm.NewNoteText = "edited";
        await vm.AddOrSaveNoteAsync();
        Assert.Equal("edited", vm.SelectedNotes.Single().Note.Text);

        // Another editor opens the saved file; STIG ids compare without case.
        var file = _files.Picked = vm.ActiveNotesFile!.FilePath;
        File.WriteAllText(file, File.ReadAllText(file).Replace("DEMO-00-000100", "demo-00-000100"));
        var other = await Open();
        // The open command takes its path from FakeFiles.Picked, set above to the saved notes
        // file.
        await ((CommunityToolkit.Mvvm.Input.IAsyncRelayCommand)other.OpenNotesFileCommand).ExecuteAsync(null);
        Assert.Equal("edited", other.SelectedNotes.Single().Note.Text);

        // Replace mode overwrites V-1001's comments with the note text.
        await vm.CopyNotesToFieldAsync(["V-1001"], new CopyNotesEventArgs { ToComments = true, Mode = "Replace" });
        Assert.Equal("edited", (await OnDisk("V-1001")).Comments);

        // The delete asks for confirmation, and the fake answers yes.
        _dialogs.Confirm = true;
        await ((CommunityToolkit.Mvvm.Input.IAsyncRelayCommand<VelriLio.Core.Services.NoteView?>)vm.DeleteNoteCommand).ExecuteAsync(vm.SelectedNotes.Single());
        Assert.Empty(vm.SelectedNotes);

        // A notes file that cannot be written is told, not reported as saved.
        File.Delete(file);
        // A folder at the file's path makes the next write fail. The view model's alert becomes
        // the exception whose message is checked.
        Directory.CreateDirectory(file);
        vm.NewNoteText = "lost";
        Assert.StartsWith("Couldn't save note: The notes file could not be written", (await Assert.ThrowsAsync<InvalidOperationException>(vm.AddOrSaveNoteAsync)).Message);
    }

    [Fact]
    public async Task AnswerFile_NewAddApplyToSelection()
    {
        var vm = await Open();
        // The prompt for the new answer file's name gets "Demo".
        _dialogs.PromptAnswer = "Demo";
        await vm.NewAnswerFileManualAsync();
        Assert.True(vm.HasAnswerFiles);
        Select(vm, "V-1004");
        // Draft fields for the selected finding's answer; the first answer saved gets index 1.
        vm.DraftExpectedStatus = "NR";
        vm.DraftValidTrueStatus = "NotAFinding";
        vm.DraftValidTrueComment = "answered";
        var add = (CommunityToolkit.Mvvm.Input.IAsyncRelayCommand)vm.AddOrSaveAnswerCommand;
        await add.ExecuteAsync(null);
        Assert.Single(vm.SelectedAnswers);
        // An index the key already holds is refused.
        vm.DraftAnswerIndex = "1";
        // Index 1 is already taken in the key, so the save is refused through an alert.
        Assert.StartsWith("Couldn't save answer", (await Assert.ThrowsAsync<InvalidOperationException>(() => add.ExecuteAsync(null))).Message);

        // Applies DEFAULT-key answers to V-1004, appending comments, and returns the applied and
        // skipped counts.
        var (applied, skipped) = await vm.BulkApplyAnswersAsync(["V-1004"], "DEFAULT", "Append", false);
        Assert.Equal((1, 0), (applied, skipped));
        var f = await OnDisk("V-1004");
        // The answer's valid-true status and comment are written. Appending to empty comments
        // gives the comment alone.
        Assert.Equal(("NotAFinding", "answered"), (f.Status, f.Comments));

        // Another editor opens the saved file.
        _files.Picked = vm.ActiveAnswerFile!.FilePath;
        var other = await Open();
        // The open command reads FakeFiles.Picked, set above to the saved answer file.
        await ((CommunityToolkit.Mvvm.Input.IAsyncRelayCommand)other.OpenAnswerFileCommand).ExecuteAsync(null);
        Select(other, "V-1004");
        var view = other.SelectedAnswers.Single();
        Assert.Equal(("V-1004", "1", "NR", "answered"), (view.VulnId, view.Answer.Index, view.Answer.ExpectedStatus, view.Answer.ValidTrueComment));

        // An edit may not take the index of another answer in the key either.
        var otherAdd = (CommunityToolkit.Mvvm.Input.IAsyncRelayCommand)other.AddOrSaveAnswerCommand;
        other.DraftAnswerIndex = "2";
        // A second answer is added at index 2; editing it back to 1 then collides with the first.
        await otherAdd.ExecuteAsync(null);
        other.EditAnswerCommand.Execute(other.SelectedAnswers.Single(a => a.Answer.Index == "2"));
        other.DraftAnswerIndex = "1";
        Assert.StartsWith("Couldn't save answer", (await Assert.ThrowsAsync<InvalidOperationException>(() => otherAdd.ExecuteAsync(null))).Message);
        // The refused edit leaves both answers with their own indexes.
        Assert.Equal(["1", "2"], other.SelectedAnswers.Select(a => a.Answer.Index).Order());
    }

    [Fact]
    public async Task AnswerFile_EditAndDeleteActOnThePickedAnswer_AndAFailedWriteIsTold()
    {
        // Builds one Vuln element holding one DEFAULT answer at index 1. The file gets two of
        // them, keyed by rule id and by vuln id, and both match V-1004.
        static string Vuln(string id, string comment) =>
            $"<Vuln ID=\"{id}\"><AnswerKey Name=\"DEFAULT\"><Answer Index=\"1\" ExpectedStatus=\"NR\"><ValidTrueComment>{comment}</ValidTrueComment></Answer></AnswerKey></Vuln>";
        var file = _files.Picked = Path.Combine(Path.GetDirectoryName(_path)!, "answers.xml");
        File.WriteAllText(file, $"<STIGComments Name=\"Demo\">{Vuln("SV-1004r1_rule", "KEEP-ME")}{Vuln("V-1004", "DELETE-ME")}</STIGComments>");
        var vm = await Open();
        await ((CommunityToolkit.Mvvm.Input.IAsyncRelayCommand)vm.OpenAnswerFileCommand).ExecuteAsync(null);
        Select(vm, "V-1004");
        AnswerFileAnswerView Answer(string elementId) => vm.SelectedAnswers.Single(a => a.VulnId == elementId);
        var add = (CommunityToolkit.Mvvm.Input.IAsyncRelayCommand)vm.AddOrSaveAnswerCommand;
        var delete = (CommunityToolkit.Mvvm.Input.IAsyncRelayCommand<AnswerFileAnswerView?>)vm.DeleteAnswerCommand;
        vm.EditAnswerCommand.Execute(Answer("V-1004"));
        vm.DraftValidTrueComment = "EDITED";
        await add.ExecuteAsync(null);
        // Both answers share index 1, yet only the one put into edit changes.
        Assert.Equal(("KEEP-ME", "EDITED"), (Answer("SV-1004r1_rule").Answer.ValidTrueComment, Answer("V-1004").Answer.ValidTrueComment));
        _dialogs.Confirm = true;
        await delete.ExecuteAsync(Answer("V-1004"));
        Assert.Equal("KEEP-ME", vm.SelectedAnswers.Single().Answer.ValidTrueComment);
        // The file itself now holds only the rule-id entry.
        Assert.Equal(["SV-1004r1_rule"], System.Xml.Linq.XDocument.Load(file).Root!.Elements("Vuln").Select(v => v.Attribute("ID")!.Value));

        // With the file unwritable, delete and add say so.
        File.Delete(file);
        Directory.CreateDirectory(file);
        // Both calls fail through the alert, which FakeDialogs turns into an
        // InvalidOperationException.
        Assert.Contains("could not be written", (await Assert.ThrowsAsync<InvalidOperationException>(() => delete.ExecuteAsync(Answer("SV-1004r1_rule")))).Message);
        Assert.Contains("could not be written", (await Assert.ThrowsAsync<InvalidOperationException>(() => add.ExecuteAsync(null))).Message);
    }

    [Fact]
    public async Task ImportCklb_ThroughPopup_UpdatesMatchingFindings()
    {
        var vm = await Open();
        // The CKLB import opens a popup; ThroughImportPopup confirms it and returns the number of
        // findings updated.
        var n = await ThroughImportPopup(vm.ImportChecklistResultsAsync(CoreFixture.Copy("Demo_HOST2.cklb")));
        Assert.Equal(3, n);
        Assert.Equal("NotAFinding", (await OnDisk("V-1003")).Status);
        Assert.Equal("Open", (await OnDisk("V-1002")).Status);

        var notes = Path.Combine(Path.GetDirectoryName(_path)!, "notes.txt");
        File.WriteAllText(notes, "not a checklist");
        // A text file is refused with the Unsupported File alert.
        Assert.StartsWith("Unsupported File", (await Assert.ThrowsAsync<InvalidOperationException>(() => vm.ImportChecklistResultsAsync(notes))).Message);
    }

    [Fact]
    public async Task ImportExcel_ThroughFlowAndPopup()
    {
        var xlsx = Path.Combine(Directory.CreateTempSubdirectory("findings-xlsx-").FullName, "findings.xlsx");
        using (var wb = new XLWorkbook())
        {
            var ws = wb.AddWorksheet("Findings");
            ws.Cell(1, 1).Value = "Rule"; ws.Cell(1, 2).Value = "Result"; ws.Cell(1, 3).Value = "Details";
            ws.Cell(2, 1).Value = "SV-1004r1_rule"; ws.Cell(2, 2).Value = "Not_Applicable"; ws.Cell(2, 3).Value = "from excel";
            wb.SaveAs(xlsx);
        }
        // Scripted answers for the mapping. Titles not listed, such as the comments column, take
        // the first offered option, and the header row is 1.
        var vm = await Open(new ScriptedPicks { ["Vuln ID Column"] = "Rule", ["Vuln ID Type"] = "RuleId", ["Status Column"] = "Result", ["Finding Details Column"] = "Details" });
        // The sheet has one row, so one finding is updated: SV-1004r1_rule is matched by rule id.
        Assert.Equal(1, await ThroughImportPopup(vm.ImportExcelFindingsAsync(xlsx)));
        var f = await OnDisk("V-1004");
        Assert.Equal(("Not_Applicable", "from excel"), (f.Status, f.FindingDetails));
    }

    [Fact]
    public async Task ImportScap_ThroughPopup_WritesStatusAndResults()
    {
        var vm = await Open();
        // Two findings take SCAP results. V-1002 passes and gets the result in its comments, and
        // V-1001 gets its details.
        Assert.Equal(2, await ThroughImportPopup(vm.ImportScapResultsAsync(CoreFixture.DataPath("K/xccdf-DEMOHOST-results.xml"))));
        var f = await OnDisk("V-1002");
        Assert.Equal("NotAFinding", f.Status);
        Assert.Contains("Result: pass", f.Comments);
        Assert.Equal("minlen is 8", (await OnDisk("V-1001")).FindingDetails);
    }

    [Fact]
    public async Task ExportNarrative_PdfAndWord_AreSaved()
    {
        var vm = await Open();
        // Both exports save through FakeFiles, which records each path.
        await ((CommunityToolkit.Mvvm.Input.IAsyncRelayCommand)vm.ExportPDFCommand).ExecuteAsync(null);
        await ((CommunityToolkit.Mvvm.Input.IAsyncRelayCommand)vm.ExportWordCommand).ExecuteAsync(null);
        // A PDF file starts with the %PDF header.
        Assert.StartsWith("%PDF", File.ReadAllText(_files.Saved.Single(p => p.EndsWith(".pdf"))));
        using var docx = System.IO.Compression.ZipFile.OpenRead(_files.Saved.Single(p => p.EndsWith(".docx")));
        // A DOCX is a zip package, so the body is read straight from word/document.xml.
        Assert.Contains("HOST1", new StreamReader(docx.GetEntry("word/document.xml")!.Open()).ReadToEnd());
    }

    [Fact]
    public async Task PoamImport_ThenTheSelectedFindingsEntryIsShown()
    {
        var xlsx = Path.Combine(Directory.CreateTempSubdirectory("poam-").FullName, "poam.xlsx");
        using (var wb = new XLWorkbook())
        {
            var ws = wb.AddWorksheet("POA&M");
            ws.Cell(1, 1).Value = "UNCLASSIFIED";
            ws.Cell(2, 2).Value = "System: Demo";
            // Rows start at sheet row 3, under a marking line and a system line. Headers are on
            // row 3 and entries on rows 4 and 5, the second with a blank ID.
            string[][] rows =
            [
                ["", "Control Vulnerability Description", "Security Checks", "Devices Affected"],
                ["1", "Passwords too short", "V-1001", "HOST1, HOST2"],
                ["", "Banner missing", "SV-1003r1_rule", "HOST9"],
            ];
            for (var r = 0; r < rows.Length; r++)
                for (var c = 0; c < rows[r].Length; c++)
                    ws.Cell(r + 3, c + 1).Value = rows[r][c];
            wb.SaveAs(xlsx);
        }
        try
        {
            var vm = Vm();
            var page = new STIGreviewerMAUI.Views.EditChecklistPage(vm, _dialogs);
            await page.LoadAsync(_path);
            // True means the POA&M loaded; the selected finding, V-1001, is listed in it.
            Assert.True(await vm.ImportPoamAsync(xlsx));
            Assert.True(vm.IsSelectedItemInPOAM);
            Assert.Equal("Yes", Cell(page, vm, "In eMASS POA&M?", "V-1001"));
            // V-1003 matches by rule id, but HOST9 is not this host, so the match is marked.
            Assert.Equal("Yes (Hostname not in Devices Affected)", Cell(page, vm, "In eMASS POA&M?", "V-1003"));
            Assert.Equal("No", Cell(page, vm, "In eMASS POA&M?", "V-1002"));

            // V-1003's entry takes its blank ID from the row above.
            Select(vm, "V-1003");
            // Not awaited yet: the task ends only after the popup's Close button is pressed.
            var shown = vm.ShowSelectedPoamEntryAsync();
            var popup = RadPopup.OpenPopups.Last(p => Descendants(p.Content!).OfType<STIGreviewerMAUI.Views.PoamEntryPopupView>().Any());
            var entry = Descendants(popup.Content!).OfType<STIGreviewerMAUI.Views.PoamEntryPopupView>().Single();
            // The first four labels form header and value pairs: ID with the inherited 1, then the
            // description.
            Assert.Equal(["ID", "1", "Control Vulnerability Description", "Banner missing"], Descendants(entry).OfType<Label>().Select(l => l.Text).Take(4));
            Descendants(popup.Content!).OfType<Button>().Single(b => b.Text == "Close").SendClicked();
            await shown;
            Assert.DoesNotContain(popup, RadPopup.OpenPopups);
        }
        finally
        {
            // ClearPOAMData is static, so the loaded POA&M outlives this view model. Clearing it
            // in finally runs even after a failed assertion.
            await eMASSPOAMLoader.ClearPOAMData();
        }
    }

    [Fact]
    public async Task UpdateToNewestStig_OpensTheNewFile()
    {
        var newer = Path.Combine(Directory.CreateDirectory(filePathFunctions.stiglibPath()).FullName, "U_Demo_STIG_V2R4_Manual-xccdf.xml");
        // A newer Demo release is copied into the library folder and registered, so the opened
        // V2R3 checklist offers the update.
        File.Copy(ChecklistJobsTests.NewerXccdf(), newer, true);
        _library.AddSTIGToLibrary(await VelriLio.Core.Services.XccdfParser.ParseFileAsync(newer), newer);
        var vm = await Open();
        Assert.True(vm.IsUpdateChecklistVisible);
        Assert.True(await vm.UpdateChecklistToNewestStigAsync());
        // The view model switches to the new file, and V-1001 keeps its Open status.
        Assert.NotEqual(_path, vm.FilePath);
        Assert.Equal("Open", vm.GridItems.Single(i => i.VulnID == "V-1001").Status);
        Assert.False(vm.IsUpdateChecklistVisible);
    }

    [Fact]
    public async Task ConvertToCklb_OpensTheCklb()
    {
        var vm = await Open();
        // The view model reopens as the CKLB, with its new path, format flag and all four
        // findings.
        Assert.True(await vm.ConvertToCklbAsync());
        Assert.EndsWith(".cklb", vm.FilePath);
        Assert.False(vm.IsCKLFile);
        Assert.Equal(4, vm.GridItems.Count);
    }

    [Fact]
    public async Task HostInfo_Edit_ReachesFile_AndEmptyRequiredFieldIsRefused()
    {
        var vm = await Open();
        // The address change is saved after a delay. The empty host name, now required, is refused
        // with a status message and not saved.
        vm.IPAddress = "10.1.1.1";
        _settings.RequireHostnameInHostInfo = true;
        vm.Hostname = "";
        Assert.Equal("⚠ Hostname is required", vm.SaveStatus);
        // Polls for up to about five seconds until the address reaches the file.
        for (int i = 0; i < 50 && !File.ReadAllText(_path).Contains("10.1.1.1"); i++) await Task.Delay(100);
        var host = (await new ChecklistParserService(fx.ControlInfo, _settings, new STIGLibraryFunctions(_library)).ReadChecklistFileDataAsync(_path)).Host;
        Assert.Equal(("HOST1", "10.1.1.1"), (host.Hostname, host.HostIP));
    }

    /// <summary>Saves into a temp folder and picks <see cref="Picked"/>.</summary>
    private sealed class FakeFiles : IFileService
    {
        private readonly string _dir = Directory.CreateTempSubdirectory("saved-").FullName;
        public List<string> Saved { get; } = new();
        public string? Picked;
        /// <summary>
        /// A null Picked acts as a cancelled pick.
        /// </summary>
        public Task<FileResult?> PickFileAsync(string title, Dictionary<DevicePlatform, IEnumerable<string>> types) =>
            Task.FromResult(Picked == null ? null : new FileResult(Picked));
        public async Task<string?> SaveFileAsync(string suggestedName, string title, Dictionary<DevicePlatform, IEnumerable<string>> types, Stream content)
        {
            // Written under the suggested name in this fake's own temp folder; File.Create
            // overwrites a file of the same name.
            var path = Path.Combine(_dir, suggestedName);
            await using (var file = File.Create(path)) await content.CopyToAsync(file);
            Saved.Add(path);
            return path;
        }
    }

    private sealed class FakeDialogs : IDialogService
    {
        public string? PromptAnswer;
        public bool Confirm;
        /// <summary>
        /// Alerts throw with title and message joined, so tests see the editor's errors as an
        /// InvalidOperationException.
        /// </summary>
        public Task AlertAsync(string title, string message, string cancel) => throw new InvalidOperationException(title + ": " + message);
        /// <summary>
        /// Confirm and prompt return whatever the test has set, false and null by default.
        /// </summary>
        public Task<bool> ConfirmAsync(string title, string message, string accept, string cancel) => Task.FromResult(Confirm);
        public Task<string?> PromptAsync(string title, string message, string accept, string cancel, string? placeholder, string initialValue) => Task.FromResult(PromptAnswer);
    }

    /// <summary>Answers each pick by its title; the first option otherwise, header row 1.</summary>
    private sealed class ScriptedPicks : Dictionary<string, string>, ISelectionDialogService
    {
        /// <summary>
        /// Titles not in the dictionary take the first option, or null when no options are offered.
        /// </summary>
        public Task<string?> PickOneAsync(string title, IReadOnlyList<string> options, string? message = null, CancellationToken cancellationToken = default) =>
            Task.FromResult<string?>(TryGetValue(title, out var v) ? v : options.FirstOrDefault());
        public Task<int?> PickHeaderRowIndexAsync(string title, int initialValue, int minValue, int maxValue, CancellationToken cancellationToken = default) =>
            Task.FromResult<int?>(1);
    }
}
