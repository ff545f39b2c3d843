/*
 * Exercises three small Core services on in-memory or fixture input. AiPromptRenderer fills a
 * prompt template and a context block from a grid row. CheckCommandExtractor pulls runnable
 * commands out of check text. NotesService turns away files that are not notes files. Each test
 * builds its input, calls the service once or twice and compares the exact output.
 */
using VelriLio.Core.Models;
using VelriLio.Core.Services;

namespace STIGReviewer.Tests.Core;

/// <summary>AI prompts, command extraction and the notes file check.</summary>
[Collection("Core")]
public class OtherJobsTests
{
    [Fact]
    public void AiPrompt_RendersTokensOfTheRowAndKeepsUnknownOnes()
    {
        var item = new GridItemModel { VulnID = "V-1001", Severity = "CAT I", Check = "$ grep minlen x", FindingComments = null };

        // Token names match without regard to case, so {vulnid} fills from VulnID. An unknown
        // token such as {Bogus} is left as written. A null field ({Comments}) renders as nothing,
        // so the text ends at the bar.
        var text = AiPromptRenderer.Render("{vulnid} ({Severity}) {Bogus}: {CheckText}|{Comments}", item);

        Assert.Equal("V-1001 (CAT I) {Bogus}: $ grep minlen x|", text);
        // The block lists only requested fields that have a value, each as a name line and a value
        // line, with a blank line between fields; Fix and Comments are dropped here.
        // ReplaceLineEndings keeps the check independent of the platform newline.
        Assert.Equal("VulnID:\nV-1001\n\nCheckText:\n$ grep minlen x",
            AiPromptRenderer.BuildContextBlock(["VulnID", "Fix", "CheckText", "Comments"], item).ReplaceLineEndings("\n"));
    }

    [Fact]
    public void CommandExtraction_FindsShellRegistryAndSqlCommands()
    {
        const string check = """
            Verify the setting with the following command:
            $ sudo grep -i minlen /etc/security/pwquality.conf
            Registry Hive: HKEY_LOCAL_MACHINE
            Registry Path: \SOFTWARE\Policies\Demo\
            Value Name: Enabled
            SELECT name FROM sys.logins
            WHERE is_disabled = 0;
            Show the result to the administrator.
            $ sudo grep -i minlen /etc/security/pwquality.conf
            """;

        // The $ prompt is stripped. The three registry lines become one Get-ItemProperty call with
        // HKLM: and no trailing backslash. The two SQL lines stay one command up to the semicolon.
        // Prose lines are dropped, and the repeated grep appears only once.
        var commands = CheckCommandExtractor.Extract(check).Select(c => c.Text);

        Assert.Equal([
            "sudo grep -i minlen /etc/security/pwquality.conf",
            @"Get-ItemProperty -Path 'HKLM:\SOFTWARE\Policies\Demo' -Name 'Enabled'",
            "SELECT name FROM sys.logins\nWHERE is_disabled = 0;"], commands);
    }

    [Fact]
    public async Task Notes_OpenNonNotesFile_ReportsError()
    {
        var notes = new NotesService(FakeSettings.Create());

        Assert.Null(await notes.OpenAsync(CoreFixture.DataPath("Demo_HOST1.ckl")));
        Assert.False(string.IsNullOrEmpty(notes.LastOpenError));
        // Another JSON file (a checklist) is not a notes file either.
        Assert.Null(await notes.OpenAsync(CoreFixture.DataPath("Demo_HOST2.cklb")));
        // A JSON file that is not a notes file gets this exact message, and neither failed open
        // leaves a file loaded.
        Assert.Equal("Not a notes file.", notes.LastOpenError);
        Assert.Empty(notes.LoadedFiles);
    }
}
