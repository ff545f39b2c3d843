/*
 * Drives the checklist file jobs end to end on disk: creating CKL and CKLB files from library
 * STIGs, converting, combining, splitting, updating to a newer release and adding a STIG. The
 * constructor registers three STIGs in a private library store and wires the parsers to that
 * store. Each test writes into its own temp folder. Results are read back through
 * ChecklistParserService or through the files-table rows that Rows builds. Because comparisons go
 * through the parsed model, the same assertions serve both formats.
 */
using System.Data;
using System.Text.Json.Nodes;
using STIGReviewer.Tests.Core;
using VelriLio.Core.DataStores;
using VelriLio.Core.Helpers;
using VelriLio.Core.Models;
using VelriLio.Core.Services;

namespace STIGReviewer.Tests.CoreB;

/// <summary>
/// Checklist creation, conversion, combine, split, update and add-STIG jobs, with the services
/// joined as MauiProgram registers them over a STIG library in the fixture's temp app data.
/// </summary>
[Collection("Core")]
public class ChecklistCreationTests
{
    /// <summary>
    /// These are the file names of the three library STIGs; Alpha and Beta come from the B data
    /// folder. GenerateCKLAsync and the multiple generators take these bare names, while
    /// GenerateCKLBAsync is given a full path under stiglibPath.
    /// </summary>
    private const string Alpha = "B_Alpha_V1R1-xccdf.xml", Beta = "B_Beta_V1R1-xccdf.xml", Demo = "U_Demo_STIG_V2R3_Manual-xccdf.xml";
    /// <summary>
    /// Host fields passed to the generators, read back as Hostname, HostIP and Classification.
    /// </summary>
    private static readonly Dictionary<string, string> Host = new() { ["Hostname"] = "WEB01", ["IPAddress"] = "10.1.1.1", ["Classification"] = "CUI" };

    private readonly STIGLibraryDataStore _library = new();
    private readonly STIGLibraryFunctions _libraryFunctions;
    private readonly ChecklistParserService _parser;
    private readonly STIGParserService _stigParser;
    private readonly ChecklistSaveService _save = new();
    /// <summary>
    /// xUnit builds the class once per test, so every test gets a fresh output folder.
    /// </summary>
    private readonly string _dir = Directory.CreateTempSubdirectory("checklists-out-").FullName;

    public ChecklistCreationTests(CoreFixture fixture)
    {
        _libraryFunctions = new STIGLibraryFunctions(_library);
        _parser = new ChecklistParserService(fixture.ControlInfo, FakeSettings.Create(), _libraryFunctions);
        _stigParser = new STIGParserService(fixture.ControlInfo);
        // Every test relies on all three STIGs being in the library before it runs.
        AddToLibrary(Path.Combine("B", Alpha));
        AddToLibrary(Path.Combine("B", Beta));
        AddToLibrary(Demo);
    }

    private void AddToLibrary(string dataFile)
    {
        // The data file is copied into the library folder first, so the store records the library
        // path rather than the fixture path. The parse is waited on synchronously because the
        // constructor calls this method and cannot await.
        var path = filePathFunctions.CopySTIGToLibrary(CoreFixture.DataPath(dataFile));
        _library.AddSTIGToLibrary(XccdfParser.ParseFileAsync(path).GetAwaiter().GetResult(), path);
    }

    private string Out(string name) => Path.Combine(_dir, name);

    private Task<ChecklistFileData> Read(string path) => _parser.ReadChecklistFileDataAsync(path);

    /// <summary>The files-table rows of the given checklists, as the files grid shows them.</summary>
    private async Task<List<GridFileItem>> Rows(params string[] paths)
    {
        var store = new ChecklistDataStore();
        // A fresh store on each call keeps rows from an earlier call out of the count.
        await _parser.ParseAndLoadFilesAsync(paths, store);
        // Yields one GridFileItem per files-table row. The update flag is true only when that
        // column holds exactly "Yes".
        return store._dtFiles.Rows.Cast<DataRow>().Select(r => new GridFileItem
        {
            Hostname = r["Hostname"].ToString(),
            FilenamePath = r["Filename/Path"].ToString(),
            FileName = r["Filename"].ToString(),
            STIGID = r["STIGID"].ToString(),
            UpdatedSTIGVersionAvailable = r["Updated STIG Version Available?"].ToString() == "Yes"
        }).ToList();
    }

