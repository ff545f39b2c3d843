// Stand-in for Telerik UI for MAUI (not served here): the check box.
namespace Telerik.Maui.Controls;

/// <summary>Check box with a nullable (three-state) IsChecked; raises IsCheckedChanged when it changes.</summary>
public class RadCheckBox : ContentView
{
    public static readonly BindableProperty IsCheckedProperty = Bp.Of<RadCheckBox, bool?>(nameof(IsChecked), false, BindingMode.TwoWay,
        (b, o, n) => ((RadCheckBox)b).IsCheckedChanged?.Invoke(b, new IsCheckedChangedEventArgs((bool?)n)));
    public static readonly BindableProperty CheckedColorProperty = Bp.Of<RadCheckBox, Color?>(nameof(CheckedColor));
    public static readonly BindableProperty CheckedSymbolColorProperty = Bp.Of<RadCheckBox, Color?>(nameof(CheckedSymbolColor));
    public static readonly BindableProperty UncheckedColorProperty = Bp.Of<RadCheckBox, Color?>(nameof(UncheckedColor));
    public static readonly BindableProperty IndeterminateColorProperty = Bp.Of<RadCheckBox, Color?>(nameof(IndeterminateColor));
    public static readonly BindableProperty IndeterminateSymbolColorProperty = Bp.Of<RadCheckBox, Color?>(nameof(IndeterminateSymbolColor));
    public static readonly BindableProperty CornerRadiusProperty = Bp.Of<RadCheckBox, double>(nameof(CornerRadius));
    public static readonly BindableProperty LengthProperty = Bp.Of<RadCheckBox, double>(nameof(Length), 16d);
    public static readonly BindableProperty StrokeWidthProperty = Bp.Of<RadCheckBox, double>(nameof(StrokeWidth), 1d);

    /// <summary>
    /// A tap never changes IsChecked in this stub, unlike Telerik's check box, which toggles it; it
    /// changes only when set or bound.
    /// </summary>
    public bool? IsChecked { get => (bool?)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
    public bool IsThreeState { get; set; }
    public Color? CheckedColor { get => (Color?)GetValue(CheckedColorProperty); set => SetValue(CheckedColorProperty, value); }
    public Color? CheckedSymbolColor { get => (Color?)GetValue(CheckedSymbolColorProperty); set => SetValue(CheckedSymbolColorProperty, value); }
    public Color? UncheckedColor { get => (Color?)GetValue(UncheckedColorProperty); set => SetValue(UncheckedColorProperty, value); }
    public Color? IndeterminateColor { get => (Color?)GetValue(IndeterminateColorProperty); set => SetValue(IndeterminateColorProperty, value); }
    public Color? IndeterminateSymbolColor { get => (Color?)GetValue(IndeterminateSymbolColorProperty); set => SetValue(IndeterminateSymbolColorProperty, value); }
    public double CornerRadius { get => (double)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    public double Length { get => (double)GetValue(LengthProperty); set => SetValue(LengthProperty, value); }
    public double StrokeWidth { get => (double)GetValue(StrokeWidthProperty); set => SetValue(StrokeWidthProperty, value); }

    public event EventHandler<IsCheckedChangedEventArgs>? IsCheckedChanged;
}

public class IsCheckedChangedEventArgs : EventArgs
{
    public IsCheckedChangedEventArgs(bool? newValue) { NewValue = newValue; }

    public bool? NewValue { get; }
}
