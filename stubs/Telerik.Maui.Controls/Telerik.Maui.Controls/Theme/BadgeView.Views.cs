// Stand-in for Telerik UI for MAUI (not served here): theme-only types of Telerik.Maui.Controls.BadgeView that the theme dictionaries style, bind and template; no behaviour.
using Telerik.Maui.Controls;
namespace Telerik.Maui.Controls.BadgeView;

public class Badge : ContentView
{
    public static readonly BindableProperty TextColorProperty = Bp.Of<Badge, Color?>(nameof(TextColor));
    public Color? TextColor { get => (Color?)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
}
