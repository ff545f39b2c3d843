// Stand-in for Telerik UI for MAUI (not served here): the value converters and template/style selectors that the
// theme dictionaries use, each doing what its name says.
using System.Collections;
using System.Globalization;

namespace Telerik.Maui.Controls
{
    /// <summary>Adds Operand to a number (Plus1Converter, Minus1Converter).</summary>
    public class ArithmeticConverter : IValueConverter
    {
        public static ArithmeticConverter Plus1Converter { get; } = new() { Operand = 1 };
        public static ArithmeticConverter Minus1Converter { get; } = new() { Operand = -1 };
        public double Operand { get; set; }

        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => Add(value, Operand);
        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => Add(value, -Operand);
        static object? Add(object? value, double operand) => value switch
        {
            int i => i + (int)operand,
            null => null,
            _ => System.Convert.ToDouble(value, CultureInfo.InvariantCulture) + operand,
        };
    }

    public class ColorToRadBrushConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is Color c ? new SolidColorBrush(c) : null;
        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => (value as SolidColorBrush)?.Color;
    }

    /// <summary>CornerRadius to the Thickness form of a border's corners (TopLeft, TopRight, BottomRight, BottomLeft).</summary>
    public class CornerRadiusToThicknessConverter : IValueConverter
    {
        public static CornerRadiusToThicknessConverter Instance { get; } = new();
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
            => value is CornerRadius r ? new Thickness(r.TopLeft, r.TopRight, r.BottomRight, r.BottomLeft) : value;
        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
            => value is Thickness t ? new CornerRadius(t.Left, t.Top, t.Bottom, t.Right) : value;
    }

    public class InvertedBooleanConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is bool b ? !b : value;
        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => value is bool b ? !b : value;
    }

    public class DictionaryConverterItem : BindableObject
    {
        public static readonly BindableProperty KeyProperty = Bp.Of<DictionaryConverterItem, object?>(nameof(Key));
        public object? Key { get => GetValue(KeyProperty); set => SetValue(KeyProperty, value); }
        public object? Value { get; set; }
    }

    /// <summary>Looks the value up among the items' keys (by equality or by text); FallbackValue when none matches.</summary>
    [ContentProperty(nameof(Dictionary))]
    public class DictionaryConverter : IValueConverter
    {
        public IList<DictionaryConverterItem> Dictionary { get; } = new List<DictionaryConverterItem>();
        public object? FallbackValue { get; set; }

        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            foreach (var item in Dictionary)
                if (Equals(item.Key, value) || (item.Key is not null && value is not null && item.Key.ToString() == value.ToString())) return item.Value;
            return FallbackValue;
        }
        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
            => Dictionary.FirstOrDefault(i => Equals(i.Value, value))?.Key;
    }
}

namespace Telerik.Maui.Controls.DataPager
{
    /// <summary>A count n to the list 1..n (the page numbers).</summary>
    public class CountToListConverter : IValueConverter
    {
        public static CountToListConverter Instance { get; } = new();
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
            => Enumerable.Range(1, Math.Max(0, System.Convert.ToInt32(value ?? 0, CultureInfo.InvariantCulture))).ToList();
        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => (value as ICollection)?.Count;
    }
}

namespace Telerik.Maui.Controls.Expander
{
    /// <summary>Indicator location to the header grid's column: End is the last column (2), anything else the first.</summary>
    public class ExpandCollapseIndicatorLocationToGridColumnConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value?.ToString() == "End" ? 2 : 0;
        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    public class InverseThicknessConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
            => value is Thickness t ? new Thickness(-t.Left, -t.Top, -t.Right, -t.Bottom) : value;
        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => Convert(value, targetType, parameter, culture);
    }
}

