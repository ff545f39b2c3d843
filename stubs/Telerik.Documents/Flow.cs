// Stand-in for Telerik Document Processing (flow/DOCX model): only the members the project calls.
// DocxFormatProvider writes the model with DocumentFormat.OpenXml. Sizes and spacings are in points.
using DocumentFormat.OpenXml.Packaging;
using Telerik.Documents.Common.Model;
using Telerik.Documents.Flow.Model;
using Telerik.Documents.Flow.Model.Styles;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Telerik.Documents.Flow.Model.Styles
{
    public enum Alignment { Left, Center }

    public sealed class StyleProperty<T>
    {
        private T _localValue = default!;
        internal bool HasLocalValue { get; private set; }
        public T LocalValue { get => _localValue; set { _localValue = value; HasLocalValue = true; } }
    }

    public sealed class CharacterProperties
    {
        public StyleProperty<ThemableFontFamily> FontFamily { get; } = new();
        public StyleProperty<double> FontSize { get; } = new();
        public StyleProperty<ThemableColor> ForegroundColor { get; } = new();
    }

    public sealed class ParagraphProperties
    {
        public StyleProperty<double> SpacingBefore { get; } = new();
        public StyleProperty<double> SpacingAfter { get; } = new();
        public StyleProperty<bool> PageBreakBefore { get; } = new();
        public StyleProperty<Alignment> TextAlignment { get; } = new();
    }

    public sealed class DocumentDefaultStyle
    {
        public CharacterProperties CharacterProperties { get; } = new();
    }

    public static class BuiltInStyleNames
    {
        public const string StrongStyleId = "Strong";
    }

    /// <summary>The styles a document defines; a run's StyleId only takes effect for a style added here.</summary>
    public sealed class StyleRepository
    {
        internal HashSet<string> StyleIds { get; } = new();
        public void AddBuiltInStyle(string styleId) => StyleIds.Add(styleId);
    }
}

namespace Telerik.Documents.Flow.Model
{
    /// <summary>
    /// Only Percent exists here, and the TableWidthUnit constructor ignores its type argument, so
    /// every width becomes a percentage; Telerik's TableWidthUnitType also has Auto and Fixed
    /// widths.
    /// </summary>
    public enum TableWidthUnitType { Percent }

    public sealed class TableWidthUnit
    {
        /// <summary>Only percentages are written.</summary>
        public TableWidthUnit(TableWidthUnitType type, double value) { Value = value; }
        internal double Value { get; }
    }

    public sealed class Shading
    {
        public ThemableColor? BackgroundColor { get; set; }
    }

    public sealed class RadFlowDocument
    {
        public SectionCollection Sections { get; } = new();
        public DocumentDefaultStyle DefaultStyle { get; } = new();
        public StyleRepository StyleRepository { get; } = new();
    }

    public sealed class SectionCollection : List<Section>
    {
        public Section AddSection() { var s = new Section(); Add(s); return s; }
    }

    public sealed class Section
    {
        public BlockCollection Blocks { get; } = new();
    }

    public abstract class BlockBase { }

    public sealed class BlockCollection : List<BlockBase>
    {
        public Paragraph AddParagraph() { var p = new Paragraph(); Add(p); return p; }
        public Table AddTable() { var t = new Table(); Add(t); return t; }
    }

    public sealed class Paragraph : BlockBase
    {
        public InlineCollection Inlines { get; } = new();
        public ParagraphProperties Properties { get; } = new();
        public Shading Shading { get; } = new();
    }

    public sealed class InlineCollection : List<Run>
    {
        public Run AddRun(string text) { var r = new Run { Text = text }; Add(r); return r; }
    }

    public sealed class Run
    {
        public string Text { get; set; } = string.Empty;
        public string? StyleId { get; set; }
        public CharacterProperties Properties { get; } = new();
    }

    public sealed class Table : BlockBase
    {
        public TableRowCollection Rows { get; } = new();
        public TableWidthUnit? PreferredWidth { get; set; }
    }

    public sealed class TableRowCollection : List<TableRow>
    {
        public TableRow AddTableRow() { var r = new TableRow(); Add(r); return r; }
    }

    public sealed class TableRow
    {
        public TableCellCollection Cells { get; } = new();
    }

    public sealed class TableCellCollection : List<TableCell>
    {
        public TableCell AddTableCell() { var c = new TableCell(); Add(c); return c; }
    }

    public sealed class TableCell
    {
        public BlockCollection Blocks { get; } = new();
        public Shading Shading { get; } = new();
        public TableWidthUnit? PreferredWidth { get; set; }
    }
}

