using Microsoft.Maui.Storage;

namespace STIGreviewerMAUI.Services;

/// <summary>
/// Picks files the app may edit and save in place.
/// </summary>
public interface IEditableFilePicker
{
    /// <summary>
    /// Returns the full paths of the picked files that carry one of <paramref name="extensions"/>
    /// (with the dot, any case); an empty list when the user cancels.
    /// </summary>
    Task<IReadOnlyList<string>> PickAsync(string[] extensions, bool allowMultiple, string title);
}

public sealed class EditableFilePicker : IEditableFilePicker
{
    public async Task<IReadOnlyList<string>> PickAsync(string[] extensions, bool allowMultiple, string title)
    {
        var options = new PickOptions { PickerTitle = title };
        IEnumerable<FileResult?>? picked = allowMultiple
            ? await FilePicker.Default.PickMultipleAsync(options)
            : new[] { await FilePicker.Default.PickAsync(options) };
        return (picked ?? [])
            .Where(f => f is not null && extensions.Contains(Path.GetExtension(f.FullPath), StringComparer.OrdinalIgnoreCase))
            .Select(f => f!.FullPath)
            .ToList();
    }
}
