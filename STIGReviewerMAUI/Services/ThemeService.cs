using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;

namespace STIGreviewerMAUI.Services;

/// <summary>
/// Applies themes to the app's TelerikThemeResources and keeps the user's saved choice in
/// Preferences. A saved built-in theme and a saved swatch exclude each other.
/// </summary>
public class ThemeService : IThemeService
{
    private const string ThemeKey = "Theme_Telerik";
    private const string SwatchKey = "Theme_CustomSwatch";

    private ResourceDictionary? _swatch;

    /// <summary>The Telerik theme in force (for a swatch, the one under it).</summary>
    public static TelerikTheme CurrentTheme { get; private set; }

    public event EventHandler? ThemeChanged;

    public ThemePalette CurrentPalette => IsDark(CurrentTheme) ? ThemeColorPalettes.Dark : ThemeColorPalettes.Light;

    public static bool IsDark(TelerikTheme theme) => theme.ToString().EndsWith("Dark");

    /// <summary>
    /// The saved choice: a built-in theme or a swatch id, each null when not saved.
    /// </summary>
    public static (TelerikTheme? Theme, string? SwatchId) LoadSavedThemeChoice()
    {
        var theme = Preferences.Get(ThemeKey, null);
        var swatchId = Preferences.Get(SwatchKey, null);
        return (Enum.TryParse<TelerikTheme>(theme, out var value) ? value : null, swatchId);
    }

    public void SetTheme(TelerikTheme theme, bool save = false)
    {
        // Light and Dark stand for the Telerik Main pair; TelerikThemeResources knows no such theme.
        Apply(theme switch { TelerikTheme.Light => TelerikTheme.TelerikMain, TelerikTheme.Dark => TelerikTheme.TelerikMainDark, _ => theme }, null);
        if (save)
        {
            Preferences.Set(ThemeKey, theme.ToString());
            Preferences.Remove(SwatchKey);
        }
    }

    public void SetCustomSwatch(string swatchId, bool save = false)
    {
        var swatch = CustomSwatchManager.FindById(swatchId)!;
        Apply(swatch.IsDark ? TelerikTheme.TelerikMainDark : TelerikTheme.TelerikMain, swatch.Create());
        if (save)
        {
            Preferences.Set(SwatchKey, swatchId);
            Preferences.Remove(ThemeKey);
        }
    }

    private void Apply(TelerikTheme theme, ResourceDictionary? swatch)
    {
        var resources = TelerikThemeResources.Current;
        // A theme change clears the merged dictionaries; the same theme keeps the old swatch, so it goes here.
        if (_swatch != null)
        {
            resources.MergedDictionaries.Remove(_swatch);
        }
        resources.Theme = theme;
        // Merged last, so its keys win over the Telerik swatch's.
        _swatch = swatch;
        if (swatch != null)
        {
            resources.MergedDictionaries.Add(swatch);
        }
        CurrentTheme = theme;
        ThemeChanged?.Invoke(this, EventArgs.Empty);
    }
}
