/*
 * Checks the narrative report exporters and the Excel findings import against fixture data.
 * Host1Report parses a copy of Demo_HOST1.ckl into a ChecklistReportModel that both exporters
 * render. PdfText and the Open XML SDK pull the text back out for assertions. FindingsWorkbook
 * writes a small workbook to disk, TelerikExcelFindingsReader reads it, and
 * ExcelFindingsImportFlow walks dialogs answered by FakeDialogs. The flow returns null as soon as
 * one dialog is cancelled.
 */
using System.Text;
using ClosedXML.Excel;
using DocumentFormat.OpenXml.Packaging;
using PdfSharpCore.Pdf.Content;
using PdfSharpCore.Pdf.Content.Objects;
using PdfSharpCore.Pdf.IO;
using STIGReviewer.Tests.Core;
using VelriLio.Core.DataStores;
using VelriLio.Core.Helpers;
using VelriLio.Core.Models;
using VelriLio.Core.Services;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace STIGReviewer.Tests.CoreC;

/// <summary>Narrative PDF/DOCX reports and the Excel findings import.</summary>
[Collection("Core")]
public class DocumentJobsTests(CoreFixture fx)
{
    /// <summary>
    /// Each call builds a parser over an empty STIG library store.
    /// </summary>
    private ChecklistParserService Parser() =>
        new(fx.ControlInfo, FakeSettings.Create(), new STIGLibraryFunctions(new STIGLibraryDataStore()));

    /// <summary>HOST1: V-1001 and V-1003 Open, V-1002 NotAFinding, V-1004 Not_Reviewed (raw CKL statuses).</summary>
    private async Task<ChecklistReportModel> Host1Report()
    {
        var data = await Parser().ReadChecklistFileDataAsync(CoreFixture.Copy("Demo_HOST1.ckl"));
        // The report takes the checklist's primary STIG, its host and all parsed findings.
        return new ChecklistReportModel { Stig = data.PrimaryStig, Host = data.Host, Findings = data.Findings };
    }

    /// <summary>The text operands of every page's content stream, one per line.</summary>
    private static string PdfText(byte[] pdf)
    {
        var sb = new StringBuilder();
        void Walk(CObject o)
        {
            // Collects each string operand in content order. Text drawn by separate operations
            // lands on separate lines, so a search only finds a string drawn by one operation.
            if (o is CString s) sb.AppendLine(s.Value);
            else if (o is COperator op) Walk(op.Operands);
            else if (o is CSequence seq) foreach (var child in seq) Walk(child);
        }
        using var doc = PdfReader.Open(new MemoryStream(pdf), PdfDocumentOpenMode.Import);
        foreach (var page in doc.Pages) Walk(ContentReader.ReadContent(page));
        return sb.ToString();
    }

    [Fact]
    public async Task NarrativePdf_HoldsHostFindingsAndStatusCounts()
    {
        var pdf = await new TelerikChecklistPdfExportService().CreateNarrativePdfAsync(await Host1Report());

        var text = PdfText(pdf);
        Assert.Contains("HOST1", text);
        Assert.Contains("V-1001 - The system must enforce password complexity.", text);
        // With four findings, two Open is 50.0% and one of each other status is 25.0%.
        Assert.Contains("Open: 2  (50.0%)", text);
        Assert.Contains("Not a Finding: 1  (25.0%)", text);
        Assert.Contains("Not Reviewed: 1  (25.0%)", text);
        Assert.Contains("Status: Not A Finding", text);
    }

    [Fact]
    public async Task NarrativeDocx_HoldsHostFindingsAndStatusCounts()
    {
        var docx = await new TelerikChecklistWordExportService().CreateNarrativeDocxAsync(await Host1Report());

        using var word = WordprocessingDocument.Open(new MemoryStream(docx), false);
        var body = word.MainDocumentPart!.Document.Body!;
        var paragraphs = body.Descendants<W.Paragraph>().Select(p => p.InnerText).ToList();
        Assert.Contains("HOST1", paragraphs);
        // The Word heading joins id and title with an en dash, where the PDF uses a hyphen.
        Assert.Contains("V-1001 – The system must enforce password complexity.", paragraphs);
        // Score cards: Total, Open, Not A Finding, Not Reviewed, Not Applicable.
        var cards = body.Elements<W.Table>().First().Elements<W.TableRow>().First().Elements<W.TableCell>().Select(c => c.InnerText);
        // These counts match HOST1: four findings, two Open, one each of the next two and none Not
        // Applicable.
        Assert.Equal(["4", "2", "1", "1", "0"], cards);
        // Bold runs use the "Strong" style, which the document defines.
        var strong = word.MainDocumentPart.StyleDefinitionsPart!.Styles!.Elements<W.Style>().Single(s => s.StyleId == "Strong");
        Assert.NotNull(strong.StyleRunProperties!.Bold);
    }

