// Stand-in for Telerik UI for MAUI (not served here): theme-only types of Telerik.Maui.Controls.RangeSlider that the theme dictionaries style, bind and template; no behaviour.
using Telerik.Maui.Controls;
namespace Telerik.Maui.Controls.RangeSlider;

public enum SliderTicksPlacement { None, Start, Center, End }

public class SliderBackTrackPresenter : Grid
{
}

public class SliderLabelsPresenter : ContentView
{
}

public class SliderRangeThumbPresenter : ContentView
{
    public static readonly BindableProperty EndThumbProperty = Bp.Of<SliderRangeThumbPresenter, View?>("EndThumb");
    public static readonly BindableProperty RangeTrackProperty = Bp.Of<SliderRangeThumbPresenter, View?>(nameof(RangeTrack));
    public View? RangeTrack { get => (View?)GetValue(RangeTrackProperty); set => SetValue(RangeTrackProperty, value); }
    public static readonly BindableProperty StartThumbProperty = Bp.Of<SliderRangeThumbPresenter, View?>("StartThumb");
}

public class SliderRangeTrack : ContentView
{
    public static readonly BindableProperty CornerRadiusProperty = Bp.Of<SliderRangeTrack, CornerRadius>(nameof(CornerRadius));
    public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    public static readonly BindableProperty FillProperty = Bp.Of<SliderRangeTrack, Brush?>(nameof(Fill));
    public Brush? Fill { get => (Brush?)GetValue(FillProperty); set => SetValue(FillProperty, value); }
}

/// <summary>
/// Fill, Stroke, StrokeThickness and CornerRadius are only stored in this stub, and the thumb draws
/// nothing and cannot be dragged.
/// </summary>
public class SliderThumb : ContentView
{
    public static readonly BindableProperty CornerRadiusProperty = Bp.Of<SliderThumb, CornerRadius>(nameof(CornerRadius));
    public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    public static readonly BindableProperty FillProperty = Bp.Of<SliderThumb, Brush?>(nameof(Fill));
    public Brush? Fill { get => (Brush?)GetValue(FillProperty); set => SetValue(FillProperty, value); }
    public static readonly BindableProperty StrokeProperty = Bp.Of<SliderThumb, Brush?>(nameof(Stroke));
    public Brush? Stroke { get => (Brush?)GetValue(StrokeProperty); set => SetValue(StrokeProperty, value); }
    public static readonly BindableProperty StrokeThicknessProperty = Bp.Of<SliderThumb, double>(nameof(StrokeThickness));
    public double StrokeThickness { get => (double)GetValue(StrokeThicknessProperty); set => SetValue(StrokeThicknessProperty, value); }
}

public class SliderTicksPresenter : ContentView
{
}
