namespace STIGreviewerMAUI;

/// <summary>
/// The built-in themes TelerikThemeResources can merge. Default merges nothing; the style family
/// follows the name's prefix ("Platform…" or "Telerik…"). Light and Dark name the app's default
/// pair and are resolved by ThemeService to TelerikMain and TelerikMainDark.
/// </summary>
public enum TelerikTheme
{
    Default = 0,
    PlatformLight,
    PlatformDark,
    TelerikMain,
    TelerikMainDark,
    TelerikOceanBlue,
    TelerikOceanBlueDark,
    TelerikPurple,
    TelerikPurpleDark,
    TelerikTurquoise,
    TelerikTurquoiseDark,
    Light,
    Dark,
}
