// Stand-in for Telerik UI for MAUI (not served here): theme-only types of Telerik.Maui.Controls.NavigationView that the theme dictionaries style, bind and template; no behaviour.
using Telerik.Maui.Controls;
namespace Telerik.Maui.Controls.NavigationView;

public class NavigationViewButton : RadButton
{
}

/// <summary>
/// CompactWidth and ExpandedWidth are only stored in this stub and never size the view, and
/// ContentTemplate is never turned into content. In Telerik's navigation view, the pane takes one
/// of these widths depending on the display mode.
/// </summary>
public class NavigationViewContainer : ContentView
{
    public static readonly BindableProperty CompactWidthProperty = Bp.Of<NavigationViewContainer, double>(nameof(CompactWidth));
    public double CompactWidth { get => (double)GetValue(CompactWidthProperty); set => SetValue(CompactWidthProperty, value); }
    public static readonly BindableProperty ContentTemplateProperty = Bp.Of<NavigationViewContainer, DataTemplate?>(nameof(ContentTemplate));
    public DataTemplate? ContentTemplate { get => (DataTemplate?)GetValue(ContentTemplateProperty); set => SetValue(ContentTemplateProperty, value); }
    public static readonly BindableProperty ExpandedWidthProperty = Bp.Of<NavigationViewContainer, double>("ExpandedWidth");
    public static readonly BindableProperty TextProperty = Bp.Of<NavigationViewContainer, string?>(nameof(Text));
    public string? Text { get => (string?)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    public static readonly BindableProperty TextColorProperty = Bp.Of<NavigationViewContainer, Color?>(nameof(TextColor));
    public Color? TextColor { get => (Color?)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
}

public class NavigationViewDismissOverlay : ContentView
{
    /// <summary>
    /// This stub has no content and no tap handling, so the dismiss command is never run. In
    /// Telerik's navigation view, tapping the overlay closes an open pane.
    /// </summary>
    public static readonly BindableProperty DismissCommandProperty = Bp.Of<NavigationViewDismissOverlay, System.Windows.Input.ICommand?>("DismissCommand");
}

public class NavigationViewHeader : NavigationViewContainer
{
    public static readonly BindableProperty DisplayModeProperty = Bp.Of<NavigationViewHeader, object?>(nameof(DisplayMode));
    public object? DisplayMode { get => GetValue(DisplayModeProperty); set => SetValue(DisplayModeProperty, value); }
    public static readonly BindableProperty HeaderButtonStyleProperty = Bp.Of<NavigationViewHeader, Style?>(nameof(HeaderButtonStyle));
    public Style? HeaderButtonStyle { get => (Style?)GetValue(HeaderButtonStyleProperty); set => SetValue(HeaderButtonStyleProperty, value); }
    public static readonly BindableProperty IsHeaderButtonToggledProperty = Bp.Of<NavigationViewHeader, bool>(nameof(IsHeaderButtonToggled));
    public bool IsHeaderButtonToggled { get => (bool)GetValue(IsHeaderButtonToggledProperty); set => SetValue(IsHeaderButtonToggledProperty, value); }
}

public class NavigationViewItemView : ContentView
{
    public static readonly BindableProperty BorderBrushProperty = Bp.Of<NavigationViewItemView, Brush?>(nameof(BorderBrush));
    public Brush? BorderBrush { get => (Brush?)GetValue(BorderBrushProperty); set => SetValue(BorderBrushProperty, value); }
    public static readonly BindableProperty BorderThicknessProperty = Bp.Of<NavigationViewItemView, Thickness>(nameof(BorderThickness));
    public Thickness BorderThickness { get => (Thickness)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
    public static readonly BindableProperty ContentPaddingProperty = Bp.Of<NavigationViewItemView, Thickness>(nameof(ContentPadding));
    public Thickness ContentPadding { get => (Thickness)GetValue(ContentPaddingProperty); set => SetValue(ContentPaddingProperty, value); }
    public static readonly BindableProperty CornerRadiusProperty = Bp.Of<NavigationViewItemView, CornerRadius>(nameof(CornerRadius));
    public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    public static readonly BindableProperty SpacingProperty = Bp.Of<NavigationViewItemView, double>(nameof(Spacing));
    public double Spacing { get => (double)GetValue(SpacingProperty); set => SetValue(SpacingProperty, value); }
    public static readonly BindableProperty TextColorProperty = Bp.Of<NavigationViewItemView, Color?>(nameof(TextColor));
    public Color? TextColor { get => (Color?)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
}

public class NavigationViewPane : NavigationViewContainer
{
    public static readonly BindableProperty BorderColorProperty = Bp.Of<NavigationViewPane, Color?>(nameof(BorderColor));
    public Color? BorderColor { get => (Color?)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
    public static readonly BindableProperty ContentPaddingProperty = Bp.Of<NavigationViewPane, Thickness>(nameof(ContentPadding));
    public Thickness ContentPadding { get => (Thickness)GetValue(ContentPaddingProperty); set => SetValue(ContentPaddingProperty, value); }
    public static readonly BindableProperty DisplayModeProperty = Bp.Of<NavigationViewPane, object?>(nameof(DisplayMode));
    public object? DisplayMode { get => GetValue(DisplayModeProperty); set => SetValue(DisplayModeProperty, value); }
    public static readonly BindableProperty FooterStyleProperty = Bp.Of<NavigationViewPane, Style?>(nameof(FooterStyle));
    public Style? FooterStyle { get => (Style?)GetValue(FooterStyleProperty); set => SetValue(FooterStyleProperty, value); }
    public static readonly BindableProperty FooterTemplateProperty = Bp.Of<NavigationViewPane, DataTemplate?>(nameof(FooterTemplate));
    public DataTemplate? FooterTemplate { get => (DataTemplate?)GetValue(FooterTemplateProperty); set => SetValue(FooterTemplateProperty, value); }
    public static readonly BindableProperty HeaderStyleProperty = Bp.Of<NavigationViewPane, Style?>(nameof(HeaderStyle));
    public Style? HeaderStyle { get => (Style?)GetValue(HeaderStyleProperty); set => SetValue(HeaderStyleProperty, value); }
    public static readonly BindableProperty HeaderTemplateProperty = Bp.Of<NavigationViewPane, DataTemplate?>(nameof(HeaderTemplate));
    public DataTemplate? HeaderTemplate { get => (DataTemplate?)GetValue(HeaderTemplateProperty); set => SetValue(HeaderTemplateProperty, value); }
    public static readonly BindableProperty IsOpenProperty = Bp.Of<NavigationViewPane, bool>(nameof(IsOpen));
    public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }
    public static readonly BindableProperty ItemSpacingProperty = Bp.Of<NavigationViewPane, double>(nameof(ItemSpacing));
    public double ItemSpacing { get => (double)GetValue(ItemSpacingProperty); set => SetValue(ItemSpacingProperty, value); }
}

public class NavigationViewPaneFooter : ContentView
{
    public static readonly BindableProperty BorderColorProperty = Bp.Of<NavigationViewPaneFooter, Color?>(nameof(BorderColor));
    public Color? BorderColor { get => (Color?)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
    public static readonly BindableProperty BorderThicknessProperty = Bp.Of<NavigationViewPaneFooter, Thickness>(nameof(BorderThickness));
    public Thickness BorderThickness { get => (Thickness)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
    public static readonly BindableProperty ContentPaddingProperty = Bp.Of<NavigationViewPaneFooter, Thickness>(nameof(ContentPadding));
    public Thickness ContentPadding { get => (Thickness)GetValue(ContentPaddingProperty); set => SetValue(ContentPaddingProperty, value); }
}

public class NavigationViewPaneHeader : ContentView
{
    public static readonly BindableProperty BorderColorProperty = Bp.Of<NavigationViewPaneHeader, Color?>(nameof(BorderColor));
    public Color? BorderColor { get => (Color?)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
    public static readonly BindableProperty BorderThicknessProperty = Bp.Of<NavigationViewPaneHeader, Thickness>(nameof(BorderThickness));
    public Thickness BorderThickness { get => (Thickness)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
    public static readonly BindableProperty ContentPaddingProperty = Bp.Of<NavigationViewPaneHeader, Thickness>(nameof(ContentPadding));
    public Thickness ContentPadding { get => (Thickness)GetValue(ContentPaddingProperty); set => SetValue(ContentPaddingProperty, value); }
}

public class NavigationViewToggleButton : NavigationViewButton
{
    public static readonly BindableProperty IsToggledProperty = Bp.Of<NavigationViewToggleButton, bool>(nameof(IsToggled));
    public bool IsToggled { get => (bool)GetValue(IsToggledProperty); set => SetValue(IsToggledProperty, value); }
}