    [Fact]
    public async Task CreateCkl_FromOneAndFromTwoStigs_LoadsBack()
    {
        // Both generators return true on success; the two-STIG file holds Alpha's rules followed
        // by Beta's.
        Assert.True(await _stigParser.GenerateCKLAsync(Alpha, Out("one.ckl"), Host));
        Assert.True(await _stigParser.GenerateCKLMultipleAsync([Alpha, Beta], Out("two.ckl"), Host));

        var one = await Read(Out("one.ckl"));
        Assert.Equal(("WEB01", "10.1.1.1", "CUI"), (one.Host.Hostname, one.Host.HostIP, one.Host.Classification));
        var stig = Assert.Single(one.Stigs);
        // Version and release come back as floats, 1 and 1 for a V1R1 benchmark.
        Assert.Equal(("Alpha_STIG", 1f, 1f, Alpha), (stig.StigId, stig.Version, stig.Release, stig.StigFilename));
        Assert.Equal(["V-2001", "V-2002"], one.Findings.Select(f => f.VulnId));
        var f1 = one.Findings[0];
        Assert.Equal(("high", "SV-2001r1_rule", "ALPH-00-000100", "Weak settings are exploited.", "Check strong.", "Set strong.", "Not_Reviewed"),
            (f1.Severity, f1.RuleId, f1.StigRuleId, f1.Discussion, f1.Check, f1.Fix, f1.Status));
        Assert.Equal(["CCI-000366"], f1.Ccis);

        // The second STIG is an XCCDF 1.2 benchmark.
        var two = await Read(Out("two.ckl"));
        Assert.Equal(["Alpha_STIG", "Beta_STIG"], two.Stigs.Select(s => s.StigId));
        // Index 2 is Beta's only rule, right after Alpha's two.
        Assert.Equal(("V-3001", "BETA-00-000100", "CCI-000015"), (two.Findings[2].VulnId, two.Findings[2].StigRuleId, two.Findings[2].Ccis.Single()));

        // The files table has one row per STIG in each file: one row for one.ckl and two for
        // two.ckl.
        Assert.Equal(3, (await Rows(Out("one.ckl"), Out("two.ckl"))).Count);
    }

    [Fact]
    public async Task CreateCklb_FromOneAndFromTwoStigs_LoadsBack()
    {
        // The multiple-STIG CKLB generator takes names and no host, while the single one is given
        // both the full library path and the host.
        Assert.True(await _stigParser.GenerateCKLBAsync(Path.Combine(filePathFunctions.stiglibPath(), Alpha), Out("one.cklb"), Host));
        await _stigParser.GenerateCKLBMultipleAsync([Alpha, Beta], Out("two.cklb"));

        var one = await Read(Out("one.cklb"));
        Assert.Equal("WEB01", one.Host.Hostname);
        Assert.Equal(("Alpha_STIG", 1f), (one.Stigs.Single().StigId, one.Stigs.Single().Release));
        Assert.Equal(["ALPH-00-000100", "ALPH-00-000200"], one.Findings.Select(f => f.StigRuleId));
        // group_title holds the Group's title (the SRG id), as a CKL's Group_Title does.
        var rules = JsonNode.Parse(File.ReadAllText(Out("one.cklb")))!["stigs"]![0]!["rules"]!.AsArray();
        Assert.Equal(["SRG-APP-000001", "SRG-APP-000002"], rules.Select(r => (string?)r!["group_title"]));

        var two = await Read(Out("two.cklb"));
        Assert.Equal(["Alpha_STIG", "Beta_STIG"], two.Stigs.Select(s => s.StigId));
        Assert.Equal("V-3001", two.Findings.Last().VulnId); // an XCCDF 1.2 benchmark keeps its rules
        Assert.Equal(3, (await Rows(Out("one.cklb"), Out("two.cklb"))).Count);
    }

