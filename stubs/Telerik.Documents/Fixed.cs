// Stand-in for Telerik Document Processing (fixed/PDF model): only the members the project calls.
// Drawing calls are recorded on the page; PdfFormatProvider replays them onto PdfSharpCore pages.
// Units are PDF points with a top-left origin, as the callers lay out their pages.
using PdfSharpCore.Drawing;
using PdfSharpCore.Fonts;
using PdfSharpCore.Pdf;
using Telerik.Documents.Extensibility;
using Telerik.Documents.Fixed.Model;
using Telerik.Documents.Fixed.Model.ColorSpaces;
using Telerik.Documents.Fixed.Model.Fonts;
using Telerik.Documents.Fixed.Model.Graphics;

namespace Telerik.Documents.Fixed.Model
{
    public sealed class RadFixedDocument
    {
        public IList<RadFixedPage> Pages { get; } = new List<RadFixedPage>();
    }

    public sealed class RadFixedPage
    {
        /// <summary>
        /// Sizes and positions here are PDF points, so 612 by 792 is US Letter, whereas Telerik's
        /// fixed model measures in device-independent pixels of 1/96 inch; the same numbers give a
        /// page and drawings a third larger here than with Telerik.
        /// </summary>
        public Telerik.Documents.Primitives.Size Size { get; set; } = new(612, 792);
        internal List<Action<XGraphics>> Content { get; } = new();
    }
}

namespace Telerik.Documents.Fixed.Model.ColorSpaces
{
    public sealed class RgbColor
    {
        public RgbColor(byte r, byte g, byte b) : this(255, r, g, b) { }
        public RgbColor(byte a, byte r, byte g, byte b) { A = a; R = r; G = g; B = b; }
        internal byte A { get; }
        internal byte R { get; }
        internal byte G { get; }
        internal byte B { get; }
        internal XColor ToXColor() => XColor.FromArgb(A, R, G, B);
    }
}

namespace Telerik.Documents.Fixed.Model.Fonts
{
    public sealed class FontBase
    {
        internal FontBase(string name, bool isBold) { Name = name; IsBold = isBold; }
        internal string Name { get; }
        internal bool IsBold { get; }
    }

    /// <summary>
    /// Only Helvetica and its bold face exist here, whereas Telerik's FontsRepository also offers
    /// the other standard PDF fonts such as Times and Courier.
    /// </summary>
    public static class FontsRepository
    {
        public static FontBase Helvetica { get; } = new("Helvetica", false);
        public static FontBase HelveticaBold { get; } = new("Helvetica", true);
    }
}

namespace Telerik.Documents.Fixed.Model.Graphics
{
    public enum SweepDirection { Counterclockwise, Clockwise }

    public abstract class PathSegment
    {
        public Telerik.Documents.Primitives.Point Point { get; set; }
    }

    public sealed class LineSegment : PathSegment { }

    public sealed class ArcSegment : PathSegment
    {
        public double RadiusX { get; set; }
        public double RadiusY { get; set; }
        public bool IsLargeArc { get; set; }
        public SweepDirection SweepDirection { get; set; }
    }

    public sealed class PathFigure
    {
        public Telerik.Documents.Primitives.Point StartPoint { get; set; }
        public bool IsClosed { get; set; }
        public List<PathSegment> Segments { get; } = new();
    }

    public sealed class PathGeometry
    {
        public List<PathFigure> Figures { get; } = new();
    }
}

namespace Telerik.Documents.Fixed.Model.Editing
{
    public sealed class SimplePosition
    {
        internal double X { get; private set; }
        internal double Y { get; private set; }
        public void Translate(double x, double y) { X = x; Y = y; }
    }

    public sealed class TextProperties
    {
        public FontBase Font { get; set; } = FontsRepository.Helvetica;
        public double FontSize { get; set; } = 12;
    }

    public sealed class GraphicProperties
    {
        public RgbColor FillColor { get; set; } = new(0, 0, 0);
        public RgbColor StrokeColor { get; set; } = new(0, 0, 0);
        public double StrokeThickness { get; set; } = 1;
    }

    /// <summary>Draws at <see cref="Position"/> with the current text and graphic properties.</summary>
    public sealed class FixedContentEditor
    {
        private readonly RadFixedPage _page;

        public FixedContentEditor(RadFixedPage page) { _page = page; }

        public SimplePosition Position { get; } = new();
        public TextProperties TextProperties { get; } = new();
        public GraphicProperties GraphicProperties { get; } = new();

        public void DrawText(string text)
        {
            var (x, y, name, bold, size) = (Position.X, Position.Y, TextProperties.Font.Name, TextProperties.Font.IsBold, TextProperties.FontSize);
            var brush = new XSolidBrush(GraphicProperties.FillColor.ToXColor());
            _page.Content.Add(g => g.DrawString(text, new XFont(name, size, bold ? XFontStyle.Bold : XFontStyle.Regular,
                new XPdfFontOptions(PdfFontEncoding.WinAnsi)), brush, x, y, XStringFormats.TopLeft));
        }

        public void DrawRectangle(Telerik.Documents.Primitives.Rect rect)
        {
            var (x, y, pen, brush) = (Position.X + rect.X, Position.Y + rect.Y, Pen(), Brush());
            if (pen != null || brush != null)
                _page.Content.Add(g => g.DrawRectangle(pen, brush, x, y, rect.Width, rect.Height));
        }

