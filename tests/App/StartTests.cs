using MauiHost;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Storage;
using STIGreviewerMAUI;
using STIGreviewerMAUI.ViewModels;
using STIGreviewerMAUI.Views;
using VelriLio.Core.Services;

namespace STIGReviewer.Tests.App;

/// <summary>
/// Runs last (see HostRunsLast): the platform stand-in starts its own main thread and installs the
/// process-wide Essentials.
/// </summary>
[CollectionDefinition(nameof(StartCollection), DisableParallelization = true)]
public class StartCollection;

/// <summary>
/// The program's start as stubs/MauiHost runs it: MauiProgram.CreateMauiApp, the window, the splash,
/// the EULA answered on the page, then the shell.
/// </summary>
[Collection(nameof(StartCollection))]
public class StartTests
{
    private static (MauiHostPlatform Host, string Output) Start(string home, params string[] commands)
    {
        var context = SynchronizationContext.Current;
        var output = new StringWriter();
        try
        {
            var host = MauiHostPlatform.Install(new StringReader(string.Join('\n', commands) + '\n'), output, home);
            host.Run(MauiProgram.CreateMauiApp());
            return (host, output.ToString());
        }
        finally
        {
            SynchronizationContext.SetSynchronizationContext(context);
        }
    }

    [Fact]
    public async Task AcceptingTheEula_ReachesTheShell_AndTheNextStartSkipsTheEula()
    {
        var home = Directory.CreateTempSubdirectory("stigstart-").FullName;

        var (first, output) = Start(home, "tap I Accept", "go STIG Library", "quit");

        var shell = Assert.IsType<AppShell>(first.Window!.Page);
        Assert.Equal(
            ["Checklists", "STIG Library", "STIG Revisions", "Reference Files", "Business Rules", "Theme Settings", "AI Settings"],
            shell.Items.Select(i => i.Title));
        Assert.Contains("went to STIG Library", output);
        Assert.True(Preferences.Get(EulaPage.EulaAcceptedKey, false));

        // Answer and notes files open when the program closes are open again in the editor at the next start.
        var answers = Path.Combine(home, "Demo.xml");
        AnswerFileService.CreateDocument("Demo").Save(answers);
        await first.Services.GetRequiredService<IAnswerFileService>().OpenAsync(answers);
        var notes = (await first.Services.GetRequiredService<INotesService>().CreateAsync(Path.Combine(home, "Demo.notes"), new() { BenchmarkId = "Demo_STIG" })).FilePath;

        var (second, _) = Start(home, "go Checklists", "quit");
        Assert.IsType<AppShell>(second.Window!.Page);
        var reopened = second.Services.GetRequiredService<INotesService>();
        for (var i = 0; i < 100 && reopened.LoadedFiles.Count == 0; i++) await Task.Delay(50);
        var editor = second.Services.GetRequiredService<EditChecklistViewModel>();
        Assert.Equal([answers], editor.AnswerFiles.Select(f => f.FilePath));
        Assert.Equal([notes], editor.NotesFiles.Select(f => f.FilePath));
    }

    [Fact]
    public void DecliningTheEula_QuitsWithoutTheShell()
    {
        var home = Directory.CreateTempSubdirectory("stigstart-").FullName;

        // The app quits on Decline, so the host reads no further command.
        var (host, output) = Start(home, "tap Decline", "show");

        Assert.IsType<EulaPage>(host.Window!.Page);
        Assert.DoesNotContain("> show", output);
        Assert.False(Preferences.Get(EulaPage.EulaAcceptedKey, false));
    }
}
