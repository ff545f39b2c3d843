// Stand-in for Telerik UI for MAUI (not served here): the attached-property owners, the dock layout and the
// markup extensions that the theme dictionaries use.
using System.Globalization;
using Microsoft.Maui.Controls.Shapes;
using Telerik.Maui.Theming;

namespace Telerik.Maui.Controls
{
    /// <summary>IsTabStop: whether keyboard Tab stops at the element.</summary>
    public static class KeyboardHelper
    {
        public static readonly BindableProperty IsTabStopProperty = BindableProperty.CreateAttached("IsTabStop", typeof(bool), typeof(KeyboardHelper), true);
        public static bool GetIsTabStop(BindableObject b) => (bool)b.GetValue(IsTabStopProperty);
    }

    /// <summary>TextPath: binds a label's Text to that path of its binding context.</summary>
    public static class LabelUtils
    {
        public static readonly BindableProperty TextPathProperty = BindableProperty.CreateAttached("TextPath", typeof(string), typeof(LabelUtils), null,
            propertyChanged: (b, _, n) => { if (b is Label l) { if (n is string p && p.Length > 0) l.SetBinding(Label.TextProperty, p); else l.SetBinding(Label.TextProperty, "."); } });
    }

    /// <summary>CornerRadius for a MAUI Border: sets its stroke shape to a rounded rectangle.</summary>
    public static class ViewUtils
    {
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.CreateAttached("CornerRadius", typeof(CornerRadius), typeof(ViewUtils), default(CornerRadius),
            propertyChanged: (b, _, n) => { if (b is Border br) br.StrokeShape = new RoundRectangle { CornerRadius = (CornerRadius)n }; });
    }

    /// <summary>Marks the border that shows keyboard focus (IsFocusBorder) and the controls that have one (HasFocusBorder).</summary>
    public static class FocusBorderUtils
    {
        public static readonly BindableProperty IsFocusBorderProperty = BindableProperty.CreateAttached("IsFocusBorder", typeof(bool), typeof(FocusBorderUtils), false);
        public static readonly BindableProperty HasFocusBorderProperty = BindableProperty.CreateAttached("HasFocusBorder", typeof(bool), typeof(FocusBorderUtils), false);
        public static bool GetIsFocusBorder(BindableObject b) => (bool)b.GetValue(IsFocusBorderProperty);
        public static bool GetHasFocusBorder(BindableObject b) => (bool)b.GetValue(HasFocusBorderProperty);
    }

