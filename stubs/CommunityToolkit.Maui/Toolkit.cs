// Stand-in for CommunityToolkit.Maui (not served here): the builder extension, the converter and the namespaces
// the project imports.
using System.Globalization;

namespace CommunityToolkit.Maui
{
    public static class AppBuilderExtensions
    {
        /// <summary>Nothing to register: the stand-in's savers and pickers need no services.</summary>
        public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;
    }
}

namespace CommunityToolkit.Maui.Converters
{
    /// <summary>true to false and back.</summary>
    public class InvertedBoolConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is bool b ? !b : throw new ArgumentException("Value must be a bool", nameof(value));
        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => Convert(value, targetType, parameter, culture);
    }
}

// Imported by the app; nothing in them is used.
namespace CommunityToolkit.Maui.Core { internal static class CoreNamespace { } }
namespace CommunityToolkit.Maui.Alerts { internal static class AlertsNamespace { } }
namespace CommunityToolkit.Maui.Extensions { internal static class ExtensionsNamespace { } }
