namespace STIGreviewerMAUI.Services;

/// <summary>
/// Alerts, confirmations and prompts for view models, which have no page of their own.
/// </summary>
public interface IDialogService
{
    Task AlertAsync(string title, string message, string cancel);

    /// <summary>True when the user chooses <paramref name="accept"/>.</summary>
    Task<bool> ConfirmAsync(string title, string message, string accept, string cancel);

    /// <summary>The entered text, or null when the user cancels.</summary>
    Task<string?> PromptAsync(string title, string message, string accept, string cancel, string? placeholder, string initialValue);
}

/// <summary>
/// Shows the dialogs over the window's page (the shell once the app has started), on the main thread.
/// </summary>
public sealed class ShellDialogService : IDialogService
{
    private static Page Host =>
        Application.Current?.Windows.FirstOrDefault()?.Page ?? throw new InvalidOperationException("No window is open.");

    public Task AlertAsync(string title, string message, string cancel) =>
        MainThread.InvokeOnMainThreadAsync(() => Host.DisplayAlertAsync(title, message, cancel));

    public Task<bool> ConfirmAsync(string title, string message, string accept, string cancel) =>
        MainThread.InvokeOnMainThreadAsync(() => Host.DisplayAlertAsync(title, message, accept, cancel));

    public Task<string?> PromptAsync(string title, string message, string accept, string cancel, string? placeholder, string initialValue) =>
        MainThread.InvokeOnMainThreadAsync<string?>(async () =>
            await Host.DisplayPromptAsync(title, message, accept, cancel, placeholder, initialValue: initialValue));
}
