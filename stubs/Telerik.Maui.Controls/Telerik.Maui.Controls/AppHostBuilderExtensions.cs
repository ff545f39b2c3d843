// Stand-in for Telerik UI for MAUI (not served here): the builder extension that registers the controls.
using Telerik.Maui.Controls;

namespace Telerik.Maui.Controls.Compatibility;

public static class AppHostBuilderExtensions
{
    /// <summary>
    /// Loads the Telerik assemblies so XAML finds the types of the telerik schema. The controls
    /// derive from MAUI views, so MAUI's handlers for those views serve them.
    /// </summary>
    public static MauiAppBuilder UseTelerik(this MauiAppBuilder builder)
    {
        // Touching a type of each assembly loads it; XAML resolves schema types only in loaded assemblies.
        _ = typeof(RadDataGrid).Assembly;
        _ = typeof(Telerik.Maui.TelerikFont).Assembly;
        return builder;
    }
}
