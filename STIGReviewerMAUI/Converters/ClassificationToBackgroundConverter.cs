using System.Globalization;

namespace STIGreviewerMAUI.Converters;

/// <summary>
/// A classification marking to its banner colour (US marking colours); other values get no colour.
/// </summary>
public class ClassificationToBackgroundConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        (value as string)?.Trim().ToUpperInvariant() switch
        {
            "UNCLASSIFIED" => Color.FromArgb("#007A33"),
            "CUI" => Color.FromArgb("#502B85"),
            "CONFIDENTIAL" => Color.FromArgb("#0033A0"),
            "SECRET" => Color.FromArgb("#C8102E"),
            "TOP SECRET" => Color.FromArgb("#FF8C00"),
            _ => Colors.Transparent,
        };

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
}
