// Stand-in for Telerik UI for MAUI (not served here): theme-only types of Telerik.Maui.Controls.CircularSlider that the theme dictionaries style, bind and template; no behaviour.
using Telerik.Maui.Controls;
namespace Telerik.Maui.Controls.CircularSlider;

public class CircularSliderSingleThumbPresenter : Telerik.Maui.Controls.Sliders.SliderSingleThumbPresenter
{
    public static readonly BindableProperty BackTrackProperty = Bp.Of<CircularSliderSingleThumbPresenter, View?>(nameof(BackTrack));
    public View? BackTrack { get => (View?)GetValue(BackTrackProperty); set => SetValue(BackTrackProperty, value); }
}
