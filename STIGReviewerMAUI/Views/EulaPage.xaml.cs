/*
 * Shows the bundled license text and turns the user's button choice into a single yes/no result
 * that callers await through EulaDecision. The constructor starts loading the text without waiting
 * for it, and only acceptance is saved to Preferences.
 */
using System.IO;
using System.Reflection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;

namespace STIGreviewerMAUI.Views;

public partial class EulaPage : ContentPage
{
    /// <summary>
    /// Preferences key recording whether the current user has accepted the EULA.
    /// </summary>
    public const string EulaAcceptedKey = "EulaAccepted_v1";

    /// <summary>
    /// Completed at most once; TrySetResult ignores any click after the first.
    /// </summary>
    private readonly TaskCompletionSource<bool> _decision = new();

    public Task<bool> EulaDecision => _decision.Task;

    public EulaPage()
    {
        InitializeComponent();
        // Not awaited; the load catches its own exceptions and shows the error message in the
        // label instead.
        _ = LoadEulaTextAsync();
    }

    private async Task LoadEulaTextAsync()
    {
        try
        {
            var assembly = typeof(EulaPage).Assembly;
            // Takes the first manifest name ending in eula.txt, ignoring case; if none matches,
            // the throw lands in the catch below.
            var resourceName = assembly.GetManifestResourceNames()
                .FirstOrDefault(n => n.EndsWith("eula.txt", StringComparison.OrdinalIgnoreCase))
                ?? throw new InvalidOperationException("eula.txt not found in assembly manifest.");

            using var stream = assembly.GetManifestResourceStream(resourceName)!;
            using var reader = new StreamReader(stream);
            var text = await reader.ReadToEndAsync();
            // Sets the label on the UI thread whichever thread the read resumes on.
            await MainThread.InvokeOnMainThreadAsync(() => EulaTextLabel.Text = text);
        }
        catch (Exception ex)
        {
            await MainThread.InvokeOnMainThreadAsync(() =>
                EulaTextLabel.Text = "Unable to load license text.\n\n" + ex.Message);
        }
    }

    private void OnAcceptClicked(object? sender, EventArgs e)
    {
        Preferences.Set(EulaAcceptedKey, true);
        _decision.TrySetResult(true);
    }

    private void OnDeclineClicked(object? sender, EventArgs e)
    {
        // Declining writes no preference, so the key stays unset.
        _decision.TrySetResult(false);
    }
}
