/*
 * Builds a Word (DOCX) report from a checklist report model with the Telerik flow document model
 * and returns the file as bytes. CreateNarrativeDocxAsync sets document-wide defaults, then writes
 * everything into one section: an executive summary with a banner, score cards and two text bar
 * charts, then a page break, then a narrative with a host table and one block per finding. Every
 * helper appends paragraphs or tables to the end of that shared section, so the order of calls is
 * the order on the page. Tables come from CreateTable, which gives each cell one empty paragraph
 * that SetCell and the bar chart then write into. Each finding's status goes through DisplayStatus
 * before it is counted, colored or printed.
 */
using System.IO;
using VelriLio.Core.Services;
using Telerik.Documents.Common.Model;
using Telerik.Documents.Flow.FormatProviders.Docx;
using Telerik.Documents.Flow.Model;
using Telerik.Documents.Flow.Model.Styles;

namespace VelriLio.Core.Services;

public sealed class TelerikChecklistWordExportService : IChecklistWordExportService
{
    /// <summary>
    /// Set on the default style and again on every run that AddRun, SetCell and the bar chart
    /// create.
    /// </summary>
    private const string DefaultFont = "Calibri";

    // --- Color palette ---
    private static readonly ThemableColor ColorOpen = Rgb(192, 40, 40);
    private static readonly ThemableColor ColorNotAFinding = Rgb(46, 139, 87);
    private static readonly ThemableColor ColorNotReviewed = Rgb(128, 128, 128);
    private static readonly ThemableColor ColorNotApplicable = Rgb(70, 130, 180);
    private static readonly ThemableColor ColorCatI = Rgb(192, 40, 40);
    private static readonly ThemableColor ColorCatII = Rgb(220, 140, 20);
    private static readonly ThemableColor ColorCatIII = Rgb(46, 139, 87);
    private static readonly ThemableColor ColorBanner = Rgb(30, 50, 80);
    private static readonly ThemableColor ColorTextDark = Rgb(30, 30, 30);
    private static readonly ThemableColor ColorSubtext = Rgb(90, 90, 90);
    private static readonly ThemableColor ColorWhite = Rgb(255, 255, 255);
    private static readonly ThemableColor ColorBorder = Rgb(210, 210, 215);
    private static readonly ThemableColor ColorRowAlt = Rgb(245, 247, 250);
    private static readonly ThemableColor ColorBarEmpty = Rgb(235, 235, 238);

    /// <summary>
    /// Alpha is fixed at 0xFF, so every palette color is fully opaque.
    /// </summary>
    private static ThemableColor Rgb(byte r, byte g, byte b) =>
        new ThemableColor(Telerik.Documents.Media.Color.FromArgb(0xFF, r, g, b));

    // --- Public API ---

    public Task<byte[]> CreateNarrativeDocxAsync(
        ChecklistReportModel model,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(model);
        // The token is checked only here; building and exporting the document below do not look at
        // it again.
        cancellationToken.ThrowIfCancellationRequested();

        var document = new RadFlowDocument();
        // Bold text is applied by setting a run's style id to "Strong", so the built-in strong
        // style is added to the repository before any run refers to it.
        document.StyleRepository.AddBuiltInStyle(BuiltInStyleNames.StrongStyleId);
        document.DefaultStyle.CharacterProperties.FontFamily.LocalValue = new ThemableFontFamily(DefaultFont);
        document.DefaultStyle.CharacterProperties.FontSize.LocalValue = 10;
        document.DefaultStyle.CharacterProperties.ForegroundColor.LocalValue = ColorTextDark;

        // One section holds the whole report; the summary and the narrative are split only by the
        // page-break paragraph.
        var section = document.Sections.AddSection();

        WriteExecutiveSummarySection(section, model);
        InsertPageBreak(section);
        WriteNarrativeSection(section, model);

        using var ms = new MemoryStream();
        // All the work runs synchronously, and the finished byte array is handed back as an
        // already completed task.
        new DocxFormatProvider().Export(document, ms, null);
        return Task.FromResult(ms.ToArray());
    }

    // --- Banner and layout helpers ---

