namespace STIGreviewerMAUI.Services;

/// <summary>
/// Picks a folder the app may write into.
/// </summary>
public interface IEditableFolderPicker
{
    /// <summary>The picked folder's full path, or null when the user cancels.</summary>
    Task<string?> PickFolderAsync(string title);
}

public sealed class EditableFolderPicker : IEditableFolderPicker
{
    public Task<string?> PickFolderAsync(string title) => OutputFolderResolver.ResolveAsync(null, title);
}
