/*
 * Exercises the checklist parser and save service directly on copies of the sample files, with no
 * UI involved. Each test copies a sample through CoreFixture.Copy and changes it with a save call
 * or by editing its text or JSON. It then reads the file back through a freshly built parser or
 * checks a ChecklistDataStore's file table. CKL and CKLB are tested side by side where the two
 * formats store the same value differently.
 */
using System.Data;
using System.Text.Json.Nodes;
using VelriLio.Core.DataStores;
using VelriLio.Core.Helpers;
using VelriLio.Core.Services;

namespace STIGReviewer.Tests.Core;

/// <summary>Loading, parsing, saving and checking CKL/CKLB checklists.</summary>
[Collection("Core")]
public class ChecklistJobsTests(CoreFixture fx)
{
    /// <summary>
    /// Each call builds a new parser with its own new library data store, so no state carries over
    /// between calls.
    /// </summary>
    private ChecklistParserService Parser() =>
        new(fx.ControlInfo, FakeSettings.Create(), new STIGLibraryFunctions(new STIGLibraryDataStore()));

    /// <summary>A V2R4 copy of the demo benchmark, as a newer release in the library.</summary>
    internal static string NewerXccdf()
    {
        // Only the release text changes, so the copy reads as the same benchmark one release
        // later; the V2R4 file name matches that.
        var path = Path.Combine(Directory.CreateTempSubdirectory("library-").FullName, "U_Demo_STIG_V2R4_Manual-xccdf.xml");
        File.WriteAllText(path, File.ReadAllText(CoreFixture.DataPath("U_Demo_STIG_V2R3_Manual-xccdf.xml")).Replace("Release: 3", "Release: 4"));
        return path;
    }

    /// <summary>
    /// The same update is written to both formats, and each stores the status in its own spelling:
    /// NotAFinding in CKL, not_a_finding in CKLB.
    /// </summary>
    [Theory]
    [InlineData("Demo_HOST1.ckl", "NotAFinding")]
    [InlineData("Demo_HOST2.cklb", "not_a_finding")]
    public async Task SaveFinding_IsReadBackFromTheFile(string file, string storedStatus)
    {
        var path = CoreFixture.Copy(file);

        var (ok, count) = await new ChecklistSaveService().TryUpdateFindingsAsync(path,
            [new FindingUpdate("V-1001", "Not A Finding", "minlen = 15", "fixed")]);

        Assert.True(ok);
        Assert.Equal(1, count);
        var (_, _, findings) = await Parser().ReadChecklistRawAsync(path);
        var f = findings.Single(x => x.VulnId == "V-1001");
        Assert.Equal((storedStatus, "minlen = 15", "fixed"), (f.Status, f.FindingDetails, f.Comments));
        // V-1002 still sitting second shows the update changed the finding in place without
        // reordering the list.
        Assert.Equal("V-1002", findings[1].VulnId);
    }

    [Fact]
    public async Task LoadFiles_ReportsADuplicateStigIdAsIntegrityIssue()
    {
        var path = CoreFixture.Copy("Demo_HOST2.cklb");
        var json = JsonNode.Parse(File.ReadAllText(path))!;
        // Appending a deep clone of the first STIG puts the same STIG into the file twice. It
        // loads as two rows, each carrying the duplicate message.
        json["stigs"]!.AsArray().Add(json["stigs"]![0]!.DeepClone());
        File.WriteAllText(path, json.ToJsonString());
        var store = new ChecklistDataStore();

        var result = await Parser().ParseAndLoadFilesAsync([path], store);

        Assert.Equal(2, store._dtFiles.Rows.Count);
        Assert.All(store._dtFiles.AsEnumerable(), r => Assert.Contains("'Demo_STIG' appears 2 times", (string)r["Integrity Issues"]));
        Assert.Contains(result.Warnings, w => w.Contains("appears 2 times"));
    }

    // --- rules and slips the jobs rest on ---

    [Fact]
    public async Task UpdateFinding_StatusKeyIsWrittenToCklb()
    {
        var path = CoreFixture.Copy("Demo_HOST2.cklb");

        // The Status key set to Open is read back as open, the lowercase spelling CKLB uses.
        Assert.True(await new ChecklistSaveService().UpdateFindingAsync(path, "V-1003", "Status", "Open"));

        var (_, _, findings) = await Parser().ReadChecklistRawAsync(path);
        Assert.Equal("open", findings.Single(x => x.VulnId == "V-1003").Status);
    }

