namespace STIGreviewerMAUI.Services;

/// <summary>
/// Switches the app's theme: a built-in Telerik theme, or a custom swatch laid over the Telerik
/// theme of its brightness.
/// </summary>
public interface IThemeService
{
    /// <summary>Raised after a theme or swatch has been applied.</summary>
    event EventHandler? ThemeChanged;

    /// <summary>The colours code-built views use for the theme in force.</summary>
    ThemePalette CurrentPalette { get; }

    /// <summary>Applies a built-in theme; with save, it is the choice restored on the next start.</summary>
    void SetTheme(TelerikTheme theme, bool save = false);

    /// <summary>Applies a custom swatch (an id CustomSwatchManager knows); with save, it is the choice restored on the next start.</summary>
    void SetCustomSwatch(string swatchId, bool save = false);
}
