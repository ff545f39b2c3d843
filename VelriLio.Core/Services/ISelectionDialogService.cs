namespace VelriLio.Core.Services;

/// <summary>
/// Chooser for service-driven flows that must pick one item out of a collection
/// or enter a single value.
/// </summary>
public interface ISelectionDialogService
{
    /// <summary>
    /// Lists <paramref name="options"/> (one per entry, in the order given) and
    /// returns the one the user picks, or null if they cancel.
    /// </summary>
    Task<string?> PickOneAsync(string title, IReadOnlyList<string> options, string? message = null, CancellationToken cancellationToken = default);

    /// <summary>
    /// Prompts for the worksheet row holding the column headers, within
    /// [<paramref name="minValue"/>, <paramref name="maxValue"/>]; null on cancel.
    /// </summary>
    Task<int?> PickHeaderRowIndexAsync(string title, int initialValue, int minValue, int maxValue, CancellationToken cancellationToken = default);
}