    [Fact]
    public async Task Classification_IsReadFromCklAndWhereCklbWritesIt()
    {
        var path = CoreFixture.Copy("Demo_HOST2.cklb");
        Assert.Equal("CUI", (await Parser().ReadChecklistFileDataAsync(path)).PrimaryStig.Classification);

        Assert.True(await new ChecklistSaveService().UpdateClassificationAsync(path, "SECRET"));

        Assert.Equal("SECRET", (await Parser().ReadChecklistFileDataAsync(path)).PrimaryStig.Classification);
        // The CKL sample also reads as CUI, so both formats are checked against the same value.
        Assert.Equal("CUI", (await Parser().ReadChecklistFileDataAsync(CoreFixture.Copy("Demo_HOST1.ckl"))).PrimaryStig.Classification);
    }

    [Fact]
    public async Task LoadFiles_SkipsAFileAlreadyInTheTableAndFlagsNoNewerStig()
    {
        var path = CoreFixture.Copy("Demo_HOST1.ckl");
        var store = new ChecklistDataStore();
        var parser = Parser();
        await parser.ParseAndLoadFilesAsync([path], store);

        // Loading the same path a second time adds no row and names the file in SkippedFiles.
        var again = await parser.ParseAndLoadFilesAsync([path], store);

        Assert.Single(store._dtFiles.Rows);
        Assert.Equal(["Demo_HOST1.ckl"], again.SkippedFiles);
        Assert.Equal("No", store._dtFiles.Rows[0]["Updated STIG Version Available?"]);
    }

    [Fact]
    public async Task LoadFiles_ReadsBomChecklistsWithoutWritingThem()
    {
        // One that loads, one that fails to parse and one that is gone: neither file is changed.
        var path = CoreFixture.Copy("Demo_HOST1.ckl");
        var broken = Path.Combine(Path.GetDirectoryName(path)!, "broken.ckl");
        // bytes is the sample with a UTF-8 BOM in front. brokenBytes drops its last 20 bytes so
        // the XML cannot parse.
        byte[] bytes = [0xEF, 0xBB, 0xBF, .. File.ReadAllBytes(path)], brokenBytes = bytes[..^20];
        File.WriteAllBytes(path, bytes);
        File.WriteAllBytes(broken, brokenBytes);

        // The third path ends in .ckl but does not exist, so it fails to read rather than to
        // parse. The failed list keeps input order, which puts it second.
        var result = await Parser().ParseAndLoadFilesAsync([path, broken, path + ".gone.ckl"], new ChecklistDataStore());

        Assert.Equal((1, 2), (result.LoadedFiles.Count, result.FailedFiles.Count));
        // A file that can't be read fails through the loader's result, as one that can't be parsed.
        Assert.StartsWith($"{Path.GetFileName(path)}.gone.ckl: Error loading CKL file:", result.FailedFiles[1]);
        // Comparing bytes shows that neither the BOM file nor the broken file was rewritten during
        // loading.
        Assert.Equal(bytes, File.ReadAllBytes(path));
        Assert.Equal(brokenBytes, File.ReadAllBytes(broken));
    }

    [Fact]
    public async Task ParseChecklist_RecordsAStatusTheFormatDoesNotAllow()
    {
        var path = CoreFixture.Copy("Demo_HOST1.ckl");
        // Replacing every Open status with Fixed gives two findings, V-1001 and V-1003, a status
        // the format does not allow.
        File.WriteAllText(path, File.ReadAllText(path).Replace("<STATUS>Open</STATUS>", "<STATUS>Fixed</STATUS>"));
        var warnings = new List<InvalidStatusWarning>();

        var grid = await Parser().ParseChecklistFileAsync(path, invalidStatuses: warnings);

        Assert.Equal(["V-1001", "V-1003"], warnings.Select(w => w.VulnId));
        Assert.Equal("Fixed", warnings[0].RawStatus);
        // All four rows remain, so an invalid status is recorded as a warning while the finding
        // still loads.
        Assert.Equal(4, grid.Rows.Count);
    }
}