        public void DrawLine(Telerik.Documents.Primitives.Point point1, Telerik.Documents.Primitives.Point point2)
        {
            var (x, y, pen) = (Position.X, Position.Y, new XPen(GraphicProperties.StrokeColor.ToXColor(), GraphicProperties.StrokeThickness));
            _page.Content.Add(g => g.DrawLine(pen, x + point1.X, y + point1.Y, x + point2.X, y + point2.Y));
        }

        public void DrawEllipse(Telerik.Documents.Primitives.Point center, double radiusX, double radiusY)
        {
            var (x, y, pen, brush) = (Position.X + center.X - radiusX, Position.Y + center.Y - radiusY, Pen(), Brush());
            if (pen != null || brush != null)
                _page.Content.Add(g => g.DrawEllipse(pen, brush, x, y, 2 * radiusX, 2 * radiusY));
        }

        public void DrawPath(PathGeometry geometry)
        {
            var (x, y, pen, brush) = (Position.X, Position.Y, Pen(), Brush());
            var path = new XGraphicsPath();
            foreach (var figure in geometry.Figures)
            {
                path.StartFigure();
                var current = new XPoint(x + figure.StartPoint.X, y + figure.StartPoint.Y);
                foreach (var segment in figure.Segments)
                {
                    var next = new XPoint(x + segment.Point.X, y + segment.Point.Y);
                    if (segment is ArcSegment arc)
                        path.AddArc(current, next, ArcSize(current, next, arc), 0, arc.IsLargeArc,
                            arc.SweepDirection == SweepDirection.Clockwise ? XSweepDirection.Clockwise : XSweepDirection.Counterclockwise);
                    else
                        path.AddLine(current, next);
                    current = next;
                }
                if (figure.IsClosed)
                    path.CloseFigure();
            }
            if (pen != null || brush != null)
                _page.Content.Add(g => g.DrawPath(pen, brush, path));
        }

        /// <summary>
        /// Radii too small to join the two points (a half circle, give or take rounding) are scaled
        /// up until they do, as SVG and XAML arcs do; PdfSharpCore would draw nothing for them.
        /// </summary>
        private static XSize ArcSize(XPoint from, XPoint to, ArcSegment arc)
        {
            double dx = (from.X - to.X) / 2, dy = (from.Y - to.Y) / 2;
            var scale = Math.Sqrt(dx * dx / (arc.RadiusX * arc.RadiusX) + dy * dy / (arc.RadiusY * arc.RadiusY));
            return scale < 1 - 1e-9 ? new XSize(arc.RadiusX, arc.RadiusY) : new XSize(arc.RadiusX * scale * (1 + 1e-9), arc.RadiusY * scale * (1 + 1e-9));
        }

        private XPen? Pen() => GraphicProperties.StrokeThickness > 0 ? new XPen(GraphicProperties.StrokeColor.ToXColor(), GraphicProperties.StrokeThickness) : null;
        /// <summary>
        /// Fill and stroke are switched on by fill alpha above zero and stroke thickness above
        /// zero, whereas Telerik's GraphicProperties has separate IsFilled and IsStroked flags for
        /// that.
        /// </summary>
        private XBrush? Brush() => GraphicProperties.FillColor.A > 0 ? new XSolidBrush(GraphicProperties.FillColor.ToXColor()) : null;
    }
}

namespace Telerik.Documents.Extensibility
{
    /// <summary>Font request handed to <see cref="FontsProviderBase.GetFontData"/>.</summary>
    public sealed class FontProperties
    {
        /// <summary>
        /// Only boldness is carried, whereas Telerik's FontProperties also gives the family name
        /// and style, so a provider here cannot tell fonts apart by family or italics.
        /// </summary>
        public FontProperties(bool isBold) { IsBold = isBold; }
        public bool IsBold { get; }
    }

    /// <summary>Supplies the TrueType data of the fonts a PDF export draws with.</summary>
    public abstract class FontsProviderBase
    {
        public abstract byte[]? GetFontData(FontProperties fontProperties);
    }

    public static class FixedExtensibilityManager
    {
        public static FontsProviderBase? FontsProvider { get; set; }
    }
}

namespace Telerik.Documents.Fixed.FormatProviders.Pdf
{
    public sealed class PdfFormatProvider
    {
        static PdfFormatProvider() { GlobalFontSettings.FontResolver = new ProviderFontResolver(); }

        /// <summary>Writes the document as PDF; a <paramref name="timeout"/> of null means no limit.</summary>
        public void Export(RadFixedDocument document, Stream output, TimeSpan? timeout)
        {
            using var cts = timeout is { } t ? new CancellationTokenSource(t) : new CancellationTokenSource();
            using var pdf = new PdfDocument();
            foreach (var page in document.Pages)
            {
                cts.Token.ThrowIfCancellationRequested();
                var pdfPage = pdf.AddPage();
                pdfPage.Width = XUnit.FromPoint(page.Size.Width);
                pdfPage.Height = XUnit.FromPoint(page.Size.Height);
                using var g = XGraphics.FromPdfPage(pdfPage);
                foreach (var draw in page.Content)
                    draw(g);
            }
            pdf.Save(output, false);
        }

        /// <summary>Resolves every font through <see cref="FixedExtensibilityManager.FontsProvider"/>.</summary>
        private sealed class ProviderFontResolver : IFontResolver
        {
            public string DefaultFontName => "Helvetica";

            public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic) =>
                new(familyName + (isBold ? "|Bold" : ""));

            public byte[] GetFont(string faceName)
            {
                return FixedExtensibilityManager.FontsProvider?.GetFontData(new FontProperties(faceName.EndsWith("|Bold")))
                    ?? throw new InvalidOperationException("No font data for " + faceName + "; set FixedExtensibilityManager.FontsProvider.");
            }
        }
    }
}
