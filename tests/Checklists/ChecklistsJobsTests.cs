/*
 * Exercises ChecklistsViewModel's load, unload and restore jobs against temp copies of the demo
 * checklists. Each test builds its own service provider from MauiProgram.CreateMauiApp, and a
 * second provider acts as the next start of the program. Files are copied into one temp folder per
 * test, sometimes edited on the way. Rows in GridFiles are compared by hostname, path, release,
 * percent complete and open CAT counts. Editors and the list talk through the default
 * WeakReferenceMessenger, so every view model created is kept in _vms and unregistered when the
 * test ends.
 */
using System.IO.Compression;
using System.Text.Json.Nodes;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using STIGReviewer.Tests.Core;
using STIGReviewer.Tests.Pages;
using STIGreviewerMAUI;
using STIGreviewerMAUI.ViewModels;
using VelriLio.Core.DataStores;
using VelriLio.Core.Messages;
using VelriLio.Core.Models;
using VelriLio.Core.Services;

namespace STIGReviewer.Tests.Checklists;

/// <summary>
/// The Checklists page's load and unload jobs, through ChecklistsViewModel as MauiProgram joins it
/// (a new MauiApp stands for a new start of the program).
/// </summary>
[Collection("Core")]
public class ChecklistsJobsTests : IDisposable
{
    /// <summary>
    /// One temp folder per test instance. Copy writes into it, and into subfolders of it.
    /// </summary>
    private readonly string _dir = Directory.CreateTempSubdirectory("checklists-").FullName;
    private readonly List<object> _vms = [];

    /// <summary>
    /// Taking the fixture makes the collection load the CCI and AP data and release the parse gate
    /// before any checklist is parsed here.
    /// </summary>
    public ChecklistsJobsTests(CoreFixture fixture) => TestPlatform.Install();

    /// <summary>Other tests' checklist messages must not reach this test's view models once it is done.</summary>
    public void Dispose() => _vms.ForEach(WeakReferenceMessenger.Default.UnregisterAll);

    private static IServiceProvider Start() => MauiProgram.CreateMauiApp().Services;

    private ChecklistsViewModel Vm(IServiceProvider services, params string[] picked)
    {
        // ActivatorUtilities fills the remaining constructor parameters from the provider. The
        // explicit PathPicker built from the given paths is used in place of any registered one.
        var vm = ActivatorUtilities.CreateInstance<ChecklistsViewModel>(services, new PathPicker(picked));
        _vms.Add(vm);
        return vm;
    }

    /// <summary>A copy of a tests/Data file in <paramref name="folder"/> (made if missing), its text changed by <paramref name="edit"/>.</summary>
    private string Copy(string dataFile, string folder = "", Func<string, string>? edit = null, string? name = null)
    {
        // Creates the subfolder if missing; a given name replaces the data file's name.
        var path = Path.Combine(Directory.CreateDirectory(Path.Combine(_dir, folder)).FullName, name ?? dataFile);
        var text = File.ReadAllText(CoreFixture.DataPath(dataFile));
        // With no edit, the copy keeps the data file's text unchanged.
        File.WriteAllText(path, edit?.Invoke(text) ?? text);
        return path;
    }

    /// <summary>
    /// Rewrites the release text so the copy reads as release 2 of the same STIG, an older version
    /// than the original.
    /// </summary>
    private static string Release2(string ckl) => ckl.Replace("Release: 3", "Release: 2");

    [Fact]
    public async Task LoadCklAndCklb_RowsShowCompletionOpenFindingsAndNewerStigOnceInTheLibrary()
    {
        var services = Start();
        var vm = services.GetRequiredService<ChecklistsViewModel>();
        _vms.Add(vm);

        await vm.LoadFilesAsync([Copy("Demo_HOST1.ckl"), Copy("Demo_HOST2.cklb")]);
        var ckl = vm.GridFiles.Single(f => f.Hostname == "HOST1");
        // The library in this provider has no newer benchmark yet, so the row shows no update.
        Assert.False(ckl.UpdatedSTIGVersionAvailable);
        // Adding a newer XCCDF through the library view model updates the rows already loaded. ckl
        // is the same row object checked before.
        await services.GetRequiredService<STIGLibraryViewModel>().AddSTIGFilesAsync([ChecklistJobsTests.NewerXccdf()]);

        Assert.Equal((75m, 1, 0, 1, true), (ckl.PercentComplete, ckl.OpenCatI, ckl.OpenCatII, ckl.OpenCatIII, ckl.UpdatedSTIGVersionAvailable));
        Assert.Equal(("Demo_STIG", "2", "3"), (ckl.STIGID, ckl.Version, ckl.Release));
        var cklb = vm.GridFiles.Single(f => f.Hostname == "HOST2");
        // V-1002 is medium with a "low" override: it counts as CAT III.
        Assert.Equal((100m, 1, 0, 1, "Demo_STIG", "3"), (cklb.PercentComplete, cklb.OpenCatI, cklb.OpenCatII, cklb.OpenCatIII, cklb.STIGID, cklb.Release));
        Assert.True(vm.HasOutdatedSTIGs);
        // The outdated message names the file and its STIG as V{version}R{release}.
        Assert.Contains("Demo_HOST1.ckl: Demo_STIG V2R3", vm.OutdatedSTIGMessage);
        // The library holds only V2R4 of Demo_STIG, so no STIG is missing from it.
        Assert.False(vm.HasSTIGLibraryIssues);
    }

