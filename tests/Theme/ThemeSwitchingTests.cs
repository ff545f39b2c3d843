/*
 * Tests switch the process-wide application between built-in themes and custom swatches through
 * ThemeService, then check what resource lookups return from the merged dictionaries. The
 * constructor builds a new Application, installs it as Application.Current, and merges the style,
 * theme and template dictionaries. Because xUnit creates a fresh instance for each test, every
 * test starts from the same resources. The tests also check the ThemeChanged count, the current
 * palette and the saved choice.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using STIGreviewerMAUI;
using STIGreviewerMAUI.Resources.Styles;
using STIGreviewerMAUI.Resources.Templates;
using STIGreviewerMAUI.Services;
using STIGReviewer.Tests.Pages;

namespace STIGReviewer.Tests.Theme;

/// <summary>
/// Themes and swatches applied through ThemeService on resources merged as App.xaml merges them.
/// Application.Current is process-wide, so this runs in the collection of the other tests that set it.
/// </summary>
[Collection("Core")]
public class ThemeSwitchingTests
{
    private readonly Application _app = new();
    private readonly ThemeService _service = new();

    public ThemeSwitchingTests()
    {
        TestPlatform.Install();
        Application.Current = _app;
        _app.Resources.MergedDictionaries.Add(new Styles());
        _app.Resources.MergedDictionaries.Add(new TelerikThemeResources());
        _app.Resources.MergedDictionaries.Add(new TelerikControlTemplates());
    }

    /// <summary>
    /// Returns null! for a missing key. A failed lookup then shows up as an assertion failure
    /// instead of an exception.
    /// </summary>
    private object Resource(string key) => _app.Resources.TryGetValue(key, out var value) ? value : null!;

    [Fact]
    public void EveryThemeAndSwatchLoadsAllDictionaries()
    {
        // Default is skipped. For every other theme, a name containing "Dark" must be exactly the
        // case where IsDark reports dark.
        foreach (var theme in Enum.GetValues<TelerikTheme>().Where(t => t != TelerikTheme.Default))
        {
            _service.SetTheme(theme);
            Assert.IsType<Color>(Resource("RadPrimaryColor"));
            Assert.IsType<Style>(Resource("RadDataGridStyle"));
            Assert.Equal(theme.ToString().Contains("Dark"), ThemeService.IsDark(ThemeService.CurrentTheme));
        }

        foreach (var swatch in CustomSwatchManager.All)
        {
            _service.SetCustomSwatch(swatch.Id);
            // Builds a fresh dictionary with swatch.Create() and requires the applied surface
            // color to equal the swatch's own value.
            Assert.Equal(swatch.Create()["RadAppSurfaceColor"], Resource("RadAppSurfaceColor"));
            Assert.Equal(swatch.IsDark, ThemeService.IsDark(ThemeService.CurrentTheme));
            Assert.IsType<Style>(Resource("RadDataGridStyle"));
        }
    }

    [Fact]
    public void ThemeAfterSwatchOfSameBrightnessDropsTheSwatch()
    {
        var changes = 0;
        _service.ThemeChanged += (_, _) => changes++;
        _service.SetCustomSwatch("Nebula");
        _service.SetTheme(TelerikTheme.TelerikMainDark);

        Assert.Equal(new Telerik.Theming.Telerik.Swatches.MainDark()["RadAppSurfaceColor"], Resource("RadAppSurfaceColor"));
        // One event comes from the swatch and one from the theme.
        Assert.Equal(2, changes);
        Assert.Same(ThemeColorPalettes.Dark, _service.CurrentPalette);
    }

    [Fact]
    public void SavedChoiceIsEitherThemeOrSwatch()
    {
        _service.SetCustomSwatch("Harbor", save: true);
        Assert.Equal((null, "Harbor"), ThemeService.LoadSavedThemeChoice());
        _service.SetTheme(TelerikTheme.Dark);
        // SetTheme without save leaves the stored swatch choice unchanged.
        Assert.Equal((null, "Harbor"), ThemeService.LoadSavedThemeChoice());
        _service.SetTheme(TelerikTheme.TelerikPurple, save: true);
        // The casts give the expected tuple the nullable element types that LoadSavedThemeChoice
        // returns.
        Assert.Equal(((TelerikTheme?)TelerikTheme.TelerikPurple, (string?)null), ThemeService.LoadSavedThemeChoice());
    }
}
