// Stand-in for Telerik Document Processing (shared types): only the members the project calls.

namespace Telerik.Documents.Primitives
{
    public struct Point
    {
        public Point(double x, double y) { X = x; Y = y; }
        public double X { get; set; }
        public double Y { get; set; }
    }

    public struct Rect
    {
        public Rect(double x, double y, double width, double height) { X = x; Y = y; Width = width; Height = height; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    public struct Size
    {
        public Size(double width, double height) { Width = width; Height = height; }
        public double Width { get; set; }
        public double Height { get; set; }
    }
}

namespace Telerik.Documents.Media
{
    public struct Color
    {
        internal byte A { get; private set; }
        internal byte R { get; private set; }
        internal byte G { get; private set; }
        internal byte B { get; private set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b) => new() { A = a, R = r, G = g, B = b };
    }
}

namespace Telerik.Documents.Common.Model
{
    public sealed class ThemableColor
    {
        public ThemableColor(Telerik.Documents.Media.Color color) { LocalValue = color; }
        internal Telerik.Documents.Media.Color LocalValue { get; }
        internal string Hex => $"{LocalValue.R:X2}{LocalValue.G:X2}{LocalValue.B:X2}";
    }

    public sealed class ThemableFontFamily
    {
        public ThemableFontFamily(string familyName) { FamilyName = familyName; }
        internal string FamilyName { get; }
    }
}
