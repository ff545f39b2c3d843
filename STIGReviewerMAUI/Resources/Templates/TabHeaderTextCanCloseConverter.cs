using System.Globalization;
using Microsoft.Maui.Controls;

namespace STIGreviewerMAUI.Resources.Templates;

/// <summary>
/// A checklist tab can be closed; the "Checklists" tab always stays.
/// </summary>
public class TabHeaderTextCanCloseConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => !string.Equals(value as string, "Checklists", StringComparison.OrdinalIgnoreCase);

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
}