    [Fact]
    public async Task ConvertCklToCklb_KeepsHostStigsAndFindings()
    {
        var ckl = CoreFixture.Copy("Demo_HOST1.ckl");
        // A severity override and justification are saved first, so the conversion has severity
        // fields to carry across.
        await _save.SaveChecklistAsync(ckl, new() { ["finding_V-1001_severityoverride"] = "medium", ["finding_V-1001_severityjustification"] = "Mitigated" });
        new ConvertChecklistService().ConvertXmlFileToJsonFile(ckl, Out("Demo_HOST1.cklb"));

        var a = await Read(ckl);
        var b = await Read(Out("Demo_HOST1.cklb"));
        Assert.Equal("Mitigated", b.Findings[0].SeverityJustification);
        Assert.Equal((a.Host.Hostname, a.Host.HostIP, a.Host.HostFQDN, a.Host.Classification), (b.Host.Hostname, b.Host.HostIP, b.Host.HostFQDN, b.Host.Classification));
        Assert.Equal(a.Stigs.Select(s => (s.StigId, s.Title, s.Version, s.Release)), b.Stigs.Select(s => (s.StigId, s.Title, s.Version, s.Release)));
        // Each format's status goes through its own display translator before comparison. Every
        // other field must match exactly, CCIs included, joined in order.
        Assert.Equal(
            a.Findings.Select(f => (f.VulnId, f.StigRuleId, TranslationService.TranslateCKLStatusForDisplay(f.Status), f.FindingDetails, f.Comments, f.SeverityOverride, f.SeverityJustification, string.Join(",", f.Ccis))),
            b.Findings.Select(f => (f.VulnId, f.StigRuleId, TranslationService.TranslateCKLBStatusForDisplay(f.Status), f.FindingDetails, f.Comments, f.SeverityOverride, f.SeverityJustification, string.Join(",", f.Ccis))));
    }

    [Fact]
    public async Task CombineCklAndCklbOfOneHost_MakesOneCklb()
    {
        // Checklists of one format are combined on the Checklists page (ChecklistsPageTests).
        // The two CKL files share a name, in two folders.
        var alpha = Path.Combine(Directory.CreateDirectory(Out("a")).FullName, "web.ckl");
        // Both CKLs have the same file name in different folders, so the combine has to tell them
        // apart by full path.
        var beta = Path.Combine(Directory.CreateDirectory(Out("b")).FullName, "web.ckl");
        await _stigParser.GenerateCKLAsync(Alpha, alpha, Host);
        await _stigParser.GenerateCKLAsync(Beta, beta, Host);
        await _stigParser.GenerateCKLBAsync(Path.Combine(filePathFunctions.stiglibPath(), Demo), Out("demo.cklb"), Host);

        // Mixing CKL and CKLB input yields a CKLB named from the host name plus _Multiple_STIGs.
        await new CombineChecklistsService().CombineFilesAsync(await Rows(alpha, beta, Out("demo.cklb")), _dir);

        var mixed = await Read(Out("WEB01_Multiple_STIGs.cklb"));
        Assert.Equal(["Alpha_STIG", "Beta_STIG", "Demo_STIG"], mixed.Stigs.Select(s => s.StigId).Order());
        Assert.Equal("WEB01", mixed.Host.Hostname);
        Assert.Equal(5, mixed.Findings.Count);
    }

