namespace STIGreviewerMAUI.Controls;

/// <summary>
/// The logos of the window's title bar.
/// </summary>
public static class TitleBarLogos
{
    /// <summary>The app logo on the leading side.</summary>
    public static View CreateLeft() => new Image { Source = "stigreviewerlogo.png", HeightRequest = 24, Aspect = Aspect.AspectFit, VerticalOptions = LayoutOptions.Center };

    /// <summary>The product logo in the centre.</summary>
    public static View CreateCenter() => new Image { Source = "logomain.png", HeightRequest = 24, Aspect = Aspect.AspectFit, VerticalOptions = LayoutOptions.Center };
}