    [Fact]
    public async Task OpenZipFiles_LoadsTheChecklistsInside()
    {
        var zip = Path.Combine(_dir, "checklists.zip");
        using (var archive = ZipFile.Open(zip, ZipArchiveMode.Create))
        {
            archive.CreateEntryFromFile(CoreFixture.DataPath("Demo_HOST1.ckl"), "site/Demo_HOST1.ckl");
            archive.CreateEntryFromFile(CoreFixture.DataPath("Demo_HOST2.cklb"), "Demo_HOST2.cklb");
            // A non-checklist entry inside the ZIP. The expected rows show it loads nothing.
            archive.CreateEntry("readme.txt");
        }
        // A ZIP of the same name in another folder, holding only HOST1 with every finding Not A Finding.
        var other = Path.Combine(Directory.CreateDirectory(Path.Combine(_dir, "b")).FullName, "checklists.zip");
        using (var archive = ZipFile.Open(other, ZipArchiveMode.Create))
            archive.CreateEntryFromFile(Copy("Demo_HOST1.ckl", "b", t => t.Replace("<STATUS>Open</STATUS>", "<STATUS>NotAFinding</STATUS>")
                .Replace("<STATUS>Not_Reviewed</STATUS>", "<STATUS>NotAFinding</STATUS>")), "site/Demo_HOST1.ckl");
        var vm = Vm(Start(), zip, other);

        await vm.OpenZIPFilesAsync();

        // Each ZIP loads its own checklists with their own content.
        Assert.Equal([("HOST1", 75m), ("HOST1", 100m), ("HOST2", 100m)], vm.GridFiles.Select(f => (f.Hostname, f.PercentComplete)).Order());
        // Each row's path must point at an extracted file that exists.
        Assert.All(vm.GridFiles, f => Assert.True(File.Exists(f.FilenamePath)));
    }

    [Fact]
    public async Task LoadFolder_LoadsItsChecklistsAndIsRememberedAsRecentFolder()
    {
        Copy("Demo_HOST1.ckl", "folder");
        // The .cklb sits in a subfolder, so the load must search below the top folder.
        Copy("Demo_HOST2.cklb", Path.Combine("folder", "sub"));
        // A non-checklist file in the folder adds no row.
        Copy("stig_revisions.json", "folder");
        var folder = Path.Combine(_dir, "folder");
        var vm = Vm(Start());

        await vm.LoadFolderAsync(folder);

        Assert.Equal(["HOST1", "HOST2"], vm.GridFiles.Select(f => f.Hostname).Order());
        Assert.Equal(folder, vm.RecentFolders[0]);
        // A provider built fresh reads the same recent folder, so the list is persisted, not only
        // held in memory.
        Assert.Equal(folder, Vm(Start()).RecentFolders[0]);
    }

    [Fact]
    public async Task DropFolderAndFile_LoadsBoth()
    {
        var file = Copy("Demo_HOST2.cklb");
        Copy("Demo_HOST1.ckl", "dropped");
        var vm = Vm(Start());

        // A folder and a single file dropped together both load.
        await vm.HandleDroppedPathsAsync([Path.Combine(_dir, "dropped"), file]);

        Assert.Equal(["HOST1", "HOST2"], vm.GridFiles.Select(f => f.Hostname).Order());
        Assert.False(vm.HasNoFiles);
    }

    /// <summary>Demo_HOST2.cklb with a second STIG, "Other", whose findings are V-2001 to V-2003.</summary>
    private static string TwoStigs(string cklb)
    {
        var doc = JsonNode.Parse(cklb)!;
        var stigs = doc["stigs"]!.AsArray();
        // Clones the first STIG as JSON text, renaming Demo to Other and V-100x to V-200x, so
        // V-1001 becomes V-2001.
        stigs.Add(JsonNode.Parse(stigs[0]!.ToJsonString().Replace("Demo", "Other").Replace("V-100", "V-200")));
        return doc.ToJsonString();
    }