    [Fact]
    public async Task CombineTwoStigChecklist_CklAndCklb_KeepsEveryStig_AndASecondCombineGetsItsOwnFile()
    {
        await _stigParser.GenerateCKLMultipleAsync([Alpha, Beta], Out("two.ckl"), Host);
        await _stigParser.GenerateCKLAsync(Demo, Out("demo.ckl"), Host);
        await _stigParser.GenerateCKLAsync(Alpha, Out("one.ckl"), Host);
        foreach (var name in new[] { "two", "demo", "one" })
            new ConvertChecklistService().ConvertXmlFileToJsonFile(Out(name + ".ckl"), Out(name + ".cklb"));
        var output = Directory.CreateDirectory(Out("combined")).FullName;

        // ext is captured by the local Combine, so each pass reads files of only that format and
        // writes into the shared output folder.
        foreach (var ext in new[] { ".ckl", ".cklb" })
        {
            // One row a file: the files grid lets one row of a multi-STIG file through.
            async Task Combine(params string[] names) => await new CombineChecklistsService().CombineFilesAsync(
                (await Rows(names.Select(n => Out(n + ext)).ToArray())).DistinctBy(r => r.FilenamePath).ToList(), output);
            // two.* gives two rows (Alpha and Beta); DistinctBy keeps one so that file is combined
            // once, not twice.
            await Combine("two", "demo");
            // This combine has the same host name as the first, so its output gets " (1)" added
            // instead of overwriting.
            await Combine("one", "demo");

            Assert.Equal(["Alpha_STIG", "Beta_STIG", "Demo_STIG"], (await Read(Path.Combine(output, "WEB01_Multiple_STIGs" + ext))).Stigs.Select(s => s.StigId).Order());
            // Numbering runs per extension: the .cklb pass starts again at the plain name, though
            // the .ckl outputs share the folder.
            Assert.Equal(["Alpha_STIG", "Demo_STIG"], (await Read(Path.Combine(output, "WEB01_Multiple_STIGs (1)" + ext))).Stigs.Select(s => s.StigId).Order());
        }
    }

    [Fact]
    public async Task SplitTwoStigChecklist_CklAndCklb_OneFilePerStig()
    {
        await _stigParser.GenerateCKLMultipleAsync([Alpha, Beta], Out("two.ckl"), Host);
        await _stigParser.GenerateCKLBMultipleAsync([Alpha, Demo], Out("two.cklb"));
        var split = new SplitChecklistsService();
        var cklDir = Directory.CreateDirectory(Out("ckl")).FullName;
        var cklbDir = Directory.CreateDirectory(Out("cklb")).FullName;

        // SplitFileAsync needs only the row's path. It returns the path of the first file it
        // writes, named host_STIG plus the source extension.
        var first = await split.SplitFileAsync(new GridFileItem { FilenamePath = Out("two.ckl") }, cklDir);
        Assert.Equal(Path.Combine(cklDir, "WEB01_Alpha_STIG.ckl"), first);
        var beta = await Read(Path.Combine(cklDir, "WEB01_Beta_STIG.ckl"));
        Assert.Equal(("WEB01", "Beta_STIG", "V-3001"), (beta.Host.Hostname, beta.Stigs.Single().StigId, beta.Findings.Single().VulnId));
        // The Alpha part keeps Alpha's two findings; the Beta part holds only its one.
        Assert.Equal(2, (await Read(first)).Findings.Count);

        // No host name in the CKLB: the source file's name stands in for it.
        first = await split.SplitFileAsync(new GridFileItem { FilenamePath = Out("two.cklb") }, cklbDir);
        Assert.Equal(Path.Combine(cklbDir, "two_Alpha_STIG.cklb"), first);
        Assert.Equal("Demo_STIG", (await Read(Path.Combine(cklbDir, "two_Demo_STIG.cklb"))).Stigs.Single().StigId);
    }

    [Fact]
    public async Task SplitSingleStigChecklist_ThrowsAndWritesNothing()
    {
        // The files page lists a thrown split as failed; a returned value is shown as a written file.
        await _stigParser.GenerateCKLAsync(Alpha, Out("one.ckl"), Host);
        var outDir = Directory.CreateDirectory(Out("split")).FullName;

        // With only one STIG there is nothing to split: the service throws
        // InvalidOperationException and creates no file.
        await Assert.ThrowsAsync<InvalidOperationException>(() => new SplitChecklistsService().SplitFileAsync(new GridFileItem { FilenamePath = Out("one.ckl") }, outDir));
        Assert.Empty(Directory.GetFiles(outDir));
    }

