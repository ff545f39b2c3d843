using STIGreviewerMAUI.Services;
using Telerik.Maui.Controls;

namespace STIGreviewerMAUI.Views;

/// <summary>
/// The Theme Settings page: picks a Telerik theme or one of the custom swatches through IThemeService;
/// the choice is saved, and App applies it again at the next start (ThemeService.LoadSavedThemeChoice).
/// </summary>
public partial class ThemeSettingsPage : ContentPage
{
    private readonly IThemeService _themeService;
    private bool _showingSavedChoice;

    public ThemeSettingsPage(IThemeService themeService)
    {
        InitializeComponent();
        _themeService = themeService;

        // Light and Dark are App's names for the Telerik Main pair, and Default merges no theme.
        ThemeComboBox.ItemsSource = Enum.GetValues<TelerikTheme>()
            .Where(t => t is not (TelerikTheme.Default or TelerikTheme.Light or TelerikTheme.Dark)).ToList();
        SwatchComboBox.ItemsSource = CustomSwatchManager.All.Select(s => s.Id).ToList();

        var (savedTheme, savedSwatchId) = ThemeService.LoadSavedThemeChoice();
        _showingSavedChoice = true;
        if (savedSwatchId != null) SwatchComboBox.SelectedItem = savedSwatchId;
        else if (savedTheme.HasValue) ThemeComboBox.SelectedItem = savedTheme.Value;
        _showingSavedChoice = false;
        ShowChoice(savedSwatchId ?? savedTheme?.ToString());
    }

    private void OnThemeSelected(object? sender, ComboBoxSelectionChangedEventArgs e)
    {
        if (_showingSavedChoice || ThemeComboBox.SelectedItem is not TelerikTheme theme) return;
        _themeService.SetTheme(theme, save: true);
        ClearOther(SwatchComboBox);
        ShowChoice(theme.ToString());
    }

    private void OnSwatchSelected(object? sender, ComboBoxSelectionChangedEventArgs e)
    {
        if (_showingSavedChoice || SwatchComboBox.SelectedItem is not string swatchId) return;
        _themeService.SetCustomSwatch(swatchId, save: true);
        ClearOther(ThemeComboBox);
        ShowChoice(swatchId);
    }

    /// <summary>A theme and a swatch exclude each other, so picking one clears the other box.</summary>
    private void ClearOther(RadComboBox other)
    {
        _showingSavedChoice = true;
        other.SelectedItem = null;
        _showingSavedChoice = false;
    }

    private void ShowChoice(string? choice) =>
        CurrentChoiceLabel.Text = choice == null ? "No theme saved: the app follows the system theme." : $"Saved choice: {choice}";
}
