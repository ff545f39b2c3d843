/*
 * Two fixed colour sets for views built in code; ThemeService.CurrentPalette returns Dark when the
 * current theme's name ends in "Dark", and Light otherwise.
 */
using Microsoft.Maui.Graphics;

namespace STIGreviewerMAUI.Services;

/// <summary>
/// Colours that views built in code use directly, one set per light or dark theme.
/// </summary>
public sealed class ThemePalette
{
    /// <summary>
    /// Required and init-only, so every palette sets all five colours and none of them changes
    /// afterwards.
    /// </summary>
    public required Color CardBackground { get; init; }
    public required Color DarkGray { get; init; }
    public required Color DarkPurple { get; init; }
    public required Color PrimaryPurple { get; init; }
    public required Color PrimaryYellow { get; init; }
}

public static class ThemeColorPalettes
{
    public static ThemePalette Light { get; } = new()
    {
        CardBackground = Color.FromArgb("#FFFFFF"),
        DarkGray = Color.FromArgb("#424242"),
        DarkPurple = Color.FromArgb("#4A148C"),
        PrimaryPurple = Color.FromArgb("#6A1B9A"),
        PrimaryYellow = Color.FromArgb("#FFC107"),
    };

    /// <summary>
    /// The names keep their Light roles: here DarkGray and DarkPurple hold lighter shades than in
    /// Light.
    /// </summary>
    public static ThemePalette Dark { get; } = new()
    {
        CardBackground = Color.FromArgb("#2B2B30"),
        DarkGray = Color.FromArgb("#C8C8C8"),
        DarkPurple = Color.FromArgb("#D1B3F0"),
        PrimaryPurple = Color.FromArgb("#B388EB"),
        PrimaryYellow = Color.FromArgb("#FFD54F"),
    };
}