namespace Telerik.Documents.Flow.FormatProviders.Docx
{
    public sealed class DocxFormatProvider
    {
        /// <summary>Writes the document as DOCX; a <paramref name="timeout"/> of null means no limit.</summary>
        public void Export(RadFlowDocument document, Stream output, TimeSpan? timeout)
        {
            using var cts = timeout is { } t ? new CancellationTokenSource(t) : new CancellationTokenSource();
            using var word = WordprocessingDocument.Create(output, DocumentFormat.OpenXml.WordprocessingDocumentType.Document);
            var main = word.AddMainDocumentPart();
            var styles = new W.Styles(new W.DocDefaults(new W.RunPropertiesDefault(
                new W.RunPropertiesBaseStyle(RunProps(document.DefaultStyle.CharacterProperties, null).ChildElements.Select(e => e.CloneNode(true))))));
            // Only Strong gets a style definition here (bold). Any other id added to
            // StyleRepository is still written as the run's style, but with no definition behind
            // it, whereas Telerik writes each built-in style that was added.
            if (document.StyleRepository.StyleIds.Contains(BuiltInStyleNames.StrongStyleId))
                styles.Append(new W.Style(new W.StyleName { Val = "Strong" }, new W.StyleRunProperties(new W.Bold()))
                    { Type = W.StyleValues.Character, StyleId = BuiltInStyleNames.StrongStyleId });
            main.AddNewPart<StyleDefinitionsPart>().Styles = styles;

            var body = new W.Body();
            // The blocks of every section go into one body with no section breaks or section
            // properties, so several sections merge into one; Telerik writes each section with its
            // own page settings.
            foreach (var block in document.Sections.SelectMany(s => s.Blocks))
            {
                cts.Token.ThrowIfCancellationRequested();
                body.Append(ToOpenXml(block));
            }
            main.Document = new W.Document(body);
        }

        private static DocumentFormat.OpenXml.OpenXmlElement ToOpenXml(BlockBase block)
        {
            if (block is Paragraph p)
            {
                var pp = new W.ParagraphProperties();
                if (p.Properties.PageBreakBefore.HasLocalValue) pp.Append(new W.PageBreakBefore { Val = p.Properties.PageBreakBefore.LocalValue });
                if (p.Shading.BackgroundColor is { } bg) pp.Append(Shade(bg));
                var spacing = new W.SpacingBetweenLines();
                // Spacings are taken as points here (20 twips each, so 6 gives 120). Telerik's
                // flow model measures spacing in device-independent pixels, 1/96 inch.
                if (p.Properties.SpacingBefore.HasLocalValue) spacing.Before = Twips(p.Properties.SpacingBefore.LocalValue);
                if (p.Properties.SpacingAfter.HasLocalValue) spacing.After = Twips(p.Properties.SpacingAfter.LocalValue);
                if (spacing.HasAttributes) pp.Append(spacing);
                if (p.Properties.TextAlignment.HasLocalValue)
                    pp.Append(new W.Justification { Val = p.Properties.TextAlignment.LocalValue == Alignment.Center ? W.JustificationValues.Center : W.JustificationValues.Left });
                var para = new W.Paragraph(pp);
                foreach (var run in p.Inlines)
                {
                    var r = new W.Run(RunProps(run.Properties, run.StyleId));
                    var lines = run.Text.Replace("\r\n", "\n").Split('\n');
                    for (var i = 0; i < lines.Length; i++)
                    {
                        if (i > 0) r.Append(new W.Break());
                        r.Append(new W.Text(lines[i]) { Space = DocumentFormat.OpenXml.SpaceProcessingModeValues.Preserve });
                    }
                    para.Append(r);
                }
                return para;
            }

            var table = (Table)block;
            var tblPr = new W.TableProperties();
            if (table.PreferredWidth is { } tw) tblPr.Append(new W.TableWidth { Type = W.TableWidthUnitValues.Pct, Width = Pct(tw) });
            var result = new W.Table(tblPr, new W.TableGrid(Enumerable.Range(0, table.Rows.Count == 0 ? 0 : table.Rows.Max(r => r.Cells.Count)).Select(_ => new W.GridColumn())));
            foreach (var row in table.Rows)
            {
                var tr = new W.TableRow();
                foreach (var cell in row.Cells)
                {
                    var tcPr = new W.TableCellProperties();
                    if (cell.PreferredWidth is { } cw) tcPr.Append(new W.TableCellWidth { Type = W.TableWidthUnitValues.Pct, Width = Pct(cw) });
                    if (cell.Shading.BackgroundColor is { } bg) tcPr.Append(Shade(bg));
                    tr.Append(new W.TableCell(new[] { (DocumentFormat.OpenXml.OpenXmlElement)tcPr }.Concat(cell.Blocks.Select(ToOpenXml))));
                }
                result.Append(tr);
            }
            return result;
        }

        private static W.RunProperties RunProps(CharacterProperties props, string? styleId)
        {
            var rp = new W.RunProperties();
            if (styleId != null) rp.Append(new W.RunStyle { Val = styleId });
            if (props.FontFamily.HasLocalValue)
                rp.Append(new W.RunFonts { Ascii = props.FontFamily.LocalValue.FamilyName, HighAnsi = props.FontFamily.LocalValue.FamilyName, ComplexScript = props.FontFamily.LocalValue.FamilyName });
            if (props.ForegroundColor.HasLocalValue) rp.Append(new W.Color { Val = props.ForegroundColor.LocalValue.Hex });
            // The size is taken as points and doubled into OOXML half-points, so 12 gives 24.
            // Telerik's flow model measures font size in device-independent pixels, where 12 is 9
            // points.
            if (props.FontSize.HasLocalValue) rp.Append(new W.FontSize { Val = ((int)Math.Round(props.FontSize.LocalValue * 2)).ToString() });
            return rp;
        }

        private static W.Shading Shade(ThemableColor color) => new() { Val = W.ShadingPatternValues.Clear, Color = "auto", Fill = color.Hex };
        private static string Twips(double points) => ((int)Math.Round(points * 20)).ToString();
        private static string Pct(TableWidthUnit unit) => ((int)Math.Round(unit.Value * 50)).ToString();
    }
}
