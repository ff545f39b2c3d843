using System.IO;
using System.Linq;
using Telerik.Documents.Extensibility;

namespace VelriLio.Core.Services;

/// <summary>
/// Supplies the PDF export's fonts (Helvetica and Helvetica Bold) from a sans-serif TrueType font
/// installed on the machine: Liberation Sans, DejaVu Sans or Arial, the first one found.
/// </summary>
public sealed class PdfFontsProvider : FontsProviderBase
{
    private static readonly string[] RegularFonts =
    {
        "/usr/share/fonts/truetype/liberation/LiberationSans-Regular.ttf",
        "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf",
        "/System/Library/Fonts/Supplemental/Arial.ttf",
        @"C:\Windows\Fonts\arial.ttf",
    };

    private static readonly string[] BoldFonts =
    {
        "/usr/share/fonts/truetype/liberation/LiberationSans-Bold.ttf",
        "/usr/share/fonts/truetype/dejavu/DejaVuSans-Bold.ttf",
        "/System/Library/Fonts/Supplemental/Arial Bold.ttf",
        @"C:\Windows\Fonts\arialbd.ttf",
    };

    public override byte[]? GetFontData(FontProperties fontProperties)
    {
        var path = (fontProperties.IsBold ? BoldFonts : RegularFonts).FirstOrDefault(File.Exists);
        return path is null ? null : File.ReadAllBytes(path);
    }
}