    private static void WriteExecutiveSummarySection(Section section, ChecklistReportModel model)
    {
        // The timestamp is the local clock at export time, not a value from the model.
        WriteBannerBlock(section,
            "Executive Summary",
            $"{model.Stig.Title}   |   {model.Host.Hostname}   |   {DateTime.Now:yyyy-MM-dd HH:mm}");

        var findings     = model.Findings;
        var total        = findings.Count;
        // Statuses are matched in their display wording, ignoring case. A status that is not one of
        // the four counts toward Total Checks only, so the four status cards can then add up to
        // less than the total.
        var openCnt      = findings.Count(f => Is(DisplayStatus(f), "Open"));
        var nafCnt       = findings.Count(f => Is(DisplayStatus(f), "Not A Finding"));
        var nrCnt        = findings.Count(f => Is(DisplayStatus(f), "Not Reviewed"));
        var naCnt        = findings.Count(f => Is(DisplayStatus(f), "Not Applicable"));
        // Kept as a list so the severity chart below counts within open findings only.
        var openFindings = findings.Where(f => Is(DisplayStatus(f), "Open")).ToList();

        WriteScoreCardTable(section, new[]
        {
            (total.ToString(),    "Total Checks",   ColorBanner),
            (openCnt.ToString(),  "Open",           ColorOpen),
            (nafCnt.ToString(),   "Not A Finding",  ColorNotAFinding),
            (nrCnt.ToString(),    "Not Reviewed",   ColorNotReviewed),
            (naCnt.ToString(),    "Not Applicable", ColorNotApplicable),
        });

        Spacer(section);

        // Keeps the bar and percentage math from dividing by zero. With no findings every count is
        // 0, so each bar stays empty and each row shows "0 (0.0%)".
        var maxStatus = total == 0 ? 1 : total;
        WriteBarChartTable(section, "Findings by Status", new[]
        {
            ("Open",           openCnt, ColorOpen),
            ("Not A Finding",  nafCnt,  ColorNotAFinding),
            ("Not Reviewed",   nrCnt,   ColorNotReviewed),
            ("Not Applicable", naCnt,   ColorNotApplicable),
        }, maxStatus);

        Spacer(section);

        // Severity bars are scaled against the number of open findings, not all findings. A
        // severity of "high" or "cat i" (any case) counts as CAT I, and likewise for the other
        // two. Any other severity is left out, so the three bars can sum to less than the open
        // count.
        var maxSev = openFindings.Count == 0 ? 1 : openFindings.Count;
        WriteBarChartTable(section, "Open Findings by Severity", new[]
        {
            ("CAT I (high)",   openFindings.Count(f => Is(f.Severity, "high")   || Is(f.Severity, "cat i")),   ColorCatI),
            ("CAT II (medium)", openFindings.Count(f => Is(f.Severity, "medium") || Is(f.Severity, "cat ii")), ColorCatII),
            ("CAT III (low)",  openFindings.Count(f => Is(f.Severity, "low")    || Is(f.Severity, "cat iii")), ColorCatIII),
        }, maxSev);
    }

    /// <summary>
    /// Title on a dark shaded paragraph with no spacing, and the subtitle in small grey text just
    /// below it.
    /// </summary>
    private static void WriteBannerBlock(Section section, string title, string subtitle)
    {
        var p1 = section.Blocks.AddParagraph();
        p1.Shading.BackgroundColor = ColorBanner;
        SetSpacing(p1, 0, 0);
        AddRun(p1, title, ColorWhite, 20, bold: true);

        var p2 = section.Blocks.AddParagraph();
        SetSpacing(p2, 2, 10);
        AddRun(p2, subtitle, ColorSubtext, 9);
    }

    // cards: (value, label, headerBackground)
    private static void WriteScoreCardTable(Section section,
        (string, string, ThemableColor)[] cards)
    {
        // Two rows, one column per card: the value in a colored header cell on top and its label
        // beneath.
        var table = CreateTable(section, 2, cards.Length);
        table.PreferredWidth = new TableWidthUnit(TableWidthUnitType.Percent, 100);

        // Integer division; the last column takes the remainder so the widths total 100. With 5
        // cards each gets 20; with 3 cards they get 33, 33 and 34.
        var baseWidth = 100 / cards.Length;
        for (var i = 0; i < cards.Length; i++)
        {
            var (value, label, color) = cards[i];
            var w = i == cards.Length - 1 ? 100 - baseWidth * (cards.Length - 1) : baseWidth;

            var hdr = table.Rows[0].Cells[i];
            hdr.Shading.BackgroundColor = color;
            hdr.PreferredWidth = new TableWidthUnit(TableWidthUnitType.Percent, w);
            var hp = hdr.Blocks.AddParagraph();
            hp.Properties.TextAlignment.LocalValue = Alignment.Center;
            SetSpacing(hp, 4, 4);
            AddRun(hp, value, ColorWhite, 22, bold: true);

            var lbl = table.Rows[1].Cells[i];
            lbl.Shading.BackgroundColor = ColorRowAlt;
            lbl.PreferredWidth = new TableWidthUnit(TableWidthUnitType.Percent, w);
            var lp = lbl.Blocks.AddParagraph();
            lp.Properties.TextAlignment.LocalValue = Alignment.Center;
            SetSpacing(lp, 2, 2);
            AddRun(lp, label, ColorSubtext, 8);
        }
    }

