// Stand-in for Telerik UI for MAUI (not served here): theme-only types of Telerik.Maui.Controls.Calendar that the theme dictionaries style, bind and template; no behaviour.
using Telerik.Maui.Controls;
namespace Telerik.Maui.Controls.Calendar;

public class CalendarBorderLabel : ContentView
{
    public static readonly BindableProperty BorderBackgroundColorProperty = Bp.Of<CalendarBorderLabel, Color?>(nameof(BorderBackgroundColor));
    public Color? BorderBackgroundColor { get => (Color?)GetValue(BorderBackgroundColorProperty); set => SetValue(BorderBackgroundColorProperty, value); }
    public static readonly BindableProperty BorderColorProperty = Bp.Of<CalendarBorderLabel, Color?>(nameof(BorderColor));
    public Color? BorderColor { get => (Color?)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
    public static readonly BindableProperty BorderThicknessProperty = Bp.Of<CalendarBorderLabel, Thickness>(nameof(BorderThickness));
    public Thickness BorderThickness { get => (Thickness)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
    public static readonly BindableProperty FontAttributesProperty = Bp.Of<CalendarBorderLabel, FontAttributes>(nameof(FontAttributes));
    public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
    public static readonly BindableProperty SecondaryBorderBackgroundColorProperty = Bp.Of<CalendarBorderLabel, Color?>(nameof(SecondaryBorderBackgroundColor));
    public Color? SecondaryBorderBackgroundColor { get => (Color?)GetValue(SecondaryBorderBackgroundColorProperty); set => SetValue(SecondaryBorderBackgroundColorProperty, value); }
    public static readonly BindableProperty TextColorProperty = Bp.Of<CalendarBorderLabel, Color?>(nameof(TextColor));
    public Color? TextColor { get => (Color?)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
}

public class CalendarLabel : ContentView
{
    public static readonly BindableProperty FontAttributesProperty = Bp.Of<CalendarLabel, FontAttributes>(nameof(FontAttributes));
    public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
    public static readonly BindableProperty HorizontalTextAlignmentProperty = Bp.Of<CalendarLabel, TextAlignment>(nameof(HorizontalTextAlignment));
    public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
    public static readonly BindableProperty TextColorProperty = Bp.Of<CalendarLabel, Color?>(nameof(TextColor));
    public Color? TextColor { get => (Color?)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
    public static readonly BindableProperty VerticalTextAlignmentProperty = Bp.Of<CalendarLabel, TextAlignment>(nameof(VerticalTextAlignment));
    public TextAlignment VerticalTextAlignment { get => (TextAlignment)GetValue(VerticalTextAlignmentProperty); set => SetValue(VerticalTextAlignmentProperty, value); }
}
