using CommunityToolkit.Maui.Storage;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Storage;

namespace STIGreviewerMAUI.Services;

/// <summary>
/// Opens and saves single files through the platform's file dialogs.
/// </summary>
public interface IFileService
{
    /// <summary>Returns the picked file, or null when the user cancels.</summary>
    Task<FileResult?> PickFileAsync(string title, Dictionary<DevicePlatform, IEnumerable<string>> types);

    /// <summary>Writes <paramref name="content"/> where the user chooses; returns the full path, or null when cancelled. A failed write throws.</summary>
    Task<string?> SaveFileAsync(string suggestedName, string title, Dictionary<DevicePlatform, IEnumerable<string>> types, Stream content);
}

public sealed class FileService : IFileService
{
    private readonly IFileSaver _fileSaver;

    public FileService(IFileSaver fileSaver)
    {
        _fileSaver = fileSaver;
    }

    public Task<FileResult?> PickFileAsync(string title, Dictionary<DevicePlatform, IEnumerable<string>> types) =>
        FilePicker.Default.PickAsync(new PickOptions { PickerTitle = title, FileTypes = new FilePickerFileType(types) });

    /// <summary>
    /// The save dialog has no title or type filter of its own, so only the suggested name reaches it.
    /// </summary>
    public async Task<string?> SaveFileAsync(string suggestedName, string title, Dictionary<DevicePlatform, IEnumerable<string>> types, Stream content)
    {
        var result = await _fileSaver.SaveAsync(suggestedName, content);
        if (result.Exception is not (null or OperationCanceledException)) result.EnsureSuccess();
        return result.IsSuccessful ? result.FilePath : null;
    }
}
