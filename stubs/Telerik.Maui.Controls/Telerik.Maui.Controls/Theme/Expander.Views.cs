// Stand-in for Telerik UI for MAUI (not served here): theme-only types of Telerik.Maui.Controls.Expander that the theme dictionaries style, bind and template; no behaviour.
using Telerik.Maui.Controls;
namespace Telerik.Maui.Controls.Expander;

/// <summary>
/// This stub only stores the indicator settings and never rotates or animates. In Telerik the
/// indicator animates between its collapsed and expanded look, using the duration and easing
/// values.
/// </summary>
public class ExpandCollapseIndicator : ContentView
{
    public static readonly BindableProperty FontFamilyProperty = Bp.Of<ExpandCollapseIndicator, string?>(nameof(FontFamily));
    public string? FontFamily { get => (string?)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
    public static readonly BindableProperty FontSizeProperty = Bp.Of<ExpandCollapseIndicator, double>(nameof(FontSize));
    public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
    public static readonly BindableProperty HeaderLocationProperty = Bp.Of<ExpandCollapseIndicator, object?>(nameof(HeaderLocation));
    public object? HeaderLocation { get => GetValue(HeaderLocationProperty); set => SetValue(HeaderLocationProperty, value); }
    public static readonly BindableProperty IndicatorAnimationDurationProperty = Bp.Of<ExpandCollapseIndicator, int>(nameof(IndicatorAnimationDuration));
    public int IndicatorAnimationDuration { get => (int)GetValue(IndicatorAnimationDurationProperty); set => SetValue(IndicatorAnimationDurationProperty, value); }
    public static readonly BindableProperty IndicatorAnimationEasingProperty = Bp.Of<ExpandCollapseIndicator, Easing?>(nameof(IndicatorAnimationEasing));
    public Easing? IndicatorAnimationEasing { get => (Easing?)GetValue(IndicatorAnimationEasingProperty); set => SetValue(IndicatorAnimationEasingProperty, value); }
    public static readonly BindableProperty IndicatorLocationProperty = Bp.Of<ExpandCollapseIndicator, object?>(nameof(IndicatorLocation));
    public object? IndicatorLocation { get => GetValue(IndicatorLocationProperty); set => SetValue(IndicatorLocationProperty, value); }
    public static readonly BindableProperty IsAnimationEnabledProperty = Bp.Of<ExpandCollapseIndicator, bool>(nameof(IsAnimationEnabled));
    public bool IsAnimationEnabled { get => (bool)GetValue(IsAnimationEnabledProperty); set => SetValue(IsAnimationEnabledProperty, value); }
    public static readonly BindableProperty IsExpandedProperty = Bp.Of<ExpandCollapseIndicator, bool>(nameof(IsExpanded));
    public bool IsExpanded { get => (bool)GetValue(IsExpandedProperty); set => SetValue(IsExpandedProperty, value); }
    public static readonly BindableProperty TextProperty = Bp.Of<ExpandCollapseIndicator, string?>(nameof(Text));
    public string? Text { get => (string?)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    public static readonly BindableProperty TextColorProperty = Bp.Of<ExpandCollapseIndicator, Color?>(nameof(TextColor));
    public Color? TextColor { get => (Color?)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
}
