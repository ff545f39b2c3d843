// Stand-in for Telerik UI for MAUI (not served here): theme-only types of Telerik.Maui.Controls.SegmentedControl that the theme dictionaries style, bind and template; no behaviour.
using Telerik.Maui.Controls;
namespace Telerik.Maui.Controls.SegmentedControl;

public class RadSegmentedControlContent : ContentView
{
}

public class RadSegmentedControlDecorationLayer : ContentView
{
    public static readonly BindableProperty SeparatorStyleProperty = Bp.Of<RadSegmentedControlDecorationLayer, Style?>(nameof(SeparatorStyle));
    public Style? SeparatorStyle { get => (Style?)GetValue(SeparatorStyleProperty); set => SetValue(SeparatorStyleProperty, value); }
}

/// <summary>
/// The item shows no text in this stub and never switches between TextColor and SelectedTextColor,
/// since nothing here tracks selection.
/// </summary>
public class RadSegmentedControlItemView : ContentView
{
    public static readonly BindableProperty BorderColorProperty = Bp.Of<RadSegmentedControlItemView, Color?>(nameof(BorderColor));
    public Color? BorderColor { get => (Color?)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
    public static readonly BindableProperty BorderThicknessProperty = Bp.Of<RadSegmentedControlItemView, Thickness>(nameof(BorderThickness));
    public Thickness BorderThickness { get => (Thickness)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
    public static readonly BindableProperty CornerRadiusProperty = Bp.Of<RadSegmentedControlItemView, CornerRadius>(nameof(CornerRadius));
    public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    public static readonly BindableProperty SelectedTextColorProperty = Bp.Of<RadSegmentedControlItemView, Color?>(nameof(SelectedTextColor));
    public Color? SelectedTextColor { get => (Color?)GetValue(SelectedTextColorProperty); set => SetValue(SelectedTextColorProperty, value); }
    public static readonly BindableProperty TextColorProperty = Bp.Of<RadSegmentedControlItemView, Color?>(nameof(TextColor));
    public Color? TextColor { get => (Color?)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
}

public class RadSegmentedControlVisualLayer : ContentView
{
    public static readonly BindableProperty SelectionIndicatorStyleProperty = Bp.Of<RadSegmentedControlVisualLayer, Style?>(nameof(SelectionIndicatorStyle));
    public Style? SelectionIndicatorStyle { get => (Style?)GetValue(SelectionIndicatorStyleProperty); set => SetValue(SelectionIndicatorStyleProperty, value); }
}