namespace Telerik.Maui.Controls.PromptInput
{
    /// <summary>A byte count as text: B, KB, MB, GB.</summary>
    public class HumanReadableFileSizeConverter : IValueConverter
    {
        public static HumanReadableFileSizeConverter Instance { get; } = new();
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            if (value is null) return null;
            double size = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
            string[] units = ["B", "KB", "MB", "GB", "TB"];
            int u = 0;
            while (size >= 1024 && u < units.Length - 1) { size /= 1024; u++; }
            return u == 0 ? $"{size:0} {units[u]}" : string.Format(culture, "{0:0.#} {1}", size, units[u]);
        }
        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    public class PromptInputFileExtensionToImageSourceConverterItem
    {
        /// <summary>Extensions this image stands for, separated by commas, semicolons or spaces (with or without the dot).</summary>
        public string? FileExtensions { get; set; }
        public ImageSource? ImageSource { get; set; }
    }

    /// <summary>A file name or extension to the image of the item that lists its extension; FallbackValue otherwise.</summary>
    [ContentProperty(nameof(Dictionary))]
    public class PromptInputFileExtensionToImageSourceConverter : IValueConverter
    {
        public IList<PromptInputFileExtensionToImageSourceConverterItem> Dictionary { get; } = new List<PromptInputFileExtensionToImageSourceConverterItem>();
        public ImageSource? FallbackValue { get; set; }

        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            var text = value?.ToString() ?? string.Empty;
            var ext = (Path.GetExtension(text) is { Length: > 0 } e ? e : text).TrimStart('.');
            foreach (var item in Dictionary)
                if ((item.FileExtensions ?? string.Empty).Split([',', ';', ' '], StringSplitOptions.RemoveEmptyEntries)
                    .Any(x => string.Equals(x.TrimStart('.'), ext, StringComparison.OrdinalIgnoreCase))) return item.ImageSource;
            return FallbackValue;
        }
        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}

namespace Telerik.Maui.Controls.AIPrompt
{
    /// <summary>GroupTemplate for an item that holds further commands (a collection), CommandTemplate otherwise.</summary>
    public class AIPromptCommandTemplateSelector : DataTemplateSelector
    {
        public DataTemplate? CommandTemplate { get; set; }
        public DataTemplate? GroupTemplate { get; set; }
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
            => (item is IEnumerable and not string ? GroupTemplate : CommandTemplate)!;
    }
}

namespace Telerik.Maui.Controls
{
    /// <summary>NullTemplate for no colour, WhiteTemplate for white, ItemTemplate for any other colour.</summary>
    public class RichTextEditorColorPickerItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate? ItemTemplate { get; set; }
        public DataTemplate? NullTemplate { get; set; }
        public DataTemplate? WhiteTemplate { get; set; }
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
            => (item is null ? NullTemplate : item is Color c && c.ToArgbHex() == Colors.White.ToArgbHex() ? WhiteTemplate : ItemTemplate)!;
    }
}

namespace Telerik.Maui.Controls.Calendar
{
    /// <summary>The styles a calendar gives its day cells by state.</summary>
    public class CalendarStyleSelector
    {
        public Style? NormalLabelStyle { get; set; }
        public Style? DisabledLabelStyle { get; set; }
        public Style? OutOfScopeLabelStyle { get; set; }
        public Style? MouseOverBorderStyle { get; set; }
        public Style? SelectedBorderStyle { get; set; }
        public Style? SelectedMouseOverBorderStyle { get; set; }
        public Style? FirstInRangeBorderStyle { get; set; }
        public Style? FirstInRangeMouseOverBorderStyle { get; set; }
        public Style? MiddleInRangeBorderStyle { get; set; }
        public Style? MiddleInRangeMouseOverBorderStyle { get; set; }
        public Style? LastInRangeBorderStyle { get; set; }
        public Style? LastInRangeMouseOverBorderStyle { get; set; }
        public Style? TodayBorderStyle { get; set; }
        public Style? TodayMouseOverBorderStyle { get; set; }
        public Style? TodaySelectedBorderStyle { get; set; }
        public Style? TodaySelectedMouseOverBorderStyle { get; set; }
        public Style? TodayFirstInRangeBorderStyle { get; set; }
        public Style? TodayFirstInRangeMouseOverBorderStyle { get; set; }
        public Style? TodayMiddleInRangeBorderStyle { get; set; }
        public Style? TodayMiddleInRangeMouseOverBorderStyle { get; set; }
        public Style? TodayLastInRangeBorderStyle { get; set; }
        public Style? TodayLastInRangeMouseOverBorderStyle { get; set; }
    }
}
