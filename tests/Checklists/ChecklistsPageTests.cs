/*
 * Runs the whole program from a scripted console and checks what the user would see. Run hands a
 * Script of steps to the host platform, which reads each string step as typed input and runs each
 * Action step on the main thread. Afterwards the test checks the captured console text and the
 * grid's rows through Page and Vm. Checklist and Folder build sample files under a temporary
 * folder, and Chattr locks files so that deleting or moving them fails. Each run taps I Accept
 * first and ends with quit; an exception in an Action or any "[error]" line fails the test after
 * the run.
 */
using System.Diagnostics;
using MauiHost;
using STIGReviewer.Tests.Core;
using STIGreviewerMAUI;
using STIGreviewerMAUI.ViewModels;
using STIGreviewerMAUI.Views;
using Telerik.Maui.Controls;
using VelriLio.Core.Models;

namespace STIGReviewer.Tests.Checklists;

/// <summary>
/// The Checklists page's own jobs (file operations, tabs, messages), run from the program's start
/// through stubs/MauiHost: each step is a console command or answer, or a check made on the main thread.
/// </summary>
[Collection("StartCollection")]
public class ChecklistsPageTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own home and files folders.
    /// Settings and library files written by one test are not seen by another.
    /// </summary>
    private readonly string _home = Directory.CreateTempSubdirectory("checklists-home-").FullName;
    private readonly string _dir = Directory.CreateTempSubdirectory("checklists-files-").FullName;

    /// <summary>Starts the program, accepts the EULA, runs the steps and quits; returns the console output.</summary>
    private string Run(params object[] steps)
    {
        // The run may replace the current synchronization context, so the caller's is saved here.
        // The finally block puts it back even when the run throws.
        var context = SynchronizationContext.Current;
        var output = new StringWriter();
        var script = new Script(["tap I Accept", .. steps, "quit"]);
        try
        {
            // _host is kept so that Page and Vm can reach the window after Run returns. The script
            // needs it too, to dispatch Action steps to the main thread.
            _host = script.Host = MauiHostPlatform.Install(script, output, _home);
            script.Host.Run(MauiProgram.CreateMauiApp());
        }
        finally
        {
            SynchronizationContext.SetSynchronizationContext(context);
        }
        // Failure holds the first exception thrown by an Action step, which the dispatched call
        // caught. Checking it here turns that exception into a test failure.
        Assert.Null(script.Failure);
        Assert.DoesNotContain("[error]", output.ToString());
        return output.ToString();
    }

    private MauiHostPlatform? _host;

    /// <summary>
    /// Only meaningful after Run, since it reads the Shell's current page. It assumes the
    /// Checklists page is the one shown at that moment.
    /// </summary>
    private ChecklistsPage Page() => (ChecklistsPage)((AppShell)_host!.Window!.Page!).CurrentPage;

    private static ChecklistsViewModel Vm(ChecklistsPage page) => (ChecklistsViewModel)page.BindingContext;

    /// <summary>A checklist in <paramref name="folder"/>: Demo_HOST1.ckl with "Demo" made <paramref name="stig"/>; with <paramref name="second"/>, a second STIG block of that name.</summary>
    private string Checklist(string folder, string name, string stig = "Demo", string? second = null)
    {
        // Every occurrence of Demo is replaced, so with stig Alpha the STIG ID becomes Alpha_STIG,
        // which is what the tests compare against.
        var text = File.ReadAllText(CoreFixture.DataPath("Demo_HOST1.ckl")).Replace("Demo", stig);
        if (second != null)
        {
            // Only the first iSTIG block is copied. With stig Alpha and second Beta, the copy has
            // each Alpha turned into Beta and is inserted right after the original block, giving
            // one file with two STIGs.
            int start = text.IndexOf("<iSTIG>"), end = text.IndexOf("</iSTIG>") + "</iSTIG>".Length;
            text = text.Insert(end, text[start..end].Replace(stig, second));
        }
        // The folder is created on demand, so checklists given the same folder name share it.
        var path = Path.Combine(Directory.CreateDirectory(Path.Combine(_dir, folder)).FullName, name);
        File.WriteAllText(path, text);
        return path;
    }

    private string Folder(string name) => Directory.CreateDirectory(Path.Combine(_dir, name)).FullName;

    [Fact]
    public void EmptySelection_GivesThePagesOwnMessages()
    {
        // Each tap with nothing selected raises one alert, and the OK after it dismisses that
        // alert so the next tap can run.
        var output = Run("tap Combine", "OK", "tap Split", "OK", "tap Copy", "OK", "tap Move", "OK", "tap Open Checklist", "OK", "tap Add STIG", "OK", "tap Remove Selected", "OK");

        Assert.Contains("[alert] Invalid Selection: Please select two or more files to combine.", output);
        Assert.Contains("[alert] No Selection: Please select one or more files to split.", output);
        Assert.Contains("[alert] No Selection: Please select one or more files to copy.", output);
        Assert.Contains("[alert] No Selection: Please select one or more files to move.", output);
        Assert.Contains("[alert] No Selection: Please select one or more checklists to open.", output);
        Assert.Contains("[alert] Select One Checklist: Please select the one checklist to add STIGs to.", output);
        Assert.Contains("[alert] No Selection: Please select files to remove.", output);
    }

    [Fact]
    public void CombineTwoChecklistsOfOneHost_LoadsTheResultAndRemovesTheOriginals()
    {
        // Unload is unticked: deleting the originals from disk unloads them all the same.
        var alpha = Checklist("in", "alpha.ckl", "Alpha");
        var beta = Checklist("in", "beta.ckl", "Beta");
        var output = Folder("out");

        // The steps after Combine answer its prompts in order: the output folder path, the unload
        // checkbox, Apply, then OK for the completion alert.
        var console = Run("tap Load Folder", Path.Combine(_dir, "in"), "select dataGrid alpha.ckl", "select dataGrid beta.ckl",
            "tap Combine", output, "check Unload 2 original files from the application", "tap Apply", "OK");

        Assert.Contains("[alert] Combine Complete", console);
        var combined = Path.Combine(output, "HOST1_Multiple_STIGs.ckl");
        Assert.Equal([combined], Directory.GetFiles(output));
        // Both STIGs of the merged file show as rows of the single output path, so two rows point
        // at one file.
        Assert.Equal([combined, combined], Vm(Page()).GridFiles.Select(f => f.FilenamePath));
        Assert.Equal(["Alpha_STIG", "Beta_STIG"], Vm(Page()).GridFiles.Select(f => f.STIGID).Order());
        Assert.False(File.Exists(alpha) || File.Exists(beta));
    }

    [Fact]
    public void CombineWithAWebChecklist_TakesEveryStigOfTheOthersAndLeavesTheWebOneAlone()
    {
        var two = Checklist("in", "two.ckl", "Alpha", second: "Beta");
        var gamma = Checklist("in", "gamma.ckl", "Gamma");
        var web = Checklist("in", "web.ckl", "Web");
        // Marking the checklist as web or database with a site name is what makes Combine leave it
        // out of the merge, as the asserts below expect.
        File.WriteAllText(web, File.ReadAllText(web).Replace("<WEB_OR_DATABASE>false", "<WEB_OR_DATABASE>true").Replace("<WEB_DB_SITE>", "<WEB_DB_SITE>site1"));
        var output = Folder("out");

        var console = Run("tap Load Folder", Path.Combine(_dir, "in"), "select dataGrid two.ckl", "select dataGrid gamma.ckl", "select dataGrid web.ckl",
            "tap Combine", output, "show", "tap Apply", "OK");

        // The show step prints the dialog's text. The count is 2, not 3, because the web checklist
        // is not among the originals Combine will delete.
        Assert.Contains("\"Delete 2 original files from disk\"", console);
        var combined = Path.Combine(output, "HOST1_Multiple_STIGs.ckl");
        // Sorting the tuples makes the check independent of row order. two.ckl contributes both
        // Alpha_STIG and Beta_STIG to the combined file.
        Assert.Equal([("Alpha_STIG", combined), ("Beta_STIG", combined), ("Gamma_STIG", combined), ("Web_STIG", web)],
            Vm(Page()).GridFiles.Select(f => (f.STIGID, f.FilenamePath)).Order());
        Assert.True(File.Exists(web) && !File.Exists(two) && !File.Exists(gamma));
    }

    [Fact]
    public void CombineAndSplit_AnOriginalThatCannotBeDeleted_IsNamedAndKeepsItsRow()
    {
        // Locked as the platform locks a file (immutable): the default Delete fails on it.
        var gamma = Checklist("in", "gamma.ckl", "Gamma");
        var delta = Checklist("in", "delta.ckl", "Delta");
        var two = Checklist("in", "two.ckl", "Alpha", second: "Beta");
        // gamma is locked for the Combine and two for the Split, while delta stays deletable so
        // the two outcomes can be compared.
        Chattr("+i", gamma, two);
        string console;
        try
        {
            console = Run("tap Load Folder", Path.Combine(_dir, "in"), "select dataGrid gamma.ckl", "select dataGrid delta.ckl",
                "tap Combine", Folder("combined"), "tap Apply", "OK", "select dataGrid two.ckl", "tap Split", Folder("split"), "tap Apply", "OK");
        }
        finally
        {
            // Lifting the flag in finally keeps the temporary files deletable even when Run fails.
            Chattr("-i", gamma, two);
        }

        Assert.Contains("Originals that could not be deleted: gamma.ckl", console);
        Assert.Contains("[alert] Split Complete (1 error(s))", console);
        Assert.Contains("✗ two.ckl: the original could not be deleted", console);
        // Only rows under the input folder are compared. gamma keeps its one row and two.ckl keeps
        // both of its STIG rows, because neither original could be deleted.
        Assert.Equal([gamma, two, two], Vm(Page()).GridFiles.Select(f => f.FilenamePath).Where(p => p.StartsWith(Path.Combine(_dir, "in"))).Order());
        Assert.False(File.Exists(delta));
    }

    /// <summary>Sets (+i) or lifts (-i) the immutable flag on the files: a locked file that not even root deletes.</summary>
    private static void Chattr(string flag, params string[] files)
    {
        // A nonzero exit code fails the test here, before any step relies on the flag being set.
        using var chattr = Process.Start("chattr", [flag, .. files]);
        chattr.WaitForExit();
        Assert.Equal(0, chattr.ExitCode);
    }

    [Fact]
    public void SplitTwoStigChecklist_LoadsOneFilePerStigAndKeepsTheOriginalOnSkip()
    {
        var two = Checklist("in", "two.ckl", "Alpha", second: "Beta");
        var output = Folder("out");

        // After Skip the original stays on disk, so the grid holds its two rows plus one row for
        // each of the two new files, four in all.
        var console = Run("tap Load Folder", Path.Combine(_dir, "in"), "select dataGrid two.ckl", "tap Split", output, "tap Skip", "OK");

        Assert.Contains("[alert] Split Complete", console);
        Assert.Equal(2, Directory.GetFiles(output).Length);
        Assert.Equal(4, Vm(Page()).GridFiles.Count);
        Assert.True(File.Exists(two));
    }

    [Fact]
    public void CopyAndMove_SelectedFiles()
    {
        var host1 = Checklist("in", "host1.ckl");
        var other = Checklist("in", "other.ckl", "Other");
        string copies = Folder("copies"), moved = Folder("moved");
        // A file of other.ckl's name waits in the destination; other.ckl itself is locked, so its move fails.
        File.WriteAllText(Path.Combine(moved, "other.ckl"), "kept");
        Chattr("+i", other);
        string console;
        try
        {
            // The first Move is confirmed with Move and sent to the moved folder. The second move,
            // of the locked other.ckl, fails inside the per-file try, so that run reports Moved 0
            // file(s).
            console = Run("tap Load Folder", Path.Combine(_dir, "in"), "select dataGrid host1.ckl", "tap Copy", copies, "OK",
                "tap Move", "Move", moved, "OK", "select dataGrid other.ckl", "tap Move", "Move", moved, "OK");
        }
        finally
        {
            Chattr("-i", other);
        }

        Assert.Contains("[alert] Copy Complete: Copied 1 file(s)", console);
        Assert.True(File.Exists(Path.Combine(copies, "host1.ckl")) && File.Exists(other));
        Assert.Contains("[alert] Move Complete: Moved 1 file(s)", console);
        Assert.False(File.Exists(host1));
        // host1's row now points at its new path, while other.ckl's row still points at the
        // original it could not leave.
        Assert.Equal([other, Path.Combine(moved, "host1.ckl")], Vm(Page()).GridFiles.Select(f => f.FilenamePath).Order());
        Assert.Contains("[alert] Move Complete: Moved 0 file(s)", console);
        // The overwrite flag replaces the waiting file only when a move succeeds, so after the
        // failed move it still reads kept.
        Assert.Equal("kept", File.ReadAllText(Path.Combine(moved, "other.ckl")));
    }

    [Fact]
    public void CopyAndMove_TwoCheckedFilesOfOneName_KeepBoth()
    {
        var a = Checklist("siteA", "host1.ckl", "Alpha");
        var b = Checklist("siteB", "host1.ckl", "Beta");
        string copies = Folder("copies"), moved = Folder("moved");

        // Rows are selected by full path because both files are named host1.ckl.
        var console = Run("tap Load Folder", Path.GetDirectoryName(a)!, "tap Load Folder", Path.GetDirectoryName(b)!, $"select dataGrid {a}", $"select dataGrid {b}",
            "tap Copy", copies, "OK", "tap Move", "Move", moved, "OK");

        Assert.Contains("[alert] Copy Complete: Copied 2 file(s)", console);
        // Two distinct contents show that the second copy got a new name rather than overwriting
        // the first.
        Assert.Equal(2, Directory.GetFiles(copies).Select(File.ReadAllText).Distinct().Count());
        Assert.Contains("[alert] Move Complete: Moved 2 file(s)", console);
        // The second move targets the name the first one just took, so it is renamed. Every grid
        // row then matches a file actually in the moved folder.
        Assert.Equal(Directory.GetFiles(moved).Order(), Vm(Page()).GridFiles.Select(f => f.FilenamePath).Order());
        Assert.Equal(["Alpha_STIG", "Beta_STIG"], Vm(Page()).GridFiles.Select(f => f.STIGID).Order());
    }

    [Fact]
    public void OpenChecklist_OpensItInAnEditorTabThatFollowsItsFileAndItsCrossCloses()
    {
        Checklist("in", "host1.ckl");
        ClosableTabViewItem? tab = null;
        string? header = null;
        // converted is the tab count after reopening the converted file, and tabs the count after
        // the cross is tapped. The expected (2, 1) means reopening added no tab and the cross
        // closed the editor's tab.
        int converted = 0, tabs = 0;

        // After Convert to CKLB the tab is the .cklb's: opening that file from the grid selects it.
        Run("tap Load Folder", Path.Combine(_dir, "in"), "select dataGrid host1.ckl", "tap Open Checklist",
            (Action)(() => { tab = Assert.IsType<ClosableTabViewItem>(Page().FindByName<RadTabView>("mainTabView").SelectedItem); header = tab.HeaderText; }),
            "tap Convert to CKLB", "tap Checklists", "select dataGrid host1.cklb", "tap Open Checklist",
            (Action)(() => converted = Page().FindByName<RadTabView>("mainTabView").Items.Count),
            "tap ✕", (Action)(() => tabs = Page().FindByName<RadTabView>("mainTabView").Items.Count));

        // header was read when the tab first opened. The same tab object now shows host1.cklb, so
        // the tab was renamed to follow its file rather than replaced.
        Assert.Equal("host1.ckl", header);
        Assert.Equal("host1.cklb", tab!.HeaderText);
        Assert.Equal("host1.cklb", ((EditChecklistViewModel)tab.Content.BindingContext).Filename);
        Assert.Equal((2, 1), (converted, tabs));
    }

    [Fact]
    public void MoveAndConvertOntoALoadedFile_ItsRowShowsTheNewContent()
    {
        // archive/host1.ckl is 75 % with an open CAT I, archive/host1.cklb an older file of HOST2, src/host1.ckl 100 %.
        var archive = Checklist("archive", "host1.ckl");
        File.Copy(CoreFixture.DataPath("Demo_HOST2.cklb"), Path.ChangeExtension(archive, ".cklb"));
        File.WriteAllText(Checklist("src", "host1.ckl"), File.ReadAllText(archive).Replace("<STATUS>Open</STATUS>", "<STATUS>NotAFinding</STATUS>")
            .Replace("<STATUS>Not_Reviewed</STATUS>", "<STATUS>NotAFinding</STATUS>"));
        (string?, string?, decimal, int)[] moved = [], converted = [];
        static (string?, string?, decimal, int) Row(GridFileItem f) => (f.FilenamePath, f.Hostname, f.PercentComplete, f.OpenCatI);

        // check row 3 ticks the src file's row, which is then moved onto archive/host1.ckl. Later,
        // Replace answers the overwrite prompt when the conversion writes over the existing
        // host1.cklb.
        Run("tap Load Folder", Path.Combine(_dir, "archive"), "tap Load Folder", Path.Combine(_dir, "src"), "check row 3",
            "tap Move", "Move", Path.Combine(_dir, "archive"), "OK", (Action)(() => moved = Vm(Page()).GridFiles.Select(Row).Order().ToArray()),
            "select dataGrid host1.ckl", "tap Open Checklist", "tap Convert to CKLB", "Replace", "tap Checklists",
            (Action)(() => converted = Vm(Page()).GridFiles.Select(Row).ToArray()));

        // Only one row has the archive .ckl path, and it shows the moved file's 100 % and no open
        // CAT I. So the old row was replaced, not kept beside the new one.
        Assert.Equal([(archive, "HOST1", 100m, 0), (Path.ChangeExtension(archive, ".cklb"), "HOST2", 100m, 1)], moved);
        // After the conversion replaces host1.cklb, one row is left. The old HOST2 row is gone,
        // and the HOST1 content now sits at the .cklb path.
        Assert.Equal([(Path.ChangeExtension(archive, ".cklb"), "HOST1", 100m, 0)], converted);
    }

    [Fact]
    public void HeaderCheckBox_SelectsEveryRow_ForRemoveSelected()
    {
        Checklist("in", "host1.ckl");
        Checklist("in", "other.ckl", "Other");

        var console = Run("tap Load Folder", Path.Combine(_dir, "in"), (Action)(() =>
        {
            // The header checkbox is reached by instantiating the first column's header template.
            // Ticking it has to select every row, as the label and removal checks below show.
            var column = Page().FindByName<RadDataGrid>("dataGrid").Columns[0];
            var header = (Layout)column.HeaderContentTemplate!.CreateContent();
            ((RadCheckBox)header.Children[0]).IsChecked = true;
        }), "show", "tap Remove Selected", "Yes");

        // The grid's toolbar counts the ticked rows.
        Assert.Contains("\"Selected: 2\" (PART_SelectedLabel)", console);
        // The confirmation counts both rows ticked through the header box, and Yes then empties
        // the grid.
        Assert.Contains("[alert] Confirm: Remove 2 selected files from the list?", console);
        Assert.Empty(Vm(Page()).GridFiles);
    }

    [Fact]
    public void AddStig_ToTheSelectedChecklist_ReloadsItWithBothStigs()
    {
        // The library folder sits under this test's home, so the Add STIG dialog lists only the
        // one benchmark copied here, which lets Single pick it.
        var library = Directory.CreateDirectory(Path.Combine(_home, "STIGReviewer", "STIGLibrary")).FullName;
        File.Copy(CoreFixture.DataPath(Path.Combine("B", "B_Beta_V1R1-xccdf.xml")), Path.Combine(library, "B_Beta_V1R1-xccdf.xml"));
        var ckl = Checklist("in", "host1.ckl");

        var console = Run("tap Load Folder", Path.Combine(_dir, "in"), "select dataGrid host1.ckl", "tap Add STIG", (Action)(() =>
        {
            // What checking the STIG's box does.
            var dialog = (AddStigToChecklistViewModel)Shell.Current.Navigation.ModalStack.Last().BindingContext;
            dialog.FilteredStigs.Single().IsSelected = true;
            dialog.RefreshSelectedStigs();
        }), "tap Add STIG", "OK");

        Assert.Contains("[alert] STIG Added", console);
        Assert.Equal(["Beta_STIG", "Demo_STIG"], Vm(Page()).GridFiles.Select(f => f.STIGID).Order());
        // Both rows share the original path and hostname, so the STIG was added into the selected
        // file in place rather than written to a new checklist.
        Assert.All(Vm(Page()).GridFiles, f => Assert.Equal((ckl, "HOST1"), (f.FilenamePath, f.Hostname)));
    }

    [Fact]
    public void AddStig_ToAChecklistBrokenOnDisk_KeepsTheDialogOpenWithTheReason()
    {
        var library = Directory.CreateDirectory(Path.Combine(_home, "STIGReviewer", "STIGLibrary")).FullName;
        File.Copy(CoreFixture.DataPath(Path.Combine("B", "B_Beta_V1R1-xccdf.xml")), Path.Combine(library, "B_Beta_V1R1-xccdf.xml"));
        var ckl = Checklist("in", "host1.ckl");
        AddStigToChecklistViewModel? dialog = null;

        Run("tap Load Folder", Path.Combine(_dir, "in"), "select dataGrid host1.ckl", "tap Add STIG", (Action)(() =>
        {
            dialog = (AddStigToChecklistViewModel)Shell.Current.Navigation.ModalStack.Last().BindingContext;
            dialog.FilteredStigs.Single().IsSelected = true;
            dialog.RefreshSelectedStigs();
            // Overwriting the checklist with unterminated XML after the selection is made causes
            // the later Add STIG tap to fail while reading it.
            File.WriteAllText(ckl, "<CHECKLIST><STIGS>");
        }), "tap Add STIG");

        // No OK step follows because the failure stays in the dialog's status text. IsBusy being
        // false shows the busy state was cleared after the failure.
        Assert.StartsWith("Could not add STIG(s): ", dialog!.StatusMessage);
        Assert.False(dialog.IsBusy);
    }

    [Fact]
    public void CreateFromScap_LoadsTheNewChecklistIntoTheGrid()
    {
        var library = Directory.CreateDirectory(Path.Combine(_home, "STIGReviewer", "STIGLibrary")).FullName;
        File.Copy(CoreFixture.DataPath("U_Demo_STIG_V2R3_Manual-xccdf.xml"), Path.Combine(library, "U_Demo_STIG_V2R3_Manual-xccdf.xml"));
        var output = Folder("out");

        // The steps answer the results-file prompt, then give the output folder after Create
        // Checklist, and Close dismisses the dialog.
        Run("tap Create from SCAP", CoreFixture.DataPath(Path.Combine("K", "xccdf-DEMOHOST-results.xml")), "tap Create Checklist", output, "tap Close");

        // Single checks that exactly one file was written and also returns it for the grid
        // comparison.
        var created = Assert.Single(Directory.GetFiles(output));
        Assert.Equal(("DEMOHOST", created), (Vm(Page()).GridFiles.Single().Hostname, Vm(Page()).GridFiles.Single().FilenamePath));
    }

    /// <summary>The console input: lines, and checks run on the app's main thread when reached.</summary>
    private sealed class Script(object[] steps) : TextReader
    {
        /// <summary>
        /// Steps are taken in order: a string is returned as a console line, and anything else is
        /// run as an Action.
        /// </summary>
        private readonly Queue<object> _steps = new(steps);
        public MauiHostPlatform? Host;
        public Exception? Failure;

        public override string? ReadLine()
        {
            while (_steps.TryDequeue(out var step))
            {
                if (step is string line) return line;
                var done = new TaskCompletionSource();
                // The Action runs on the main thread so it can read UI objects. A step that is not
                // an Action fails the cast inside the try and lands in Failure, and SetResult
                // comes after the catch, so the reader is always released.
                Host!.Dispatcher.Dispatch(() =>
                {
                    try { ((Action)step)(); }
                    catch (Exception e) { Failure ??= e; }
                    done.SetResult();
                });
                // The reading thread blocks until the Action has run, so the next line is read
                // only after the check is done.
                done.Task.Wait();
            }
            // Null signals end of input, which comes only after the final quit line has been
            // handed out.
            return null;
        }
    }
}
