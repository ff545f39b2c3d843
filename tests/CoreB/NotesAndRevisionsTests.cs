using System.Data;
using STIGReviewer.Tests.Core;
using VelriLio.Core.DataStores;
using VelriLio.Core.Helpers;
using VelriLio.Core.Models;
using VelriLio.Core.Services;

namespace STIGReviewer.Tests.CoreB;

[Collection("Core")]
public class NotesAndRevisionsTests(CoreFixture fixture)
{
    private readonly ISettingsService _settings = FakeSettings.Create();
    private readonly string _dir = Directory.CreateTempSubdirectory("h2-notes").FullName;

    [Fact]
    public async Task Notes_AddEditDeleteSaveReopen()
    {
        var path = Path.Combine(_dir, "alpha.notes");
        var notes = new NotesService(_settings);
        await notes.CreateAsync(path, new NotesStigInfo { BenchmarkId = "Alpha_STIG", Title = "Alpha" });

        var first = await notes.AddNoteAsync(path, "ALPH-00-000100", "first", "T1", "me");
        // STIG ids compare without case, so both notes land under one id.
        var second = await notes.AddNoteAsync(path, "alph-00-000100", "second");
        Assert.Equal(2, notes.GetNotes("ALPH-00-000100").Count);
        Assert.True(await notes.UpdateNoteAsync(path, first!.Id, "first edited"));
        Assert.True(await notes.DeleteNoteAsync(path, second!.Id));
        Assert.False(await notes.DeleteNoteAsync(path, second.Id));
        Assert.Equal(path, notes.ResolveTargetFilePath("OTHER-1", new NotesStigInfo { BenchmarkId = "alpha_stig" }));

        // A second session reopens the file from the paths kept in settings.
        var reopened = new NotesService(_settings);
        await reopened.InitializeAsync();
        var view = Assert.Single(reopened.GetNotes("ALPH-00-000100"));
        Assert.Equal(("first edited", "T1", "me", path), (view.Note.Text, view.Note.Title, view.Note.Author, view.FilePath));

        reopened.Close(path);
        Assert.Empty(reopened.GetNotes("ALPH-00-000100"));
        Assert.Empty(_settings.NotesFilePaths);
    }

    [Fact]
    public async Task Notes_OpenNonNotesFile_ReportsError()
    {
        var notes = new NotesService(_settings);

        Assert.Null(await notes.OpenAsync(CoreFixture.DataPath("Demo_HOST1.ckl")));
        Assert.False(string.IsNullOrEmpty(notes.LastOpenError));
        // Another JSON file (a checklist) is not a notes file either.
        Assert.Null(await notes.OpenAsync(CoreFixture.DataPath("Demo_HOST2.cklb")));
        Assert.Equal("Not a notes file.", notes.LastOpenError);
        Assert.Empty(notes.LoadedFiles);
    }

    [Fact]
    public async Task RevisionMarks_AppliedToChecklistGrid()
    {
        var store = new STIGRevisionsDataStore();
        await new STIGRevisionsLoader(store, _settings).LoadAsync(CoreFixture.DataPath("stig_revisions.json"));
        var parser = new ChecklistParserService(fixture.ControlInfo, _settings, new STIGLibraryFunctions(new STIGLibraryDataStore()));
        var grid = await parser.ParseChecklistFileAsync(CoreFixture.Copy("Demo_HOST1.ckl"));

        await new RevisionStatusService(store).ApplyRevisionStatusAsync(grid);

        var revised = grid.Rows.Cast<DataRow>().ToDictionary(r => (string)r["STIGID"], r => (string)r["Revised?"]);
        Assert.Equal("Check text updated.", revised["DEMO-00-000100"]);
        Assert.Equal("New rule.", revised["DEMO-00-000200"]);
        Assert.Equal("", revised["DEMO-00-000300"]);
    }
}
