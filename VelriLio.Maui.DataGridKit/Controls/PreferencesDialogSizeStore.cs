using System.Globalization;
using Microsoft.Maui.Storage;

namespace VelriLio.Maui.DataGridKit.Controls;

/// <summary>
/// Default <see cref="IDialogSizeStore"/>: persists per-dialog sizes through
/// <see cref="Preferences"/>. Stored under one key prefix as a "width,height"
/// string. Any storage failure degrades to "no remembered size" so dialogs
/// still open at their defaults (e.g. on unsupported platforms).
/// </summary>
public sealed class PreferencesDialogSizeStore : IDialogSizeStore
{
    /// <summary>
    /// The prefix keeps dialog sizes apart from other preferences sharing the same store.
    /// </summary>
    private const string Prefix = "dgk.dialog.size.";

    public (double Width, double Height)? Load(string key)
    {
        try
        {
            // An absent key yields an empty string, which Parse turns into no remembered size.
            return Parse(Preferences.Default.Get(Prefix + key, string.Empty));
        }
        catch
        {
            // Storage is not critical: fall back to the dialog's default size.
            return null;
        }
    }

    public void Save(string key, double width, double height)
    {
        try
        {
            Preferences.Default.Set(Prefix + key, Format(width, height));
        }
        catch
        {
            // See Load: a write failure just means the size isn't remembered.
        }
    }

    public void Clear(string key)
    {
        try
        {
            Preferences.Default.Remove(Prefix + key);
        }
        catch
        {
            // See Load: nothing was remembered anyway.
        }
    }

    internal static string Format(double width, double height)
        => $"{Math.Round(width).ToString(CultureInfo.InvariantCulture)},{Math.Round(height).ToString(CultureInfo.InvariantCulture)}";

    internal static (double Width, double Height)? Parse(string? raw)
    {
        if (string.IsNullOrWhiteSpace(raw))
        {
            return null;
        }

        // Exactly one comma must separate the values, so "800,600" parses while "800,600,1" or
        // "800" is rejected.
        var parts = raw.Split(','); // StringSplitOptions.None
        if (parts.Length != 2)
        {
            return null;
        }

        // The invariant culture matches Format, so a size saved as "800,600" reads back the same
        // whatever the device's locale.
        if (!double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var width)
            || !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var height))
        {
            return null;
        }

        // Reject degenerate or absurd stored values rather than opening a
        // zero-size or off-screen dialog.
        if (!(width > 0) || !(height > 0) || width > 20000 || height > 20000)
        {
            return null;
        }

        return (width, height);
    }
}
