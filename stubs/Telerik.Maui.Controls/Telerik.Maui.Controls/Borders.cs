// Stand-in for Telerik UI for MAUI (not served here): border and composite content views.
namespace Telerik.Maui.Controls;

/// <summary>Templated content view that the Telerik views build on.</summary>
public class RadCompositeContentView : ContentView
{
}

/// <summary>Content view with a border around its content.</summary>
public class RadBorderContentView : RadCompositeContentView
{
    /// <summary>
    /// These properties are only stored and nothing reads them, so no border, rounded corners or
    /// content padding appear. Telerik's RadBorderContentView draws them around its content.
    /// </summary>
    public static readonly BindableProperty BorderBrushProperty = Bp.Of<RadBorderContentView, Brush?>(nameof(BorderBrush));
    public static readonly BindableProperty BorderColorProperty = Bp.Of<RadBorderContentView, Color?>(nameof(BorderColor));
    public static readonly BindableProperty BorderThicknessProperty = Bp.Of<RadBorderContentView, Thickness>(nameof(BorderThickness));
    public static readonly BindableProperty CornerRadiusProperty = Bp.Of<RadBorderContentView, Thickness>(nameof(CornerRadius));
    public static readonly BindableProperty ContentPaddingProperty = Bp.Of<RadBorderContentView, Thickness>(nameof(ContentPadding));

    public Brush? BorderBrush { get => (Brush?)GetValue(BorderBrushProperty); set => SetValue(BorderBrushProperty, value); }
    public Color? BorderColor { get => (Color?)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
    public Thickness BorderThickness { get => (Thickness)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
    public Thickness CornerRadius { get => (Thickness)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    public Thickness ContentPadding { get => (Thickness)GetValue(ContentPaddingProperty); set => SetValue(ContentPaddingProperty, value); }
}

/// <summary>Border that hosts a single view.</summary>
public class RadBorder : ContentView
{
    /// <summary>
    /// As in RadBorderContentView, these values are only stored; unlike Telerik's RadBorder, no
    /// border is drawn around the content.
    /// </summary>
    public static readonly BindableProperty BorderBrushProperty = Bp.Of<RadBorder, Brush?>(nameof(BorderBrush));
    public static readonly BindableProperty BorderColorProperty = Bp.Of<RadBorder, Color?>(nameof(BorderColor));
    public static readonly BindableProperty BorderThicknessProperty = Bp.Of<RadBorder, Thickness>(nameof(BorderThickness));
    public static readonly BindableProperty CornerRadiusProperty = Bp.Of<RadBorder, Thickness>(nameof(CornerRadius));
    public static readonly BindableProperty ContentPaddingProperty = Bp.Of<RadBorder, Thickness>(nameof(ContentPadding));

    public Brush? BorderBrush { get => (Brush?)GetValue(BorderBrushProperty); set => SetValue(BorderBrushProperty, value); }
    public Color? BorderColor { get => (Color?)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
    public Thickness BorderThickness { get => (Thickness)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
    public Thickness CornerRadius { get => (Thickness)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    public Thickness ContentPadding { get => (Thickness)GetValue(ContentPaddingProperty); set => SetValue(ContentPaddingProperty, value); }
}

/// <summary>Content view that draws touch effects; here it only holds its border values.</summary>
public class RadEffectsView : RadBorderContentView
{
}
