using System.Globalization;

namespace STIGreviewerMAUI.Converters;

/// <summary>
/// A finding's severity (CAT I/II/III or high/medium/low, an override shown as "CAT III (CAT I)"
/// counts by its first part) to its badge colour; other values get grey.
/// </summary>
public class SeverityToColorConverter : IValueConverter
{
    internal static int Category(object? value)
    {
        var words = (value as string ?? string.Empty).Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var key = words.Length > 1 && words[0].Equals("CAT", StringComparison.OrdinalIgnoreCase) ? words[1] : words.FirstOrDefault() ?? string.Empty;
        return key.ToUpperInvariant() switch
        {
            "I" or "HIGH" => 1,
            "II" or "MEDIUM" => 2,
            "III" or "LOW" => 3,
            _ => 0,
        };
    }

    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => Category(value) switch
    {
        1 => Color.FromArgb("#C8102E"),
        2 => Color.FromArgb("#E87722"),
        3 => Color.FromArgb("#F2C500"),
        _ => Colors.Gray,
    };

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
}

/// <summary>Text that reads on the severity badge: black on the CAT III yellow, white otherwise.</summary>
public class SeverityToTextColorConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        SeverityToColorConverter.Category(value) == 3 ? Colors.Black : Colors.White;

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
}

/// <summary>An empty or blank string to null (a tooltip with no text shows none).</summary>
public class EmptyToNullConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        value is string s && string.IsNullOrWhiteSpace(s) ? null : value;

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => value;
}

/// <summary>A count to "has any": true above zero.</summary>
public class IntToBoolConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is int n && n > 0;

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
}