    // items: (label, count, barColor)
    private static void WriteBarChartTable(Section section,
        string title,
        (string label, int count, ThemableColor barColor)[] items, int total)
    {
        var titlePara = section.Blocks.AddParagraph();
        SetSpacing(titlePara, 6, 2);
        AddRun(titlePara, title, ColorTextDark, 11, bold: true);

        // One row per item, with columns for the label, the bar and the count with its percentage.
        var table = CreateTable(section, items.Length, 3);
        table.PreferredWidth = new TableWidthUnit(TableWidthUnitType.Percent, 100);

        const int barWidthMax = 40;

        for (var i = 0; i < items.Length; i++)
        {
            var (label, count, barColor) = items[i];
            // The bar is 40 block characters wide. For example, count 3 of total 10 gives 3/10*40
            // = 12 filled and 28 empty. Any non-zero count gets at least one filled block, so 1 of
            // 1000 (0.04) still shows one instead of rounding to none.
            var fillChars = count == 0 ? 0 : Math.Max(1, (int)Math.Round((double)count / total * barWidthMax));
            var emptyChars = barWidthMax - fillChars;

            SetCell(table.Rows[i].Cells[0], label, fontSize: 9, foreground: ColorTextDark,
                background: ColorRowAlt, widthPercent: 0, bold: false);

            // Relies on CreateTable having put exactly one paragraph in each cell.
            var barPara = (Paragraph)table.Rows[i].Cells[1].Blocks.First();
            SetSpacing(barPara, 1, 1);

            if (fillChars > 0)
            {
                // Filled and empty parts use the same block character and differ only in color, so
                // the bar keeps a fixed width.
                var r1 = barPara.Inlines.AddRun(new string('█', fillChars));
                r1.Properties.ForegroundColor.LocalValue = barColor;
                r1.Properties.FontSize.LocalValue = 10;
                r1.Properties.FontFamily.LocalValue = new ThemableFontFamily(DefaultFont);
            }

            if (emptyChars > 0)
            {
                var r2 = barPara.Inlines.AddRun(new string('█', emptyChars));
                r2.Properties.ForegroundColor.LocalValue = ColorBarEmpty;
                r2.Properties.FontSize.LocalValue = 10;
                r2.Properties.FontFamily.LocalValue = new ThemableFontFamily(DefaultFont);
            }

            // Percentage with one decimal, for example 3 of 8 gives "3 (37.5%)". It is formatted
            // with the current culture.
            SetCell(table.Rows[i].Cells[2], $"{count} ({(double)count / total * 100:F1}%)",
                fontSize: 8, foreground: ColorSubtext, background: null, widthPercent: 0, bold: false);
        }
    }

    // --- Narrative section ---