    /// <summary>Sheets "Notes" and "Findings"; Findings has a title row, headers on row 2, a blank row between findings.</summary>
    private static string FindingsWorkbook()
    {
        var path = Path.Combine(Directory.CreateTempSubdirectory("findings-xlsx-").FullName, "findings.xlsx");
        using var book = new XLWorkbook();
        book.AddWorksheet("Notes").Cell(1, 1).Value = "scan notes";
        var ws = book.AddWorksheet("Findings");
        ws.Cell(1, 1).Value = "Scan results";
        string[][] rows =
        [
            ["Rule", "Status", "Details", "Comments", "status"],
            ["SV-1001r1_rule", "Open", "minlen = 8", "ticket 12", ""],
            ["", "", "", "", ""],
            ["SV-1003r1_rule", " NotAFinding ", "", "banner set", ""],
        ];
        // Array row r goes to sheet row r + 2. Headers sit on row 2 under the title, the blank row
        // is row 4 and the second finding is row 5. The fifth header, "status", repeats Status in
        // lower case, and the padded " NotAFinding " tests trimming.
        for (var r = 0; r < rows.Length; r++)
            for (var c = 0; c < rows[r].Length; c++)
                ws.Cell(r + 2, c + 1).Value = rows[r][c];
        book.SaveAs(path);
        return path;
    }

    /// <summary>Answers each dialog by its title; a title not listed is cancelled.</summary>
    private sealed class FakeDialogs(Dictionary<string, string> picks, int? headerRow) : ISelectionDialogService
    {
        public List<string> Asked { get; } = [];

        public Task<string?> PickOneAsync(string title, IReadOnlyList<string> options, string? message = null, CancellationToken cancellationToken = default)
        {
            Asked.Add(title);
            // A pick is returned only when it is listed and among the offered options. Otherwise
            // the result is null, which the flow takes as a cancel. Asked keeps every title in
            // call order.
            return Task.FromResult(picks.TryGetValue(title, out var pick) && options.Contains(pick) ? pick : null);
        }

        /// <summary>
        /// The header-row dialog returns the given row, or null to cancel, and is not recorded in
        /// Asked.
        /// </summary>
        public Task<int?> PickHeaderRowIndexAsync(string title, int initialValue, int minValue, int maxValue, CancellationToken cancellationToken = default) =>
            Task.FromResult(headerRow);
    }

    /// <summary>
    /// "(none)" leaves comments unmapped, so imported Comments come back empty even though the
    /// sheet has a Comments column.
    /// </summary>
    private static Dictionary<string, string> AllPicks() => new()
    {
        ["Select Worksheet"] = "Findings",
        ["Vuln ID Column"] = "Rule",
        ["Vuln ID Type"] = nameof(ExcelVulnIdType.RuleId),
        ["Status Column"] = "Status",
        ["Finding Details Column"] = "Details",
        ["Comments Column"] = "(none)",
    };

    [Fact]
    public async Task ExcelReader_ListsSheetsAndHeadersOfTheChosenRow()
    {
        var path = FindingsWorkbook();
        var reader = new TelerikExcelFindingsReader();

        Assert.Equal(["Notes", "Findings"], (await reader.GetWorkbookInfoAsync(path)).WorksheetNames);
        // Sheet names match without case, and the header row index is 1-based: row 2 here.
        var headers = await reader.GetWorksheetHeadersAsync(path, "findings", 2);
        Assert.Equal("Findings", headers.WorksheetName);
        // "status" repeats "Status" ignoring case: the leftmost column wins.
        Assert.Equal(["Rule", "Status", "Details", "Comments"], headers.Headers);
        // A mapping that names a header the sheet lacks throws rather than returning no rows.
        await Assert.ThrowsAsync<InvalidOperationException>(() => reader.ReadFindingsAsync(path, "Findings", 2,
            new ExcelFindingsColumnMapping { VulnIdHeader = "Vuln ID", StatusHeader = "Status" }));
    }

    [Fact]
    public async Task ExcelImportFlow_ReadsTheMappedRows()
    {
        var path = FindingsWorkbook();

        var import = await new ExcelFindingsImportFlow(new TelerikExcelFindingsReader(), new FakeDialogs(AllPicks(), 2)).ImportAsync(path);

        Assert.NotNull(import);
        Assert.Equal(ExcelVulnIdType.RuleId, import.Mapping.VulnIdType);
        Assert.Equal(2, import.HeaderRowIndex);
        // The blank row is skipped and " NotAFinding " is trimmed. Comments are empty because none
        // was mapped.
        Assert.Equal(
            [("SV-1001r1_rule", "Open", "minlen = 8", ""), ("SV-1003r1_rule", "NotAFinding", "", "")],
            import.Results.Select(r => (r.VulnId, r.Status, r.FindingDetails, r.Comments)));
    }

    [Theory]
    [InlineData("Select Worksheet")]
    [InlineData("Status Column")]
    [InlineData("Comments Column")]
    public async Task ExcelImportFlow_CancelledPickGivesNull(string cancelled)
    {
        var picks = AllPicks();
        picks.Remove(cancelled);
        var dialogs = new FakeDialogs(picks, 2);

        // Removing one answer cancels that dialog. The flow returns null and asks nothing after
        // it, so that title is the last one asked.
        Assert.Null(await new ExcelFindingsImportFlow(new TelerikExcelFindingsReader(), dialogs).ImportAsync(FindingsWorkbook()));
        Assert.Equal(cancelled, dialogs.Asked.Last());
    }

    [Fact]
    public async Task ExcelImportFlow_CancelledHeaderRowGivesNull()
    {
        var dialogs = new FakeDialogs(AllPicks(), null);

        Assert.Null(await new ExcelFindingsImportFlow(new TelerikExcelFindingsReader(), dialogs).ImportAsync(FindingsWorkbook()));
        // The header row is asked right after the worksheet, so cancelling there stops the flow
        // before any column pick.
        Assert.Equal(["Select Worksheet"], dialogs.Asked);
    }
}
