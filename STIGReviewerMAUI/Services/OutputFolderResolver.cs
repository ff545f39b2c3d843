using CommunityToolkit.Maui.Storage;

namespace STIGreviewerMAUI.Services;

/// <summary>
/// Asks the user for the folder an operation writes its output files into.
/// </summary>
public static class OutputFolderResolver
{
    /// <summary>
    /// Opens the folder picker at <paramref name="startFolder"/> (when given); returns the chosen
    /// folder, or null when the user cancels. The picker shows no title, so <paramref name="title"/>
    /// only names the purpose for the caller.
    /// </summary>
    public static async Task<string?> ResolveAsync(string? startFolder, string title)
    {
        var result = await FolderPicker.Default.PickAsync(startFolder ?? string.Empty);
        return result.IsSuccessful ? result.Folder?.Path : null;
    }
}