    [Fact]
    public async Task ChecklistMadeElsewhere_IsLoadedFromItsMessage_AndFollowsTheEditor()
    {
        var services = Start();
        // Percent complete then counts a reviewed finding only once its details are filled, which
        // changes the numbers asserted below.
        services.GetRequiredService<ISettingsService>().RequireCompletedFindingDetailsInPercentComplete = true;
        var vm = Vm(services);
        // V-1001 (high, Open) is overridden to low.
        var path = Copy("Demo_HOST1.ckl", edit: t => t.Replace("<SEVERITY_OVERRIDE></SEVERITY_OVERRIDE>", "<SEVERITY_OVERRIDE>low</SEVERITY_OVERRIDE>"));
        var two = Copy("Demo_HOST2.cklb", edit: TwoStigs);
        // Backdating both files makes a later save give every row a modified date different from
        // the one captured below.
        File.SetLastWriteTime(path, DateTime.Now.AddDays(-1));
        File.SetLastWriteTime(two, DateTime.Now.AddDays(-1));

        // The message is handled asynchronously, so the row is awaited rather than read at once.
        WeakReferenceMessenger.Default.Send(new LoadNewChecklistMessage(path));
        await WaitFor(() => vm.GridFiles.Count == 1);
        Assert.Equal(path, vm.GridFiles.Single().FilenamePath);
        // The two-STIG file adds two rows, one per STIG, giving three rows in all.
        await vm.LoadFilesAsync([two]);
        var before = vm.GridFiles[0].FileModifiedDate;

        // Takes an editor from the same provider, so its saves reach this list through the
        // messenger. Setting the status saves the file.
        async Task<EditChecklistViewModel> Edit(string file, string vulnId)
        {
            var editor = services.GetRequiredService<EditChecklistViewModel>();
            _vms.Add(editor);
            await editor.LoadChecklistFileAsync(file);
            editor.SelectedEditGridItem = editor.GridItems.Single(i => i.VulnID == vulnId);
            editor.SelectedStatus = "Not A Finding";
            return editor;
        }
        var editor = await Edit(path, "V-1003");
        await Edit(two, "V-2001");
        // WaitFor does not assert; if the refresh never comes, the comparisons below fail instead.
        await WaitFor(() => vm.GridFiles.Count == 3 && vm.GridFiles.All(f => f.FileModifiedDate != before));

        // Each row shows what a fresh load of its file shows: by STIG, open findings under their override,
        // percent complete asking finding details of every reviewed finding.
        var fresh = Vm(Start());
        await fresh.LoadFilesAsync([path, two]);
        static (string?, string?, decimal, int, int, int, string?) Row(GridFileItem f) =>
            (f.FileName, f.STIGID, f.PercentComplete, f.OpenCatI, f.OpenCatII, f.OpenCatIII, f.FileModifiedDate);
        // Rows updated through editor messages must equal what a fresh start loading the same
        // files shows.
        Assert.Equal(fresh.GridFiles.Select(Row), vm.GridFiles.Select(Row));
        Assert.Equal([(25m, 0, 0, 1), (0m, 1, 0, 1), (0m, 0, 0, 1)], vm.GridFiles.Select(f => (f.PercentComplete, f.OpenCatI, f.OpenCatII, f.OpenCatIII)));

        // The converted file's row takes the checklist's place.
        await editor.ConvertToCklbAsync();
        var cklb = Path.ChangeExtension(path, ".cklb");
        await WaitFor(() => vm.GridFiles.Count == 3 && vm.GridFiles[0].FilenamePath == cklb);
        // The two-STIG file appears twice, once per STIG row.
        Assert.Equal([cklb, two, two], vm.GridFiles.Select(f => f.FilenamePath));
    }

    [Fact]
    public async Task StatusCards_FollowTheLoadedFilesAndTheBusinessRules()
    {
        var services = Start();
        var vm = Vm(services);
        await vm.LoadFilesAsync([Copy("Demo_HOST1.ckl"), Copy("Demo_HOST2.cklb")]);

        // Review Items: the files' STIG is not in the library.
        Assert.Equal("• Demo_STIG (Demo_HOST1.ckl)\n• Demo_STIG (Demo_HOST2.cklb)", vm.STIGLibraryMessage);
        Assert.False(vm.HasMissingHostInfo || vm.HasSeverityOverrideIssues);

        // The business rules view model comes from the same provider, and setting its properties
        // updates the list's messages right away.
        var rules = services.GetRequiredService<BusinessRulesViewModel>();
        rules.RequireMACAddressInHostInfo = true;
        rules.ReportSeverityOverrideAsIssue = true;
        Assert.Equal("• Demo_HOST1.ckl: MAC address\n• Demo_HOST2.cklb: MAC address", vm.MissingHostInfoMessage);
        // Only HOST2 has a severity override, on V-1002.
        Assert.Equal("• Demo_HOST2.cklb: 1 item(s)", vm.SeverityOverrideIssueMessage);

        // The percent-complete rule is applied to the loaded files.
        rules.RequireCompletedFindingDetailsInPercentComplete = true;
        // Recomputing percent complete is asynchronous, so this waits until every row has dropped
        // below its earlier value.
        await WaitFor(() => vm.GridFiles.Count == 2 && vm.GridFiles.All(f => f.PercentComplete < 75m));
        Assert.Equal([("HOST1", 25m), ("HOST2", 0m)], vm.GridFiles.Select(f => (f.Hostname, f.PercentComplete)).Order());
    }