    /// <summary>Content of a ContentPresenter given as any object: a view is shown as is, anything else as its text.</summary>
    public static class ContentPresenterUtils
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.CreateAttached("Content", typeof(object), typeof(ContentPresenterUtils), null,
            propertyChanged: (b, _, n) => { if (b is ContentPresenter p) p.Content = n as View ?? (n is null ? null : new Label { Text = Convert.ToString(n, CultureInfo.CurrentCulture) }); });
    }

    /// <summary>Visibility of a button given as a bool or a visibility name (Visible shows, anything else hides).</summary>
    public static class ButtonUtils
    {
        public static readonly BindableProperty VisibilityProperty = BindableProperty.CreateAttached("Visibility", typeof(object), typeof(ButtonUtils), null,
            propertyChanged: (b, _, n) => { if (b is VisualElement v && n is not null) v.IsVisible = n is bool on ? on : n.ToString() == "Visible"; });
    }

    /// <summary>FallbackColor: the colour of a FontImageSource that has none of its own.</summary>
    public static class FontImageSourceUtils
    {
        public static readonly BindableProperty FallbackColorProperty = BindableProperty.CreateAttached("FallbackColor", typeof(Color), typeof(FontImageSourceUtils), null,
            propertyChanged: (b, _, n) => { if (b is FontImageSource f && (f.Color is null || !f.IsSet(FontImageSource.ColorProperty))) f.Color = (Color)n; });
    }

    public enum Dock { Left, Top, Right, Bottom }

    /// <summary>Docks its children to the sides in order; the last child without a Dock fills the rest.</summary>
    public class RadDockLayout : Grid
    {
        public static readonly BindableProperty DockProperty = BindableProperty.CreateAttached("Dock", typeof(Dock?), typeof(RadDockLayout), null,
            propertyChanged: (b, _, _) => ((b as Element)?.Parent as RadDockLayout)?.Arrange());
        public static Dock? GetDock(BindableObject b) => (Dock?)b.GetValue(DockProperty);

        protected override void OnChildAdded(Element child) { base.OnChildAdded(child); Arrange(); }
        protected override void OnChildRemoved(Element child, int oldLogicalIndex) { base.OnChildRemoved(child, oldLogicalIndex); Arrange(); }

        void Arrange()
        {
            RowDefinitions.Clear(); ColumnDefinitions.Clear();
            var views = Children.OfType<View>().ToList();
            int top = views.Count(v => GetDock(v) == Controls.Dock.Top), left = views.Count(v => GetDock(v) == Controls.Dock.Left);
            int rows = top + 1 + views.Count(v => GetDock(v) == Controls.Dock.Bottom), cols = left + 1 + views.Count(v => GetDock(v) == Controls.Dock.Right);
            for (int i = 0; i < rows; i++) RowDefinitions.Add(new RowDefinition(i == top ? GridLength.Star : GridLength.Auto));
            for (int i = 0; i < cols; i++) ColumnDefinitions.Add(new ColumnDefinition(i == left ? GridLength.Star : GridLength.Auto));
            int t = 0, b = rows - 1, l = 0, r = cols - 1;
            foreach (BindableObject v in views)
            {
                switch (GetDock(v))
                {
                    case Controls.Dock.Top: Place(v, t++, 0, cols); break;
                    case Controls.Dock.Bottom: Place(v, b--, 0, cols); break;
                    case Controls.Dock.Left: Place(v, top, l++, 1); break;
                    case Controls.Dock.Right: Place(v, top, r--, 1); break;
                    default: Place(v, top, left, 1); break;
                }
            }
        }

        static void Place(BindableObject v, int row, int column, int columnSpan) { SetRow(v, row); SetColumn(v, column); SetColumnSpan(v, columnSpan); }
    }

    /// <summary>{telerik:Localize Text=Key}: the English text of a Telerik string key (the key itself when unknown).</summary>
    [ContentProperty(nameof(Text))]
    public class LocalizeExtension : IMarkupExtension<string>
    {
        static readonly Dictionary<string, string> Strings = new()
        {
            ["CollectionView_ManualLoadOnDemandText"] = "Load more",
            ["DataPager_PageSizesView_LabelText"] = "Items per page",
            ["DataPager_NavigationView_PageNumberText"] = "Page",
            ["DataPager_NavigationView_OfPageCountText"] = "of {0}",
        };
        public string? Text { get; set; }
        public static string Get(string key) => Strings.TryGetValue(key, out var s) ? s : key;
        public string ProvideValue(IServiceProvider serviceProvider) => Get(Text ?? string.Empty);
        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }
}

namespace Telerik.Maui.Controls.Theming
{
    /// <summary>Ripple settings of a tap, as attached properties.</summary>
    public static class RadEffects
    {
        public static readonly BindableProperty RippleColorProperty = BindableProperty.CreateAttached("RippleColor", typeof(Color), typeof(RadEffects), null);
        public static readonly BindableProperty RippleModeProperty = BindableProperty.CreateAttached("RippleMode", typeof(RippleMode), typeof(RadEffects), RippleMode.Round);
        public static RippleMode GetRippleMode(BindableObject b) => (RippleMode)b.GetValue(RippleModeProperty);
    }

    /// <summary>A colour derived from Color: Lighten moves its luminosity, Alpha sets its opacity.</summary>
    public class ColorFilterExtension : IMarkupExtension<Color>
    {
        public Color? Color { get; set; }
        public double? Alpha { get; set; }
        public double Lighten { get; set; }

        public Color ProvideValue(IServiceProvider serviceProvider)
        {
            var c = Color ?? Colors.Transparent;
            if (Lighten != 0) c = c.WithLuminosity((float)Math.Clamp(c.GetLuminosity() + Lighten, 0, 1));
            return Alpha is double a ? c.WithAlpha((float)a) : c;
        }
        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }

    /// <summary>Element form of the colour filter (&lt;theming:ColorFilter Color=".." Alpha=".."/&gt; in a resource dictionary).</summary>
    public class ColorFilter : ColorFilterExtension { }
}
