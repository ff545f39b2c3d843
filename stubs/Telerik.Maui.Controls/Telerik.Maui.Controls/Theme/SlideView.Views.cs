// Stand-in for Telerik UI for MAUI (not served here): theme-only types of Telerik.Maui.Controls.SlideView that the theme dictionaries style, bind and template; no behaviour.
using Telerik.Maui.Controls;
namespace Telerik.Maui.Controls.SlideView;

public class SlideViewContent : ContentView
{
    public static readonly BindableProperty HasLoopingProperty = Bp.Of<SlideViewContent, bool>(nameof(HasLooping));
    public bool HasLooping { get => (bool)GetValue(HasLoopingProperty); set => SetValue(HasLoopingProperty, value); }
    public static readonly BindableProperty ItemsProperty = Bp.Of<SlideViewContent, System.Collections.IEnumerable?>(nameof(Items));
    public System.Collections.IEnumerable? Items { get => (System.Collections.IEnumerable?)GetValue(ItemsProperty); set => SetValue(ItemsProperty, value); }
    public static readonly BindableProperty OrientationProperty = Bp.Of<SlideViewContent, Telerik.Maui.Orientation>(nameof(Orientation));
    public Telerik.Maui.Orientation Orientation { get => (Telerik.Maui.Orientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
    public static readonly BindableProperty SpacingProperty = Bp.Of<SlideViewContent, double>(nameof(Spacing));
    public double Spacing { get => (double)GetValue(SpacingProperty); set => SetValue(SpacingProperty, value); }
}

public class SlideViewIndicator : ContentView
{
    public static readonly BindableProperty CurrentIndexProperty = Bp.Of<SlideViewIndicator, int>(nameof(CurrentIndex));
    public int CurrentIndex { get => (int)GetValue(CurrentIndexProperty); set => SetValue(CurrentIndexProperty, value); }
    public static readonly BindableProperty HasLoopingProperty = Bp.Of<SlideViewIndicator, bool>(nameof(HasLooping));
    public bool HasLooping { get => (bool)GetValue(HasLoopingProperty); set => SetValue(HasLoopingProperty, value); }
    public static readonly BindableProperty ItemsSourceProperty = Bp.Of<SlideViewIndicator, System.Collections.IEnumerable?>(nameof(ItemsSource));
    public System.Collections.IEnumerable? ItemsSource { get => (System.Collections.IEnumerable?)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
    public static readonly BindableProperty OrientationProperty = Bp.Of<SlideViewIndicator, Telerik.Maui.Orientation>(nameof(Orientation));
    public Telerik.Maui.Orientation Orientation { get => (Telerik.Maui.Orientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
}

public class SlideViewIndicatorContent : ContentView
{
    public static readonly BindableProperty AnimationDurationProperty = Bp.Of<SlideViewIndicatorContent, int>(nameof(AnimationDuration));
    public int AnimationDuration { get => (int)GetValue(AnimationDurationProperty); set => SetValue(AnimationDurationProperty, value); }
    public static readonly BindableProperty AnimationEasingProperty = Bp.Of<SlideViewIndicatorContent, Easing?>(nameof(AnimationEasing));
    public Easing? AnimationEasing { get => (Easing?)GetValue(AnimationEasingProperty); set => SetValue(AnimationEasingProperty, value); }
    public static readonly BindableProperty CurrentIndexProperty = Bp.Of<SlideViewIndicatorContent, int>(nameof(CurrentIndex));
    public int CurrentIndex { get => (int)GetValue(CurrentIndexProperty); set => SetValue(CurrentIndexProperty, value); }
    public static readonly BindableProperty ItemsSourceProperty = Bp.Of<SlideViewIndicatorContent, System.Collections.IEnumerable?>(nameof(ItemsSource));
    public System.Collections.IEnumerable? ItemsSource { get => (System.Collections.IEnumerable?)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
    public static readonly BindableProperty MaxVisibleItemsProperty = Bp.Of<SlideViewIndicatorContent, int>(nameof(MaxVisibleItems));
    public int MaxVisibleItems { get => (int)GetValue(MaxVisibleItemsProperty); set => SetValue(MaxVisibleItemsProperty, value); }
    public static readonly BindableProperty NavigateOnItemTapProperty = Bp.Of<SlideViewIndicatorContent, bool>(nameof(NavigateOnItemTap));
    public bool NavigateOnItemTap { get => (bool)GetValue(NavigateOnItemTapProperty); set => SetValue(NavigateOnItemTapProperty, value); }
    public static readonly BindableProperty OrientationProperty = Bp.Of<SlideViewIndicatorContent, Telerik.Maui.Orientation>(nameof(Orientation));
    public Telerik.Maui.Orientation Orientation { get => (Telerik.Maui.Orientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
}

public class SlideViewIndicatorItem : ContentView
{
}