    [Fact]
    public async Task UnloadSelectedThenAll_FilesStayOnDisk()
    {
        var vm = Vm(Start());
        await vm.LoadFilesAsync([Copy("Demo_HOST1.ckl"), Copy("Demo_HOST2.cklb")]);

        vm.GridFiles.Single(f => f.Hostname == "HOST1").IsSelected = true;
        // Only rows marked IsSelected are unloaded.
        await vm.RemoveSelectedFilesAsync();
        Assert.Equal("HOST2", vm.GridFiles.Single().Hostname);

        await vm.RemoveAllFilesAsync();
        Assert.True(vm.HasNoFiles);
        // Unloading removes rows only; the checklist file is still on disk.
        Assert.True(File.Exists(Path.Combine(_dir, "Demo_HOST1.ckl")));
        // Unloaded files can be loaded again.
        await vm.LoadFilesAsync([Path.Combine(_dir, "Demo_HOST1.ckl")]);
        Assert.Single(vm.GridFiles);
    }

    [Fact]
    public async Task UnloadOlderDuplicates_KeepsTheMostRecentlyModifiedCopy()
    {
        var older = Copy("Demo_HOST1.ckl", "a");
        var newer = Copy("Demo_HOST1.ckl", "b");
        // Only the copy in folder a is backdated, so the one in b is the most recently modified
        // duplicate.
        File.SetLastWriteTime(older, DateTime.Now.AddDays(-1));
        var vm = Vm(Start());
        // The copy in c is release 2, a different version, so it is not counted as a duplicate of
        // the other two.
        await vm.LoadFilesAsync([older, newer, Copy("Demo_HOST1.ckl", "c", Release2)]);

        await vm.RemoveOlderDuplicatesAsync();

        Assert.Equal([newer, Path.Combine(_dir, "c", "Demo_HOST1.ckl")], vm.GridFiles.Select(f => f.FilenamePath).Order());
    }

    [Fact]
    public async Task UnloadOlderStigVersions_KeepsTheHighestRelease()
    {
        var vm = Vm(Start());
        var current = Copy("Demo_HOST1.ckl");
        // The old folder holds release 2 copies of both checklists next to the current release 3
        // of HOST1.
        await vm.LoadFilesAsync([Copy("Demo_HOST1.ckl", "old", Release2), current, Copy("Demo_HOST2.cklb", "old", Release2)]);

        await vm.RemoveOlderSTIGVersionsAsync();

        // HOST2 has no newer release loaded, so its R2 stays.
        Assert.Equal([(current, "3"), (Path.Combine(_dir, "old", "Demo_HOST2.cklb"), "2")], vm.GridFiles.Select(f => (f.FilenamePath, f.Release)).Order());
    }

    [Fact]
    public async Task LoadedChecklists_ComeBackOnTheNextStart()
    {
        var vm = Vm(Start());
        await vm.LoadFilesAsync([Copy("Demo_HOST1.ckl"), Copy("Demo_HOST2.cklb")]);
        vm.GridFiles[0].IsSelected = true;
        await vm.RemoveSelectedFilesAsync();
        var kept = vm.GridFiles.Single().FilenamePath;

        var next = Vm(Start());
        // Restoring state alone loads no rows; the recent checklists are loaded by the next call.
        await next.RestoreStateAsync();
        Assert.Empty(next.GridFiles);
        await next.LoadRecentChecklistsAsync();

        // Only the file still loaded at the end of the first run comes back.
        Assert.Equal(kept, next.GridFiles.Single().FilenamePath);
    }

    private static async Task WaitFor(Func<bool> condition)
    {
        // Polls up to 100 times at 50 ms, but unlike Until it does not assert. Callers rely on
        // their own following asserts to report a timeout.
        for (var i = 0; i < 100 && !condition(); i++) await Task.Delay(50);
    }
}
