// Stand-in for Telerik UI for MAUI (not served here): theme-only types of Telerik.Maui.Controls.Sliders that the theme dictionaries style, bind and template; no behaviour.
using Telerik.Maui.Controls;
namespace Telerik.Maui.Controls.Sliders;

public class SliderSingleThumbPresenter : ContentView
{
    public static readonly BindableProperty RangeTrackProperty = Bp.Of<SliderSingleThumbPresenter, View?>(nameof(RangeTrack));
    public View? RangeTrack { get => (View?)GetValue(RangeTrackProperty); set => SetValue(RangeTrackProperty, value); }
    public static readonly BindableProperty ThumbProperty = Bp.Of<SliderSingleThumbPresenter, View?>(nameof(Thumb));
    public View? Thumb { get => (View?)GetValue(ThumbProperty); set => SetValue(ThumbProperty, value); }
}
