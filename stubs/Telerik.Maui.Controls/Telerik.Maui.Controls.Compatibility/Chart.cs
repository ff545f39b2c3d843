// Stand-in for Telerik UI for MAUI (not served here): the chart types that the theme dictionary Chart.xaml styles
// (palettes, axes, grid); no drawing.
namespace Telerik.Maui.Controls.Compatibility.Chart;

public class PaletteEntry
{
    public Color? FillColor { get; set; }
    public Color? StrokeColor { get; set; }
}

public class ChartPalette
{
    public IList<PaletteEntry> Entries { get; } = new List<PaletteEntry>();
}

public abstract class ChartView : ContentView
{
    public static readonly BindableProperty PaletteProperty = BindableProperty.Create(nameof(Palette), typeof(ChartPalette), typeof(ChartView));
    public static readonly BindableProperty SelectionPaletteProperty = BindableProperty.Create(nameof(SelectionPalette), typeof(ChartPalette), typeof(ChartView));
    public ChartPalette? Palette { get => (ChartPalette?)GetValue(PaletteProperty); set => SetValue(PaletteProperty, value); }
    public ChartPalette? SelectionPalette { get => (ChartPalette?)GetValue(SelectionPaletteProperty); set => SetValue(SelectionPaletteProperty, value); }
}

/// <summary>
/// These charts take no series, axes or grid here, unlike Telerik's, so the axis and grid types
/// below are only styled and never attached to a chart.
/// </summary>
public class RadCartesianChart : ChartView { }

public class RadPieChart : ChartView { }

public abstract class Axis : Element
{
    public static readonly BindableProperty LabelTextColorProperty = BindableProperty.Create(nameof(LabelTextColor), typeof(Color), typeof(Axis));
    public static readonly BindableProperty LineColorProperty = BindableProperty.Create(nameof(LineColor), typeof(Color), typeof(Axis));
    public static readonly BindableProperty MajorTickBackgroundColorProperty = BindableProperty.Create(nameof(MajorTickBackgroundColor), typeof(Color), typeof(Axis));
    public Color? LabelTextColor { get => (Color?)GetValue(LabelTextColorProperty); set => SetValue(LabelTextColorProperty, value); }
    public Color? LineColor { get => (Color?)GetValue(LineColorProperty); set => SetValue(LineColorProperty, value); }
    public Color? MajorTickBackgroundColor { get => (Color?)GetValue(MajorTickBackgroundColorProperty); set => SetValue(MajorTickBackgroundColorProperty, value); }
}

public class CategoricalAxis : Axis { }

public class NumericalAxis : Axis { }

public class DateTimeContinuousAxis : Axis { }

public class CartesianChartGrid : Element
{
    public static readonly BindableProperty MajorLineColorProperty = BindableProperty.Create(nameof(MajorLineColor), typeof(Color), typeof(CartesianChartGrid));
    public Color? MajorLineColor { get => (Color?)GetValue(MajorLineColorProperty); set => SetValue(MajorLineColorProperty, value); }
}
