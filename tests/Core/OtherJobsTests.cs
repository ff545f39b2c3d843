using System.Data;
using VelriLio.Core.DataStores;
using VelriLio.Core.Models;
using VelriLio.Core.Services;

namespace STIGReviewer.Tests.Core;

/// <summary>Answer files, AI prompts, command extraction and the STIG revisions file.</summary>
[Collection("Core")]
public class OtherJobsTests
{
    private static AnswerEntry Answer(string index, string comment) =>
        new("DEFAULT", index, "Open", "", "", "", "", "", "", "NotAFinding", comment, "", "");

    [Fact]
    public async Task AnswerFile_CreateAddSaveAndReopen()
    {
        var path = Path.Combine(Directory.CreateTempSubdirectory("h1-ans").FullName, "demo.xml");
        var settings = FakeSettings.Create();
        var service = new AnswerFileService(settings);
        service.RegisterLoaded(path, AnswerFileService.CreateDocument("Demo_STIG"));

        Assert.True(await service.AddOrUpdateAnswerAsync(path, "V-1001", "SV-1001r1_rule", Answer("1", "Set by policy")));
        Assert.False(await service.AddOrUpdateAnswerAsync(path, "V-1001", "SV-1001r1_rule", Answer("1", "again")));

        var reopened = new AnswerFileService(settings);
        await reopened.InitializeAsync();
        var view = Assert.Single(reopened.GetAnswers("V-1001", "SV-1001r1_rule"));
        Assert.Equal(("V-1001", "1", "Open", "Set by policy"), (view.VulnId, view.Answer.Index, view.Answer.ExpectedStatus, view.Answer.ValidTrueComment));
    }

    [Fact]
    public void AiPrompt_RendersTokensOfTheRowAndKeepsUnknownOnes()
    {
        var item = new GridItemModel { VulnID = "V-1001", Severity = "CAT I", Check = "$ grep minlen x", FindingComments = null };

        var text = AiPromptRenderer.Render("{vulnid} ({Severity}) {Bogus}: {CheckText}|{Comments}", item);

        Assert.Equal("V-1001 (CAT I) {Bogus}: $ grep minlen x|", text);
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

        var commands = CheckCommandExtractor.Extract(check).Select(c => c.Text);

        Assert.Equal([
            "sudo grep -i minlen /etc/security/pwquality.conf",
            @"Get-ItemProperty -Path 'HKLM:\SOFTWARE\Policies\Demo' -Name 'Enabled'",
            "SELECT name FROM sys.logins\nWHERE is_disabled = 0;"], commands);
    }

    [Fact]
    public async Task RevisionsFile_LoadsOneRowPerItemAndRemembersThePath()
    {
        var store = new STIGRevisionsDataStore();
        var settings = FakeSettings.Create();
        var path = CoreFixture.DataPath("stig_revisions.json");

        await new STIGRevisionsLoader(store, settings).LoadAsync(path);

        Assert.Equal(("Q1", "2024"), (store.Quarter, store.Year));
        Assert.Equal(["DEMO-00-000100", "DEMO-00-000200"], store.STIGRevisionsTable.AsEnumerable().Select(r => (string)r["STIGID"]));
        Assert.Equal((1, 2, 3), ((int)store.STIGRevisionsTable.Rows[0]["Quarter"], (int)store.STIGRevisionsTable.Rows[0]["Version"], (int)store.STIGRevisionsTable.Rows[0]["Release"]));
        Assert.Equal(path, settings.STIGRevisionsFilePath);
    }
}
