using MauiHost;
using Microsoft.Maui.Storage;
using STIGreviewerMAUI;
using STIGreviewerMAUI.Views;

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
    public void AcceptingTheEula_ReachesTheShell_AndTheNextStartSkipsTheEula()
    {
        var home = Directory.CreateTempSubdirectory("stigstart-").FullName;

        var (first, output) = Start(home, "tap I Accept", "go STIG Library", "quit");

        var shell = Assert.IsType<AppShell>(first.Window!.Page);
        Assert.Equal(
            ["Checklists", "STIG Library", "STIG Revisions", "Reference Files", "Business Rules", "Theme Settings", "AI Settings"],
            shell.Items.Select(i => i.Title));
        Assert.Contains("went to STIG Library", output);
        Assert.True(Preferences.Get(EulaPage.EulaAcceptedKey, false));

        var (second, _) = Start(home, "go Checklists", "quit");
        Assert.IsType<AppShell>(second.Window!.Page);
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
