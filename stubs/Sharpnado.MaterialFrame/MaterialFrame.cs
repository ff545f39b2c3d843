// Stand-in for Sharpnado.MaterialFrame (not served here): the frame with the members the app sets, and the builder
// extension. A plain rounded Border; no blur.
using Microsoft.Maui.Controls.Shapes;

namespace Sharpnado.MaterialFrame;

public class MaterialFrame : Border
{
    public enum Theme { Light, AcrylicBlur }

    public enum BlurStyle { Light, Dark }

    public static readonly BindableProperty MaterialThemeProperty = BindableProperty.Create(nameof(MaterialTheme), typeof(Theme), typeof(MaterialFrame), Theme.Light);
    public static readonly BindableProperty MaterialBlurStyleProperty = BindableProperty.Create(nameof(MaterialBlurStyle), typeof(BlurStyle), typeof(MaterialFrame), BlurStyle.Light);
    public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(float), typeof(MaterialFrame), 0f,
        propertyChanged: (b, _, n) => ((MaterialFrame)b).StrokeShape = new RoundRectangle { CornerRadius = (float)n });
    /// <summary>
    /// Elevation is only stored; Sharpnado's frame draws a shadow for it in the Light theme, but
    /// nothing here changes the look, nor do theme, blur style or overlay color.
    /// </summary>
    public static readonly BindableProperty ElevationProperty = BindableProperty.Create(nameof(Elevation), typeof(int), typeof(MaterialFrame), 0);
    public static readonly BindableProperty WinUIBlurOverlayColorProperty = BindableProperty.Create(nameof(WinUIBlurOverlayColor), typeof(Color), typeof(MaterialFrame));

    public MaterialFrame() => StrokeShape = new RoundRectangle { CornerRadius = 0 };

    public Theme MaterialTheme { get => (Theme)GetValue(MaterialThemeProperty); set => SetValue(MaterialThemeProperty, value); }
    public BlurStyle MaterialBlurStyle { get => (BlurStyle)GetValue(MaterialBlurStyleProperty); set => SetValue(MaterialBlurStyleProperty, value); }
    public float CornerRadius { get => (float)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    public int Elevation { get => (int)GetValue(ElevationProperty); set => SetValue(ElevationProperty, value); }
    public Color? WinUIBlurOverlayColor { get => (Color?)GetValue(WinUIBlurOverlayColorProperty); set => SetValue(WinUIBlurOverlayColorProperty, value); }
}

public static class MauiAppBuilderExtensions
{
    /// <summary>Nothing to register: the stand-in frame needs no handler of its own.</summary>
    public static MauiAppBuilder UseSharpnadoMaterialFrame(this MauiAppBuilder builder) => builder;
}
