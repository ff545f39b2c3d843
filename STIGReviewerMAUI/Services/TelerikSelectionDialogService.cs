using VelriLio.Core.Services;

namespace STIGreviewerMAUI.Services;

/// <summary>
/// The core's chooser (worksheet, header row, column mapping of an Excel import) as dialogs over the
/// window's page: a list to pick from, or a number to enter.
/// </summary>
public sealed class TelerikSelectionDialogService : ISelectionDialogService
{
    private const string Cancel = "Cancel";

    private static Page Host =>
        Application.Current?.Windows.FirstOrDefault()?.Page ?? throw new InvalidOperationException("No window is open.");

    public Task<string?> PickOneAsync(string title, IReadOnlyList<string> options, string? message = null, CancellationToken cancellationToken = default) =>
        MainThread.InvokeOnMainThreadAsync<string?>(async () =>
        {
            var choice = await Host.DisplayActionSheetAsync(message is null ? title : $"{title}\n{message}", Cancel, null, options.ToArray());
            // The sheet answers with the cancel button's text when cancelled.
            return choice is not null && options.Contains(choice) ? choice : null;
        });

    /// <summary>A number outside [minValue, maxValue], or no number, counts as a cancel.</summary>
    public Task<int?> PickHeaderRowIndexAsync(string title, int initialValue, int minValue, int maxValue, CancellationToken cancellationToken = default) =>
        MainThread.InvokeOnMainThreadAsync<int?>(async () =>
        {
            var text = await Host.DisplayPromptAsync(title, $"Row holding the column headers ({minValue}-{maxValue}):", "OK", Cancel,
                initialValue: initialValue.ToString(), keyboard: Keyboard.Numeric);
            return int.TryParse(text, out var row) && row >= minValue && row <= maxValue ? row : null;
        });
}
