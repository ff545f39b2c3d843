using System.Globalization;

namespace STIGreviewerMAUI.Converters;

/// <summary>
/// The text colour that reads on a classification's banner colour (ClassificationToBackgroundConverter);
/// other values keep the control's own colour.
/// </summary>
public class ClassificationToForegroundConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        (value as string)?.Trim().ToUpperInvariant() switch
        {
            "UNCLASSIFIED" or "CUI" or "CONFIDENTIAL" or "SECRET" => Colors.White,
            "TOP SECRET" => Colors.Black,
            _ => null,
        };

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
}
