/*
 * Renders a checklist report model into a US Letter PDF and returns its bytes. The first page is a
 * dashboard of status and severity counts, drawn at fixed absolute positions. The pages after it
 * flow the host details and every finding. That flowing part tracks a vertical cursor that is
 * measured up from the page bottom and falls as content is added; each narrative writer takes it
 * and returns the new value. Writers that may overflow receive the page and editor by ref, so
 * EnsureSpace can start a new page and hand the new editor back up the call chain. Wrapping uses
 * an estimated character width, and a process-wide font provider is installed once, from the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telerik.Documents.Fixed.FormatProviders.Pdf;
using Telerik.Documents.Fixed.Model;
using Telerik.Documents.Fixed.Model.Editing;
using Telerik.Documents.Fixed.Model.ColorSpaces;
using Telerik.Documents.Fixed.Model.Fonts;
using Telerik.Documents.Fixed.Model.Graphics;
using Telerik.Documents.Primitives;

namespace VelriLio.Core.Services
{
    /// <summary>
    /// All drawing helpers are static and take the editor explicitly, so an instance carries no
    /// state of its own beyond triggering the one-time font setup.
    /// </summary>
    public sealed class TelerikChecklistPdfExportService : IChecklistPdfExportService
    {
        /// <summary>
        /// The Lazy makes the global FontsProvider assignment run once per process, and Lazy's
        /// default mode is thread-safe, so concurrent constructors do not race it; the bool only
        /// carries the side effect.
        /// </summary>
        private static readonly Lazy<bool> _fontsProviderInit = new(() =>
        {
            // This sets a static on the Telerik extensibility manager, so it applies to every
            // fixed document built in the process, not only to this service's.
            Telerik.Documents.Extensibility.FixedExtensibilityManager.FontsProvider = new PdfFontsProvider();
            return true;
        });

        private static readonly RgbColor ColorOpen = new(192, 40, 40);
        private static readonly RgbColor ColorNotAFinding = new(46, 139, 87);
        private static readonly RgbColor ColorNotReviewed = new(128, 128, 128);
        private static readonly RgbColor ColorNotApplicable = new(70, 130, 180);
        private static readonly RgbColor ColorCatI = new(192, 40, 40);
        private static readonly RgbColor ColorCatII = new(220, 140, 20);
        private static readonly RgbColor ColorCatIII = new(46, 139, 87);
        private static readonly RgbColor ColorPageBg = new(245, 247, 250);
        private static readonly RgbColor ColorCardBg = new(255, 255, 255);
        private static readonly RgbColor ColorTextDark = new(30, 30, 30);
        private static readonly RgbColor ColorTextLight = new(255, 255, 255);
        private static readonly RgbColor ColorBorder = new(210, 210, 215);

        /// <summary>
        /// Reading Value forces the one-time font provider setup before any export from this
        /// instance.
        /// </summary>
        public TelerikChecklistPdfExportService()
        {
            _ = _fontsProviderInit.Value;
        }

        /// <summary>
        /// Units are PDF points; 612 by 792 is US Letter, and 36 pt margins leave the 540 pt
        /// content width that several layouts below hard-code.
        /// </summary>
        private const double Margin = 36;
        private const double PageWidth = 612;
        private const double PageHeight = 792;

        /// <summary>
        /// Builds the whole document synchronously and returns an already completed task;
        /// cancellation is checked once, before any drawing, and not during layout.
        /// </summary>
        public Task<byte[]> CreateNarrativePdfAsync(ChecklistReportModel model, CancellationToken cancellationToken = default)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            cancellationToken.ThrowIfCancellationRequested();

            var document = new RadFixedDocument();

            // The summary page is added first, so it is always page 1, which its footer text
            // assumes.
            WriteExecutiveSummaryPage(document, model);

            // page and editor are locals passed by ref from here on, so whenever EnsureSpace
            // starts a new page the later sections keep drawing on it.
            var page = AddPage(document);
            var editor = new FixedContentEditor(page);

            // Start cursor 756 (792 − 36) maps through ToPageY to 36 pt below the top edge.
            var cursorY = WriteHeader(editor, model, PageHeight - 36);
            cursorY -= 18;
            // Each section returns the cursor after its last line and 18 pt is subtracted as a
            // gap; the header returns 729, so the host section starts at 711.
            cursorY = WriteHostSection(document, ref page, ref editor, model, cursorY);
            cursorY -= 18;
            cursorY = WriteFindingsSection(document, ref page, ref editor, model, cursorY);

            var provider = new PdfFormatProvider();
            using var ms = new MemoryStream();
            // The provider serializes the in-memory pages, and ToArray copies the stream contents
            // out before the using disposes the stream.
            provider.Export(document, ms, null);
            return Task.FromResult(ms.ToArray());
        }

        /// <summary>
        /// Findings carry the status as stored in the file (NotAFinding, not_a_finding, …); the
        /// report counts and prints the display wording.
        /// </summary>
        private static string? DisplayStatus(ChecklistFinding finding) => TranslationService.NormalizeStatusToDisplay(finding.Status);

        /// <summary>
        /// Works in top-down coordinates: the title bar sits at y 0 and the footer at 770. Nothing
        /// here moves a cursor or breaks pages, so every element must fit inside the fixed 792 pt
        /// height.
        /// </summary>
        private static void WriteExecutiveSummaryPage(RadFixedDocument document, ChecklistReportModel model)
        {
            var page = AddPage(document);
            var editor = new FixedContentEditor(page);

            // Full page background
            DrawFilledRect(editor, 0, 0, PageWidth, PageHeight, ColorPageBg);

            // Title bar (top 64pt)
            DrawFilledRect(editor, 0, 0, PageWidth, 64, new RgbColor(30, 50, 80));

            // Each text block resets font, size and fill because the editor keeps whatever the
            // previous draw call left; text colour comes from FillColor.
            editor.TextProperties.Font = FontsRepository.HelveticaBold;
            editor.TextProperties.FontSize = 20;
            editor.GraphicProperties.FillColor = ColorTextLight;
            editor.Position.Translate(Margin, 18);
            editor.DrawText("Executive Summary");

            editor.TextProperties.Font = FontsRepository.Helvetica;
            editor.TextProperties.FontSize = 10;
            editor.Position.Translate(Margin, 42);
            // Title, hostname and local timestamp share one line with no wrapping.
            editor.DrawText($"{model.Stig.Title}   |   {model.Host.Hostname}   |   {DateTime.Now:yyyy-MM-dd HH:mm}");

            // Stats
            var total = model.Findings.Count;
            // Matching is on the normalized display wording and ignores case, so "Not A Finding"
            // here equals the "Not a Finding" label below. total counts every finding, including
            // statuses that match none of the four, so the four counts can sum to less than it.
            var open = model.Findings.Count(f => string.Equals(DisplayStatus(f), "Open", StringComparison.OrdinalIgnoreCase));
            var notAFinding = model.Findings.Count(f => string.Equals(DisplayStatus(f), "Not A Finding", StringComparison.OrdinalIgnoreCase));
            var notReviewed = model.Findings.Count(f => string.Equals(DisplayStatus(f), "Not Reviewed", StringComparison.OrdinalIgnoreCase));
            var notApplicable = model.Findings.Count(f => string.Equals(DisplayStatus(f), "Not Applicable", StringComparison.OrdinalIgnoreCase));

            var byStatus = new (string Label, int Count, RgbColor Color)[]
            {
                ("Open", open, ColorOpen),
                ("Not a Finding", notAFinding, ColorNotAFinding),
                ("Not Reviewed", notReviewed, ColorNotReviewed),
                ("Not Applicable", notApplicable, ColorNotApplicable)
            };

            // Open findings are collected once, so the three severity counts and the severity
            // chart total share one list.
            var openFindings = model.Findings.Where(f => string.Equals(DisplayStatus(f), "Open", StringComparison.OrdinalIgnoreCase)).ToList();
            // Only Open findings are banded, and each band accepts the word or the CAT form in any
            // case; "HIGH" and "cat i" both count as CAT I. Other severities stay in
            // openFindings.Count but fall in no band.
            var bySeverity = new (string Label, int Count, RgbColor Color)[]
            {
                ("CAT I (high)", openFindings.Count(f => string.Equals(f.Severity, "high", StringComparison.OrdinalIgnoreCase) || string.Equals(f.Severity, "CAT I", StringComparison.OrdinalIgnoreCase)), ColorCatI),
                ("CAT II (medium)", openFindings.Count(f => string.Equals(f.Severity, "medium", StringComparison.OrdinalIgnoreCase) || string.Equals(f.Severity, "CAT II", StringComparison.OrdinalIgnoreCase)), ColorCatII),
                ("CAT III (low)", openFindings.Count(f => string.Equals(f.Severity, "low", StringComparison.OrdinalIgnoreCase) || string.Equals(f.Severity, "CAT III", StringComparison.OrdinalIgnoreCase)), ColorCatIII)
            };

            // Five KPI cards at y = 78, cards are 80 tall (shadow offset by 2)
            DrawScoreCards(editor, model, total, openFindings.Count);

            // Chart section: pie charts stacked vertically
            const double sectionH = 220; // total section: title + chart
            // Vertical plan: KPI cards 78–158, status chart 210–430, severity boxes 440–484,
            // severity chart 494–654, footer from 770.
            const double chartY = 210;   // y position of pie card (below KPI cards)

            // Pie chart: findings by status
            DrawPieChartCard(editor, "Findings by Status", Margin, chartY, 540, sectionH, byStatus, total);
            // 440 is the status chart bottom plus a 10 pt gap; the severity boxes begin there.
            const double afterStatusChart = chartY + sectionH + 10;

            // Severity with colored boxes below pie chart
            DrawSeverityBoxes(editor, bySeverity, afterStatusChart);

            // Pie chart: open findings by severity (placed below boxes)
            var severityChartY = afterStatusChart + 44 + 10; // box height + gap
            // Same width as the status chart but 160 tall, so its pie radius is (160 − 50) / 2 =
            // 55 instead of 85. Its total is the open count, so its percentages are shares of open
            // findings.
            DrawPieChartCard(editor, "Open Findings by Severity", Margin, severityChartY, 540, 160, bySeverity, openFindings.Count);

            // Bottom bar
            DrawFilledRect(editor, 0, PageHeight - 22, PageWidth, 22, new RgbColor(30, 50, 80));
            editor.TextProperties.Font = FontsRepository.Helvetica;
            editor.TextProperties.FontSize = 8;
            editor.GraphicProperties.FillColor = new RgbColor(180, 195, 215);
            editor.Position.Translate(Margin, PageHeight - 15);
            // The page number is fixed text; it holds only because this page is always added
            // first.
            editor.DrawText("STIGreviewer  |  Page 1  |  " + model.Stig.Classification);
        }

        /// <summary>
        /// Draws five KPI cards across the content width. Open uses the caller's count, while the
        /// other three status counts are recomputed here with the same matching, so wording changes
        /// must be made in both places.
        /// </summary>
        private static void DrawScoreCards(FixedContentEditor editor, ChecklistReportModel model, int total, int openCount)
        {
            var notAFinding = model.Findings.Count(f => string.Equals(DisplayStatus(f), "Not A Finding", StringComparison.OrdinalIgnoreCase));
            var notReviewed = model.Findings.Count(f => string.Equals(DisplayStatus(f), "Not Reviewed", StringComparison.OrdinalIgnoreCase));
            var notApplicable = model.Findings.Count(f => string.Equals(DisplayStatus(f), "Not Applicable", StringComparison.OrdinalIgnoreCase));

            var cards = new (string Value, string Label, RgbColor Color)[]
            {
                (total.ToString(), "Total Checks", new RgbColor(30, 50, 80)),
                (openCount.ToString(), "Open", ColorOpen),
                (notAFinding.ToString(), "Not a Finding", ColorNotAFinding),
                (notReviewed.ToString(), "Not Reviewed", ColorNotReviewed),
                (notApplicable.ToString(), "Not Applicable", ColorNotApplicable)
            };

            // (540 − 32) / 5 = 101.6 pt per card with four 8 pt gaps; the fifth card starts at 36
            // + 4 × 109.6 = 474.4 and ends at 576, the right margin.
            const double cardW = (540 - 32) / 5.0; // 5 cards across with gaps
            const double cardY = 78;
            const double cardH = 80;

            for (var i = 0; i < cards.Length; i++)
            {
                var (value, label, accentColor) = cards[i];
                var x = Margin + i * (cardW + 8);

                // Order matters: the grey shadow offset by 2 goes first, then the white card over
                // it, then a 5 pt accent strip along the top.
                DrawFilledRect(editor, x + 2, cardY + 2, cardW, cardH, new RgbColor(200, 200, 205));
                DrawFilledRect(editor, x, cardY, cardW, cardH, ColorCardBg);
                DrawFilledRect(editor, x, cardY, cardW, 5, accentColor);

                editor.TextProperties.Font = FontsRepository.HelveticaBold;
                editor.TextProperties.FontSize = 26;
                editor.GraphicProperties.FillColor = accentColor;
                editor.Position.Translate(x + 8, cardY + 16);
                editor.DrawText(value);

                editor.TextProperties.Font = FontsRepository.Helvetica;
                editor.TextProperties.FontSize = 8;
                editor.GraphicProperties.FillColor = new RgbColor(90, 90, 90);
                editor.Position.Translate(x + 8, cardY + 57);
                editor.DrawText(label);
            }
        }

        /// <summary>
        /// A horizontal-bar chart card. Each item gets a row with its label, a grey track, and a
        /// coloured bar scaled to count / total, followed by the count and percentage. A zero total
        /// draws empty tracks and 0.0% instead of dividing.
        /// </summary>
        private static void DrawChartCard(FixedContentEditor editor, string title, double cardX, double cardY, double cardW, double cardH,
            (string Label, int Count, RgbColor Color)[] items, int total)
        {
            DrawFilledRect(editor, cardX + 2, cardY + 2, cardW, cardH, new RgbColor(200, 200, 205));
            DrawFilledRect(editor, cardX, cardY, cardW, cardH, ColorCardBg);
            DrawRect(editor, cardX, cardY, cardW, cardH, ColorBorder, 0.5);

            editor.TextProperties.Font = FontsRepository.HelveticaBold;
            editor.TextProperties.FontSize = 11;
            editor.GraphicProperties.FillColor = ColorTextDark;
            editor.Position.Translate(cardX + 12, cardY + 14);
            editor.DrawText(title);
            DrawLine(editor, cardX + 12, cardY + 22, cardX + cardW - 12, cardY + 22, ColorBorder, 0.5);

            // Track width leaves 115 pt for labels plus room for the value text; for a 540 pt card
            // it is 540 − 115 − 36 − 24 = 365.
            var maxBarW = cardW - 115 - Margin - 24;
            const double barH = 18;
            const double barGap = 10;
            var barStartX = cardX + 12 + 115;
            var barBaseY = cardY + 32;

            foreach (var (label, count, color) in items)
            {
                // Example: 3 of 12 gives a 91.25 pt bar and "3  (25.0%)". A zero-width bar is
                // skipped, so no empty rectangle is drawn.
                var barW = total > 0 ? maxBarW * ((double)count / total) : 0;
                var pct = total > 0 ? count * 100.0 / total : 0;

                editor.TextProperties.Font = FontsRepository.Helvetica;
                editor.TextProperties.FontSize = 9;
                editor.GraphicProperties.FillColor = ColorTextDark;
                editor.Position.Translate(cardX + 12, barBaseY + 4);
                editor.DrawText(label);

                DrawFilledRect(editor, barStartX, barBaseY, maxBarW, barH, new RgbColor(235, 235, 238));
                if (barW > 0)
                {
                    DrawFilledRect(editor, barStartX, barBaseY, barW, barH, color);
                }

                var valueStr = $"{count}  ({pct:F1}%)";
                editor.TextProperties.Font = FontsRepository.HelveticaBold;
                editor.TextProperties.FontSize = 8;
                editor.GraphicProperties.FillColor = ColorTextDark;
                editor.Position.Translate(barStartX + maxBarW + 6, barBaseY + 5);
                editor.DrawText(valueStr);

                // Rows step 28 pt (18 bar + 10 gap); the card height is not checked against the
                // number of rows.
                barBaseY += barH + barGap;
            }
        }

        /// <summary>
        /// Draws a titled card with a pie sized to the card height and, to its right, a legend that
        /// lists every item, zero counts included.
        /// </summary>
        private static void DrawPieChartCard(FixedContentEditor editor, string title, double cardX, double cardY, double cardW, double cardH,
            (string Label, int Count, RgbColor Color)[] items, int total)
        {
            DrawFilledRect(editor, cardX + 2, cardY + 2, cardW, cardH, new RgbColor(200, 200, 205));
            DrawFilledRect(editor, cardX, cardY, cardW, cardH, ColorCardBg);
            DrawRect(editor, cardX, cardY, cardW, cardH, ColorBorder, 0.5);

            editor.TextProperties.Font = FontsRepository.HelveticaBold;
            editor.TextProperties.FontSize = 11;
            editor.GraphicProperties.FillColor = ColorTextDark;
            editor.Position.Translate(cardX + 12, cardY + 10);
            editor.DrawText(title);
            DrawLine(editor, cardX + 12, cardY + 28, cardX + cardW - 12, cardY + 28, ColorBorder, 0.5);

            // A zero total leaves only the titled card, with no pie or legend, which also keeps
            // the legend percentage from dividing by zero.
            if (total == 0)
            {
                return;
            }

            // chart area: pie on the left, legend on the right
            var pieAreaSize = cardH - 50;
            // The pie fills the card height minus 50 pt for the title and padding; for the 220 pt
            // status card the radius is 85 and the centre sits at (137, 331).
            var radius = pieAreaSize / 2.0;
            var cx = cardX + 16 + radius;
            var cy = cardY + 36 + radius;

            // With y growing downward, −π/2 puts the first slice edge at 12 o'clock, and
            // increasing angles run clockwise, matching the arc direction.
            double startAngle = -Math.PI / 2.0;
            foreach (var (label, count, color) in items)
            {
                // Zero-count items get no slice but still appear in the legend.
                if (count == 0) continue;
                // A slice of the whole total gets exactly 2π; the division alone can round below it.
                var sweep = count == total ? 2.0 * Math.PI : 2.0 * Math.PI * count / total;
                DrawPieSlice(editor, cx, cy, radius, startAngle, sweep, color);
                // Slices accumulate; if some findings fall in no item, the sweeps sum to less than
                // 2π and part of the circle stays unpainted.
                startAngle += sweep;
            }

            // Legend at right side
            var legendX = cx + radius + 20;
            // Legend rows start 38 pt below the card top and step 18 pt; the legend column begins
            // 20 pt right of the pie, at x 242 for the status card.
            var legendY = cardY + 38.0;
            foreach (var (label, count, color) in items)
            {
                // Example: 3 of 12 prints "Open: 3  (25.0%)" beside a 10 pt swatch.
                var pct = count * 100.0 / total;

                DrawFilledRect(editor, legendX, legendY, 10, 10, color);
                editor.TextProperties.Font = FontsRepository.Helvetica;
                editor.TextProperties.FontSize = 8.5;
                editor.GraphicProperties.FillColor = ColorTextDark;
                editor.Position.Translate(legendX + 14, legendY);
                editor.DrawText($"{label}: {count}  ({pct:F1}%)");
                legendY += 18;
            }
        }

        /// <summary>
        /// Builds one wedge as a closed path: from the centre, a straight line to the start point
        /// on the rim, a clockwise arc to the end point, then the closing line back to the centre.
        /// </summary>
        private static void DrawPieSlice(FixedContentEditor editor, double cx, double cy, double radius,
            double startAngle, double sweepAngle, RgbColor color)
        {
            var x1 = cx + radius * Math.Cos(startAngle);
            var y1 = cy + radius * Math.Sin(startAngle);
            var endAngle = startAngle + sweepAngle;
            var x2 = cx + radius * Math.Cos(endAngle);
            var y2 = cy + radius * Math.Sin(endAngle);
            // Two rim points bound two possible arcs, so any sweep over π needs the large-arc
            // flag; for example, 3 of 4 findings sweeps 3π/2.
            var large = sweepAngle > Math.PI;

            var centerPt = new Telerik.Documents.Primitives.Point(cx, cy);
            var startPt = new Telerik.Documents.Primitives.Point(x1, y1);
            var endPt = new Telerik.Documents.Primitives.Point(x2, y2);

            var figure = new PathFigure
            {
                StartPoint = centerPt,
                IsClosed = true,
                Segments =
                {
                    new LineSegment { Point = startPt },
                    new ArcSegment
                    {
                        Point = endPt,
                        RadiusX = radius,
                        RadiusY = radius,
                        IsLargeArc = large,
                        SweepDirection = SweepDirection.Clockwise
                    }
                }
            };

            var geom = new PathGeometry
            {
                Figures = { figure }
            };

            editor.GraphicProperties.FillColor = color;
            // A 1 pt stroke in the card colour leaves a thin separating line between adjacent
            // wedges.
            editor.GraphicProperties.StrokeColor = ColorCardBg;
            editor.GraphicProperties.StrokeThickness = 1;
            // Translate(0, 0) clears the offset left by earlier text or rectangles, because the
            // path points are already page coordinates.
            editor.Position.Translate(0, 0);
            // A slice covering the whole circle has its arc ends on one point, which draws no arc,
            // so it is drawn as a filled disc.
            if (sweepAngle >= 2.0 * Math.PI)
            {
                editor.DrawEllipse(centerPt, radius, radius);
                return;
            }
            editor.DrawPath(geom);
        }

        // ── Helpers ─────────────────────────────────────────────────────────────

        private static void DrawFilledRect(FixedContentEditor editor, double x, double y, double w, double h, RgbColor fill)
        {
            // The stroke matches the fill at zero thickness, so only the fill shows. The rectangle
            // is built at the origin and moved by the translation, so x and y are its top-left
            // corner on the page.
            editor.GraphicProperties.FillColor = fill;
            editor.GraphicProperties.StrokeColor = fill;
            editor.GraphicProperties.StrokeThickness = 0;
            editor.Position.Translate(x, y);
            editor.DrawRectangle(new Telerik.Documents.Primitives.Rect(0, 0, w, h));
        }

        private static void DrawRect(FixedContentEditor editor, double x, double y, double w, double h, RgbColor stroke, double strokeThickness)
        {
            // An all-zero four-channel colour gives an empty fill, so only the outline shows over
            // what was drawn before.
            editor.GraphicProperties.FillColor = new RgbColor(0, 0, 0, 0);
            editor.GraphicProperties.StrokeColor = stroke;
            editor.GraphicProperties.StrokeThickness = strokeThickness;
            editor.Position.Translate(x, y);
            editor.DrawRectangle(new Telerik.Documents.Primitives.Rect(0, 0, w, h));
        }

        private static void DrawLine(FixedContentEditor editor, double x1, double y1, double x2, double y2, RgbColor stroke, double strokeThickness)
        {
            // Only the stroke is set; the line runs from the translated origin to the end point
            // expressed relative to it.
            editor.GraphicProperties.StrokeColor = stroke;
            editor.GraphicProperties.StrokeThickness = strokeThickness;
            editor.Position.Translate(x1, y1);
            editor.DrawLine(new Telerik.Documents.Primitives.Point(0, 0), new Telerik.Documents.Primitives.Point(x2 - x1, y2 - y1));
        }

        private static RadFixedPage AddPage(RadFixedDocument document)
        {
            // Every page, summary and narrative, is US Letter; the page is appended to the
            // document before it is returned, so callers only draw on it.
            var page = new RadFixedPage
            {
                Size = new Size(PageWidth, PageHeight)
            };
            document.Pages.Add(page);
            return page;
        }

        /// <summary>
        /// Converts the bottom-up narrative cursor into the editor's top-down y: 756 becomes 36,
        /// and the 36 pt floor kept by EnsureSpace becomes 756.
        /// </summary>
        private static double ToPageY(double cursorYFromTop) => PageHeight - cursorYFromTop;

        /// <summary>
        /// Draws the top band, report title, host line and footer at absolute positions, then
        /// writes the STIG title (or the hostname if the title is blank) at the cursor. Pages later
        /// added by EnsureSpace get no band or footer.
        /// </summary>
        private static double WriteHeader(FixedContentEditor editor, ChecklistReportModel model, double cursorY)
        {
            // Dark header band
            DrawFilledRect(editor, 0, 0, PageWidth, 42, new RgbColor(30, 50, 80));

            editor.TextProperties.Font = FontsRepository.HelveticaBold;
            editor.TextProperties.FontSize = 14;
            editor.GraphicProperties.FillColor = ColorTextLight;
            editor.Position.Translate(Margin, 12);
            editor.DrawText("STIG Checklist Narrative Report");

            editor.TextProperties.Font = FontsRepository.Helvetica;
            editor.TextProperties.FontSize = 8;
            editor.Position.Translate(Margin, 30);
            editor.DrawText($"{model.Host.Hostname}  |  {model.Host.HostIP}  |  {DateTime.Now:yyyy-MM-dd HH:mm}");

            DrawFilledRect(editor, 0, PageHeight - 22, PageWidth, 22, new RgbColor(30, 50, 80));
            editor.TextProperties.Font = FontsRepository.Helvetica;
            editor.TextProperties.FontSize = 8;
            editor.GraphicProperties.FillColor = new RgbColor(180, 195, 215);
            editor.Position.Translate(Margin, PageHeight - 15);
            editor.DrawText("STIGreviewer  |  " + model.Stig.Classification);

            // Dropping 12 pt places the title at ToPageY(744) = 48, just below the 42 pt band.
            cursorY -= 12;
            var stigTitle = string.IsNullOrWhiteSpace(model.Stig.Title) ? model.Host.Hostname : model.Stig.Title;
            return WriteLine(editor, stigTitle, cursorY, 11, isBold: true);
        }

        /// <summary>
        /// Reserves 120 pt so the heading and the first host lines start on one page, then writes
        /// all eleven fields as one paragraph, one field per line.
        /// </summary>
        private static double WriteHostSection(RadFixedDocument document, ref RadFixedPage page, ref FixedContentEditor editor, ChecklistReportModel model, double cursorY)
        {
            cursorY = EnsureSpace(document, ref page, ref editor, cursorY, 120);
            cursorY = WriteLine(editor, "Host Information", cursorY, 14, isBold: true);

            var hostText = new System.Text.StringBuilder();
            AppendKeyValue(hostText, "Hostname", model.Host.Hostname);
            AppendKeyValue(hostText, "IP Address", model.Host.HostIP);
            AppendKeyValue(hostText, "MAC Address", model.Host.HostMAC);
            AppendKeyValue(hostText, "FQDN", model.Host.HostFQDN);
            AppendKeyValue(hostText, "Role", model.Host.Role);
            AppendKeyValue(hostText, "Technology Area", model.Host.TechnologyArea);
            AppendKeyValue(hostText, "Asset Type", model.Host.AssetType);
            AppendKeyValue(hostText, "Web/DB", model.Host.IsWebOrDatabase);
            AppendKeyValue(hostText, "Web DB Site", model.Host.WebDBSite);
            AppendKeyValue(hostText, "Web DB Instance", model.Host.WebDBInstance);
            AppendKeyValue(hostText, "Target Comment", model.Host.TargetComment);

            cursorY -= 6;
            // AppendKeyValue separates entries with AppendLine, and SplitParagraphs accepts either
            // line-break style, so each field becomes its own wrapped line.
            cursorY = WriteParagraph(document, ref page, ref editor, hostText.ToString(), cursorY);
            return cursorY;
        }

        /// <summary>
        /// Writes a heading with the finding count, then for each finding a bold wrapped title, a
        /// metadata line, five labelled blocks and a thin rule. Page and editor are threaded by ref
        /// so any step can move to a new page.
        /// </summary>
        private static double WriteFindingsSection(RadFixedDocument document, ref RadFixedPage page, ref FixedContentEditor editor, ChecklistReportModel model, double cursorY)
        {
            cursorY = EnsureSpace(document, ref page, ref editor, cursorY, 60);
            cursorY = WriteLine(editor, $"Findings ({model.Findings.Count})", cursorY, 14, isBold: true);

            foreach (var finding in model.Findings)
            {
                cursorY -= 12;
                // A finding needs 200 pt of room to start; with less, it begins at the top of a
                // new page rather than leaving its title stranded at the foot.
                cursorY = EnsureSpace(document, ref page, ref editor, cursorY, 200);

                var headerText = finding.VulnId + " - " + finding.Title;
                cursorY = WriteWrappedLine(document, ref page, ref editor, headerText, cursorY, 12, isBold: true);

                // CCI and AP lists are joined with commas; an empty list leaves its label with
                // nothing after it.
                var metaLine = $"Severity: {finding.Severity}  |  Status: {DisplayStatus(finding)}  |  Rule: {finding.RuleId}  |  CCI: {string.Join(", ", finding.Ccis)}  |  AP: {string.Join(", ", finding.APs)}";
                // The metadata goes out as one unwrapped line with no space check of its own,
                // inside the 200 pt reserved above.
                cursorY = WriteLine(editor, metaLine, cursorY, 9, isBold: false);

                cursorY -= 6;

                cursorY = WriteLabeledBlock(document, ref page, ref editor, "Discussion", finding.Discussion, cursorY);
                cursorY = WriteLabeledBlock(document, ref page, ref editor, "Check", finding.Check, cursorY);
                cursorY = WriteLabeledBlock(document, ref page, ref editor, "Fix", finding.Fix, cursorY);
                cursorY = WriteLabeledBlock(document, ref page, ref editor, "Finding Details", finding.FindingDetails, cursorY);
                cursorY = WriteLabeledBlock(document, ref page, ref editor, "Comments", finding.Comments, cursorY);

                cursorY -= 8;
                // The rule spans the 540 pt content width from the left margin, 8 pt below the
                // last block.
                editor.Position.Translate(Margin, ToPageY(cursorY));
                editor.GraphicProperties.StrokeThickness = 0.5;
                editor.GraphicProperties.StrokeColor = new RgbColor(200, 200, 200);
                editor.DrawLine(new Telerik.Documents.Primitives.Point(0, 0), new Telerik.Documents.Primitives.Point(540, 0));
            }

            return cursorY;
        }

        /// <summary>
        /// Keeps at least 60 pt so the label and the opening lines stay together. It then writes
        /// the 10 pt bold label and the body as a paragraph, printing "(none)" when the field is
        /// blank.
        /// </summary>
        private static double WriteLabeledBlock(RadFixedDocument document, ref RadFixedPage page, ref FixedContentEditor editor,
            string label, string text, double cursorY)
        {
            cursorY = EnsureSpace(document, ref page, ref editor, cursorY, 60);
            cursorY = WriteLine(editor, label, cursorY, 10, isBold: true);
            cursorY -= 2;
            var normalized = string.IsNullOrWhiteSpace(text) ? "(none)" : text.Trim();
            cursorY = WriteParagraph(document, ref page, ref editor, normalized, cursorY);
            cursorY -= 6;
            return cursorY;
        }

        /// <summary>
        /// Draws one unwrapped line at the cursor and returns the cursor one line lower (font size
        /// + 4, e.g. 18 for 14 pt). It never checks page space, so callers call EnsureSpace first.
        /// </summary>
        private static double WriteLine(FixedContentEditor editor, string text, double cursorY, double fontSize, bool isBold)
        {
            editor.Position.Translate(Margin, ToPageY(cursorY));
            editor.TextProperties.Font = isBold ? FontsRepository.HelveticaBold : FontsRepository.Helvetica;
            editor.TextProperties.FontSize = fontSize;
            editor.GraphicProperties.FillColor = ColorTextDark;
            editor.DrawText(text ?? string.Empty);
            return cursorY - (fontSize + 4);
        }

        /// <summary>
        /// Writes text as 9 pt lines wrapped to 540 pt, checking page space before every line, so
        /// long text flows across as many pages as needed.
        /// </summary>
        private static double WriteParagraph(
            RadFixedDocument document,
            ref RadFixedPage page,
            ref FixedContentEditor editor,
            string text,
            double cursorY)
        {
            var normalized = string.IsNullOrWhiteSpace(text) ? string.Empty : text.Trim();
            if (normalized.Length == 0)
            {
                // Blank input still advances the cursor by one 12 pt line.
                return cursorY - 12;
            }

            const double fontSize = 9;
            const double maxWidth = 540;
            const double lineHeight = 12;

            var paragraphs = SplitParagraphs(normalized);
            foreach (var paragraph in paragraphs)
            {
                // An empty segment is an explicit blank line in the source and advances one line
                // height. A segment of spaces only yields no wrapped lines and moves just the 2 pt
                // paragraph gap.
                if (paragraph.Length == 0)
                {
                    cursorY -= lineHeight;
                    continue;
                }

                var lines = WrapLine(fontSize, paragraph, maxWidth);
                foreach (var line in lines)
                {
                    cursorY = EnsureSpace(document, ref page, ref editor, cursorY, lineHeight);
                    editor.TextProperties.Font = FontsRepository.Helvetica;
                    editor.TextProperties.FontSize = fontSize;
                    editor.GraphicProperties.FillColor = new RgbColor(30, 30, 30);
                    editor.Position.Translate(Margin, ToPageY(cursorY));
                    editor.DrawText(line);
                    cursorY -= lineHeight;
                }

                // Adds 2 pt after each source paragraph.
                cursorY -= 2;
            }

            return cursorY;
        }

        /// <summary>
        /// Like WriteParagraph but with a caller-chosen size and weight and a line height of font
        /// size + 4. It does no paragraph splitting, so the text is wrapped only at spaces.
        /// </summary>
        private static double WriteWrappedLine(
            RadFixedDocument document,
            ref RadFixedPage page,
            ref FixedContentEditor editor,
            string text,
            double cursorY,
            double fontSize,
            bool isBold)
        {
            var normalized = string.IsNullOrWhiteSpace(text) ? string.Empty : text.Trim();
            if (normalized.Length == 0)
            {
                return cursorY - (fontSize + 4);
            }

            const double maxWidth = 540;
            var lineHeight = fontSize + 4;
            var lines = WrapLine(fontSize, normalized, maxWidth);

            foreach (var line in lines)
            {
                cursorY = EnsureSpace(document, ref page, ref editor, cursorY, lineHeight);
                editor.TextProperties.Font = isBold ? FontsRepository.HelveticaBold : FontsRepository.Helvetica;
                editor.TextProperties.FontSize = fontSize;
                editor.GraphicProperties.FillColor = new RgbColor(30, 30, 30);
                editor.Position.Translate(Margin, ToPageY(cursorY));
                editor.DrawText(line);
                cursorY -= lineHeight;
            }

            return cursorY;
        }

        private static IEnumerable<string> SplitParagraphs(string text)
        {
            // Normalize line endings and preserve explicit blank lines.
            text = text.Replace("\r\n", "\n").Replace('\r', '\n');
            // CRLF is replaced before lone CR, so a Windows break becomes one split rather than
            // two. Consecutive breaks yield empty strings that WriteParagraph turns into blank
            // lines.
            return text.Split('\n');
        }

        /// <summary>
        /// Greedy wrap: words join the current line while the estimated width fits; otherwise the
        /// line is emitted and the word starts the next one. Splitting on spaces with
        /// RemoveEmptyEntries collapses space runs, and text of only spaces returns no lines.
        /// </summary>
        private static IEnumerable<string> WrapLine(double fontSize, string text, double maxWidth)
        {
            var words = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return Array.Empty<string>();
            }

            var lines = new List<string>();
            var sb = new System.Text.StringBuilder();

            foreach (var word in words)
            {
                if (sb.Length == 0)
                {
                    // A line always starts through AppendWordOrSplit, so an over-wide first word
                    // is chunked rather than placed whole.
                    AppendWordOrSplit(fontSize, maxWidth, lines, sb, word);
                    continue;
                }

                // At 9 pt each character counts as 4.68 pt, so a line holds at most 115 characters
                // including spaces (540 / 4.68 ≈ 115.4).
                var candidate = sb.ToString() + " " + word;
                if (MeasureTextWidth(fontSize, candidate) <= maxWidth)
                {
                    sb.Append(' ').Append(word);
                    continue;
                }

                lines.Add(sb.ToString());
                sb.Clear();
                AppendWordOrSplit(fontSize, maxWidth, lines, sb, word);
            }

            if (sb.Length > 0)
            {
                lines.Add(sb.ToString());
            }

            return lines;
        }

        /// <summary>
        /// Called only with an empty builder. A word that fits is appended whole; otherwise it is
        /// cut into fitting chunks, full chunks go straight to lines, and the remainder stays in sb
        /// so later words can join it. Example at 9 pt: a 300-character token yields two
        /// 115-character lines and leaves 70 characters open.
        /// </summary>
        private static void AppendWordOrSplit(double fontSize, double maxWidth, List<string> lines, System.Text.StringBuilder sb, string word)
        {
            if (MeasureTextWidth(fontSize, word) <= maxWidth)
            {
                sb.Append(word);
                return;
            }

            // Hard-break extremely long tokens so assets/hashes cannot run off the page.
            var chunk = new System.Text.StringBuilder();
            foreach (var ch in word)
            {
                var attempt = chunk.ToString() + ch;
                // The empty-chunk test forces at least one character per chunk, so no empty line
                // is emitted even if one character alone exceeds the limit.
                if (MeasureTextWidth(fontSize, attempt) <= maxWidth || chunk.Length == 0)
                {
                    chunk.Append(ch);
                    continue;
                }

                lines.Add(chunk.ToString());
                chunk.Clear();
                chunk.Append(ch);
            }

            if (chunk.Length > 0)
            {
                sb.Append(chunk.ToString());
            }
        }

        /// <summary>
        /// Width is character count × size × 0.52 regardless of the glyphs, so wide and narrow text
        /// wrap at the same count; null counts as zero.
        /// </summary>
        private static double MeasureTextWidth(double fontSize, string text)
        {
            // Approximation adequate for wrapping logic when writer APIs do not expose measure.
            return (text?.Length ?? 0) * fontSize * 0.52;
        }

        /// <summary>
        /// Returns the cursor unchanged while the requested height still clears the 36 pt bottom
        /// margin: cursor 100 with 60 required passes (40 &gt; 36), but 90 does not. Otherwise it
        /// appends a page, replaces the caller's page and editor through the ref parameters, and
        /// returns 756, the top margin.
        /// </summary>
        private static double EnsureSpace(RadFixedDocument document, ref RadFixedPage page, ref FixedContentEditor editor, double cursorY, double requiredHeight)
        {
            if (cursorY - requiredHeight > Margin)
            {
                return cursorY;
            }

            page = AddPage(document);
            editor = new FixedContentEditor(page);
            return PageHeight - Margin;
        }

        /// <summary>
        /// Puts a line break before every entry but the first, so the block has no trailing empty
        /// line; blank values print as "(none)" and the others are trimmed.
        /// </summary>
        private static void AppendKeyValue(System.Text.StringBuilder sb, string key, string value)
        {
            if (sb.Length > 0)
            {
                sb.AppendLine();
            }

            sb.Append(key).Append(": ").Append(string.IsNullOrWhiteSpace(value) ? "(none)" : value.Trim());
        }

        /// <summary>
        /// Draws three bordered boxes across the content width, each with a left colour strip, the
        /// count in the band colour, and the band label. Layers go shadow, card, strip, border, in
        /// that order.
        /// </summary>
        private static void DrawSeverityBoxes(FixedContentEditor editor, (string Label, int Count, RgbColor Color)[] bySeverity, double topY)
        {
            // (540 − 20) / 3 ≈ 173.33 pt with two 10 pt gaps, so the third box ends at 576, the
            // right margin.
            const double boxW = (540 - 20) / 3.0;
            const double boxH = 44;

            for (var i = 0; i < bySeverity.Length; i++)
            {
                var (label, count, color) = bySeverity[i];
                var boxX = Margin + i * (boxW + 10);

                DrawFilledRect(editor, boxX + 2, topY + 2, boxW, boxH, new RgbColor(200, 200, 205));
                DrawFilledRect(editor, boxX, topY, boxW, boxH, ColorCardBg);
                DrawFilledRect(editor, boxX, topY, 5, boxH, color);
                DrawRect(editor, boxX, topY, boxW, boxH, ColorBorder, 0.5);

                editor.TextProperties.Font = FontsRepository.HelveticaBold;
                editor.TextProperties.FontSize = 20;
                editor.GraphicProperties.FillColor = color;
                editor.Position.Translate(boxX + 12, topY + 8);
                editor.DrawText(count.ToString());

                editor.TextProperties.Font = FontsRepository.Helvetica;
                editor.TextProperties.FontSize = 8;
                editor.GraphicProperties.FillColor = new RgbColor(90, 90, 90);
                editor.Position.Translate(boxX + 12, topY + 33);
                editor.DrawText(label);
            }
        }
    }
}
