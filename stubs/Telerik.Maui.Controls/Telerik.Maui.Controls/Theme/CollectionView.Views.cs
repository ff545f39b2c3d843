// Stand-in for Telerik UI for MAUI (not served here): theme-only types of Telerik.Maui.Controls.CollectionView that the theme dictionaries style, bind and template; no behaviour.
using Telerik.Maui.Controls;
namespace Telerik.Maui.Controls.CollectionView;

public enum CollectionViewSelectionMode { None, Single, Multiple }

public class CollectionViewDropIndicator : ContentView
{
    public static readonly BindableProperty StrokeColorProperty = Bp.Of<CollectionViewDropIndicator, Color?>(nameof(StrokeColor));
    public Color? StrokeColor { get => (Color?)GetValue(StrokeColorProperty); set => SetValue(StrokeColorProperty, value); }
}

public class CollectionViewLayoutBase : BindableObject
{
    public static readonly BindableProperty OrientationProperty = Bp.Of<CollectionViewLayoutBase, Telerik.Maui.Orientation>(nameof(Orientation));
    public Telerik.Maui.Orientation Orientation { get => (Telerik.Maui.Orientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
}

public class CollectionViewLinearLayout : CollectionViewLayoutBase
{
    public static readonly BindableProperty ItemSpacingProperty = Bp.Of<CollectionViewLinearLayout, double>(nameof(ItemSpacing));
    public double ItemSpacing { get => (double)GetValue(ItemSpacingProperty); set => SetValue(ItemSpacingProperty, value); }
}