    private static void WriteNarrativeSection(Section section, ChecklistReportModel model)
    {
        WriteBannerBlock(section,
            "STIG Checklist Narrative Report",
            $"{model.Host.Hostname}  |  {model.Host.HostIP}  |  {DateTime.Now:yyyy-MM-dd HH:mm}");

        // Falls back to the hostname when the title is blank; the summary banner above prints the
        // title as it is.
        var stigTitle = string.IsNullOrWhiteSpace(model.Stig.Title) ? model.Host.Hostname : model.Stig.Title;
        InsertHeading(section, stigTitle, 14);
        Spacer(section);

        InsertHeading(section, "Host Information", 12);
        WriteHostTable(section, model);
        Spacer(section);

        InsertHeading(section, $"Findings ({model.Findings.Count})", 14);

        foreach (var finding in model.Findings)
        {
            Spacer(section);

            // Vuln ID / title header
            var headerPara = section.Blocks.AddParagraph();
            headerPara.Shading.BackgroundColor = ColorRowAlt;
            SetSpacing(headerPara, 4, 2);
            AddRun(headerPara, $"{finding.VulnId} – {finding.Title}", ColorTextDark, 12, bold: true);

            // Metadata line
            var metaPara = section.Blocks.AddParagraph();
            SetSpacing(metaPara, 0, 4);
            AddRun(metaPara, "Severity: ", ColorTextDark, 10);
            // A null severity prints "(none)" in dark text. SeverityColor only matches HIGH,
            // MEDIUM and LOW, so severities written as "CAT I" and so on print uncolored even
            // though the summary chart counts them.
            AddRun(metaPara, finding.Severity ?? "(none)", SeverityColor(finding.Severity), 10, bold: true);
            AddRun(metaPara, "   |   Status: ", ColorTextDark, 10);
            AddRun(metaPara, DisplayStatus(finding) ?? "(none)", StatusColor(DisplayStatus(finding)), 10, bold: true);
            AddRun(metaPara, "   |   Rule: " + (finding.RuleId ?? "(none)"), ColorTextDark, 10);
            // Ccis and APs are read through Count, so both collections must be non-null; an empty
            // one prints "(none)".
            AddRun(metaPara,
                "   |   CCI: " + (finding.Ccis.Count > 0 ? string.Join(", ", finding.Ccis) : "(none)"),
                ColorTextDark, 10);
            AddRun(metaPara,
                "   |   AP: " + (finding.APs.Count > 0 ? string.Join(", ", finding.APs) : "(none)"),
                ColorTextDark, 10);

            // All five blocks are always written, and blank text shows as "(none)", so every
            // finding has the same layout.
            WriteLabeledBlock(section, "Discussion", finding.Discussion);
            WriteLabeledBlock(section, "Check", finding.Check);
            WriteLabeledBlock(section, "Fix", finding.Fix);
            WriteLabeledBlock(section, "Finding Details", finding.FindingDetails);
            WriteLabeledBlock(section, "Comments", finding.Comments);

            // An empty paragraph with shading and spacing forms a thin grey band between findings.
            var divider = section.Blocks.AddParagraph();
            divider.Shading.BackgroundColor = ColorBorder;
            SetSpacing(divider, 4, 4);
        }
    }

    private static void WriteHostTable(Section section, ChecklistReportModel model)
    {
        // Every value is a string shown as it is; blank values become "(none)" and the others are
        // trimmed.
        var fields = new[]
        {
            ("Hostname",         model.Host.Hostname),
            ("IP Address",       model.Host.HostIP),
            ("MAC Address",      model.Host.HostMAC),
            ("FQDN",             model.Host.HostFQDN),
            ("Role",             model.Host.Role),
            ("Technology Area",  model.Host.TechnologyArea),
            ("Asset Type",       model.Host.AssetType),
            ("Web/DB",           model.Host.IsWebOrDatabase),
            ("Web DB Site",      model.Host.WebDBSite),
            ("Web DB Instance",  model.Host.WebDBInstance),
            ("Target Comment",   model.Host.TargetComment),
        };

        var table = CreateTable(section, fields.Length, 2);
        // The table takes 60% of the page width, split 35/65 between the label and value columns
        // below.
        table.PreferredWidth = new TableWidthUnit(TableWidthUnitType.Percent, 60);

        for (var i = 0; i < fields.Length; i++)
        {
            var (label, value) = fields[i];
            // Even rows are shaded and odd rows are white, giving alternate row banding.
            var bg = i % 2 == 0 ? ColorRowAlt : ColorWhite;
            SetCell(table.Rows[i].Cells[0], label, fontSize: 9, foreground: ColorTextDark,
                background: bg, widthPercent: 35, bold: true);
            SetCell(table.Rows[i].Cells[1],
                string.IsNullOrWhiteSpace(value) ? "(none)" : value.Trim(),
                fontSize: 9, foreground: ColorTextDark,
                background: bg, widthPercent: 65, bold: false);
        }
    }

    private static void WriteLabeledBlock(Section section, string label, string? text)
    {
        var labelPara = section.Blocks.AddParagraph();
        SetSpacing(labelPara, 5, 0);
        AddRun(labelPara, label, ColorTextDark, 10, bold: true);

        var bodyPara = section.Blocks.AddParagraph();
        SetSpacing(bodyPara, 0, 2);
        // Text is trimmed; null, empty or whitespace-only text is replaced with "(none)".
        AddRun(bodyPara, string.IsNullOrWhiteSpace(text) ? "(none)" : text.Trim(), ColorTextDark, 9);
    }

    private static void InsertHeading(Section section, string text, double fontSize)
    {
        var para = section.Blocks.AddParagraph();
        SetSpacing(para, 8, 4);
        AddRun(para, text, ColorTextDark, fontSize, bold: true);
    }