    [Fact]
    public async Task UpdateChecklistToNewerRelease_KeepsStatusesAndComments()
    {
        var old = Out("old.ckl");
        await _stigParser.GenerateCKLAsync(Alpha, old, Host);
        // Each FindingUpdate takes vuln id, status, details and comments. The null details leave
        // V-2002's details empty.
        await _save.TryUpdateFindingsAsync(old, [new FindingUpdate("V-2001", "NotAFinding", "checked", "ok by admin"), new FindingUpdate("V-2002", "Open", null, "pending")]);
        // With only V1R1 in the library, the files table reports no newer release.
        Assert.False((await Rows(old)).Single().UpdatedSTIGVersionAvailable);

        // Registering V1R2 of the same STIG id flips the flag for the same unchanged file.
        AddToLibrary(Path.Combine("B", "B_Alpha_V1R2-xccdf.xml"));
        Assert.True((await Rows(old)).Single().UpdatedSTIGVersionAvailable);

        // The last two arguments are the checklist's current version and release, 1 and 1. On
        // failure, ErrorMessage becomes the assertion's message.
        var result = await new ChecklistUpdateService(_parser, _save, _stigParser, _libraryFunctions).UpdateChecklistAsync(old, "Alpha_STIG", 1, 1);
        Assert.True(result.Success, result.ErrorMessage);
        // The new file goes beside the old one, named host_ plus the new XCCDF file name without
        // extension, and the old file is removed.
        Assert.Equal(Out("WEB01_B_Alpha_V1R2-xccdf.ckl"), result.NewFilePath);
        Assert.False(File.Exists(old));

        var updated = await Read(result.NewFilePath!);
        Assert.Equal(("WEB01", "CUI", 2f), (updated.Host.Hostname, updated.Host.Classification, updated.Stigs.Single().Release));
        // V-2001 keeps its review while its rule id moves to r2. V-2003, new in V1R2, starts
        // Not_Reviewed with empty text.
        Assert.Equal(
            [("V-2001", "SV-2001r2_rule", "NotAFinding", "checked", "ok by admin"), ("V-2002", "SV-2002r1_rule", "Open", "", "pending"), ("V-2003", "SV-2003r1_rule", "Not_Reviewed", "", "")],
            updated.Findings.Select(f => (f.VulnId, f.RuleId, f.Status, f.FindingDetails, f.Comments)));
        // The updated file is at the newest release, so the flag clears.
        Assert.False((await Rows(result.NewFilePath!)).Single().UpdatedSTIGVersionAvailable);
    }

    [Fact]
    public async Task AddStigToChecklist_AsCopy_SkipsDuplicate()
    {
        // Adding in place is the Checklists page's Add STIG (ChecklistsPageTests).
        var ckl = Out("web.ckl");
        await _stigParser.GenerateCKLAsync(Alpha, ckl, Host);
        var beta = _library.STIGLibraryItems.Single(i => i.STIGId == "Beta_STIG");
        var service = new ChecklistStigAddService();

        // saveAsCopy writes name_with_STIGID beside the source and leaves the source with its
        // single STIG.
        var copy = await service.AddStigAsync(new GridFileItem { FilenamePath = ckl }, beta, saveAsCopy: true);
        Assert.True(copy.Success, copy.Message);
        Assert.Equal(Out("web_with_Beta_STIG.ckl"), copy.OutputPath);
        Assert.Equal(["Alpha_STIG", "Beta_STIG"], (await Read(copy.OutputPath!)).Stigs.Select(s => s.StigId));
        Assert.Single((await Read(ckl)).Stigs);

        // Adding Beta again, this time in place, fails because the file already holds that STIG,
        // and the file keeps two.
        Assert.False((await service.AddStigAsync(new GridFileItem { FilenamePath = copy.OutputPath! }, beta, saveAsCopy: false)).Success);
        Assert.Equal(2, (await Read(copy.OutputPath!)).Stigs.Count);
    }
}
