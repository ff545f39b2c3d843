// Stand-in for Telerik UI for MAUI (not served here): theme-only types of Telerik.Maui.Controls.AutoComplete that the theme dictionaries style, bind and template; no behaviour.
using Telerik.Maui.Controls;
namespace Telerik.Maui.Controls.AutoComplete;

public class AutoCompleteTokenLabel : ContentView
{
    public static readonly BindableProperty DisplayTextFormatterProperty = Bp.Of<AutoCompleteTokenLabel, object?>(nameof(DisplayTextFormatter));
    public object? DisplayTextFormatter { get => GetValue(DisplayTextFormatterProperty); set => SetValue(DisplayTextFormatterProperty, value); }
    public static readonly BindableProperty FontSizeProperty = Bp.Of<AutoCompleteTokenLabel, double>(nameof(FontSize));
    public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
    public static readonly BindableProperty TextColorProperty = Bp.Of<AutoCompleteTokenLabel, Color?>(nameof(TextColor));
    public Color? TextColor { get => (Color?)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
    public static readonly BindableProperty TextPathProperty = Bp.Of<AutoCompleteTokenLabel, string?>(nameof(TextPath));
    public string? TextPath { get => (string?)GetValue(TextPathProperty); set => SetValue(TextPathProperty, value); }
}