    private static void Spacer(Section section)
    {
        var para = section.Blocks.AddParagraph();
        SetSpacing(para, 0, 6);
    }

    private static void InsertPageBreak(Section section)
    {
        var para = section.Blocks.AddParagraph();
        // The break comes from the empty paragraph's page-break-before property, so whatever
        // follows starts on a new page.
        para.Properties.PageBreakBefore.LocalValue = true;
    }

    /// <summary>
    /// Each cell gets one empty paragraph up front, because the cell writers cast the first block
    /// to a Paragraph and add their run to it.
    /// </summary>
    private static Table CreateTable(Section section, int rows, int cols)
    {
        var table = section.Blocks.AddTable();

        for (var r = 0; r < rows; r++)
        {
            var row = table.Rows.AddTableRow();
            for (var c = 0; c < cols; c++)
                row.Cells.AddTableCell().Blocks.AddParagraph();
        }

        return table;
    }

    /// <summary>
    /// Color, size and font are set on the run itself rather than taken only from the document
    /// defaults.
    /// </summary>
    private static Run AddRun(Paragraph para, string text,
        ThemableColor color, double fontSize = 10, bool bold = false)
    {
        var run = para.Inlines.AddRun(text);

        run.Properties.ForegroundColor.LocalValue = color;
        run.Properties.FontSize.LocalValue = fontSize;
        run.Properties.FontFamily.LocalValue = new ThemableFontFamily(DefaultFont);

        if (bold)
        {
            // Bold is applied through the style registered in CreateNarrativeDocxAsync, not
            // through a font-weight property.
            run.StyleId = "Strong";
        }

        return run;
    }

    // background: null to leave shading unchanged (e.g. for bar chart data cells which sit on the page).
    // widthPercent: 0 means do not set a preferred width on the cell.
    private static void SetCell(TableCell cell,
        string text, double fontSize, ThemableColor foreground,
        ThemableColor? background, int widthPercent, bool bold = false)
    {
        if (background is not null)
        {
            cell.Shading.BackgroundColor = background;
        }

        if (widthPercent > 0)
        {
            cell.PreferredWidth = new TableWidthUnit(TableWidthUnitType.Percent, widthPercent);
        }

        // Adds to the paragraph created by CreateTable; calling this twice on one cell appends a
        // second run to the same paragraph.
        var run = ((Paragraph)cell.Blocks.First()).Inlines.AddRun(text);
        run.Properties.FontSize.LocalValue = fontSize;
        run.Properties.ForegroundColor.LocalValue = foreground;
        run.Properties.FontFamily.LocalValue = new ThemableFontFamily(DefaultFont);
        if (bold)
        {
            run.StyleId = "Strong";
        }
    }

    private static void SetSpacing(Paragraph para, double before, double after)
    {
        para.Properties.SpacingBefore.LocalValue = before;
        para.Properties.SpacingAfter.LocalValue = after;
    }

    /// <summary>
    /// The switch ignores case. Null, or any wording other than the four display statuses, falls
    /// through to dark text.
    /// </summary>
    private static ThemableColor StatusColor(string? s) => s?.ToUpperInvariant() switch
    {
        "OPEN"           => ColorOpen,
        "NOT A FINDING"  => ColorNotAFinding,
        "NOT REVIEWED"   => ColorNotReviewed,
        "NOT APPLICABLE" => ColorNotApplicable,
        _                => ColorTextDark,
    };

    /// <summary>
    /// Only the words high, medium and low, in any case, get a color; "CAT I" style severities and
    /// null get dark text.
    /// </summary>
    private static ThemableColor SeverityColor(string? s) => s?.ToUpperInvariant() switch
    {
        "HIGH"   => ColorCatI,
        "MEDIUM" => ColorCatII,
        "LOW"    => ColorCatIII,
        _        => ColorTextDark,
    };

    /// <summary>
    /// Findings carry the status as stored in the file (NotAFinding, not_a_finding, …); the
    /// report counts and prints the display wording.
    /// </summary>
    private static string? DisplayStatus(ChecklistFinding finding) => TranslationService.NormalizeStatusToDisplay(finding.Status);

    /// <summary>
    /// Ordinal and case-insensitive; a null value never equals any of the non-null expected strings
    /// passed in.
    /// </summary>
    private static bool Is(string? value, string expected) =>
        string.Equals(value, expected, StringComparison.OrdinalIgnoreCase);
}
