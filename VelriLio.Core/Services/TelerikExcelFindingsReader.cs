/*
 * Reads STIG findings out of .xlsx workbooks in three steps a caller can chain: list the worksheet
 * names, list the header texts in one worksheet's header row, then read one finding per data row
 * using a mapping from header text to field. Each public method checks the path, loads the whole
 * workbook again and, where a worksheet is named, finds it with a case-insensitive match. Row and
 * column numbers in the public methods and in the header map are 1-based; they become 0-based only
 * when a cell is actually read. Header lookups go through a case-insensitive map from header text
 * to column number.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using VelriLio.Core.Models;
using Telerik.Documents.Spreadsheet.FormatProviders.OpenXml.Xlsx;
using Telerik.Documents.Spreadsheet.Model;

namespace VelriLio.Core.Services
{
    /// <summary>
    /// Reads Excel workbooks using Telerik XLSX (.xlsx only; no .xls support).
    /// </summary>
    public sealed partial class TelerikExcelFindingsReader : IExcelFindingsReader
    {
        public async Task<ExcelWorkbookInfo> GetWorkbookInfoAsync(string excelFilePath, CancellationToken cancellationToken = default)
        {
            ValidatePath(excelFilePath);
            cancellationToken.ThrowIfCancellationRequested();

            var workbook = await LoadWorkbookAsync(excelFilePath, cancellationToken);
            // Worksheets whose names are blank are left out of the list.
            var sheetNames = workbook.Worksheets
                .Select(w => w.Name)
                .Where(n => !string.IsNullOrWhiteSpace(n))
                .ToList();

            return new ExcelWorkbookInfo
            {
                FilePath = excelFilePath,
                WorksheetNames = sheetNames,
            };
        }

        public async Task<ExcelWorksheetHeaders> GetWorksheetHeadersAsync(
            string excelFilePath,
            string worksheetName,
            int headerRowIndex = 1,
            CancellationToken cancellationToken = default)
        {
            ValidatePath(excelFilePath);
            if (string.IsNullOrWhiteSpace(worksheetName))
                throw new ArgumentException("Worksheet name is required.", nameof(worksheetName));
            if (headerRowIndex < 1)
                throw new ArgumentOutOfRangeException(nameof(headerRowIndex), "Header row index must be >= 1.");

            cancellationToken.ThrowIfCancellationRequested();
            var workbook = await LoadWorkbookAsync(excelFilePath, cancellationToken);
            var worksheet = FindWorksheet(workbook, worksheetName);

            var headerMap = BuildHeaderIndexMap(worksheet, headerRowIndex);

            // Sorting by column number gives the headers in their left-to-right order in the
            // sheet, not in dictionary order.
            var headers = headerMap
                .OrderBy(kvp => kvp.Value)
                .Select(kvp => kvp.Key)
                .ToList();

            return new ExcelWorksheetHeaders
            {
                WorksheetName = worksheet.Name,
                HeaderRowIndex = headerRowIndex,
                Headers = headers,
            };
        }

        public async Task<ExcelFindingsImport> ReadFindingsAsync(
            string excelFilePath,
            string worksheetName,
            int headerRowIndex,
            ExcelFindingsColumnMapping mapping,
            CancellationToken cancellationToken = default)
        {
            ValidatePath(excelFilePath);
            if (string.IsNullOrWhiteSpace(worksheetName))
                throw new ArgumentException("Worksheet name is required.", nameof(worksheetName));
            if (headerRowIndex < 1)
                throw new ArgumentOutOfRangeException(nameof(headerRowIndex), "Header row index must be >= 1.");
            // A null mapping is replaced by a default mapping, which must still pass the
            // required-field check below.
            if (mapping is null)
                mapping = new ExcelFindingsColumnMapping();
            if (!mapping.HasRequiredFields())
                throw new ArgumentException("Column mapping must include at least VulnId and Status.", nameof(mapping));

            cancellationToken.ThrowIfCancellationRequested();
            var workbook = await LoadWorkbookAsync(excelFilePath, cancellationToken);
            var worksheet = FindWorksheet(workbook, worksheetName);
            var headerMap = BuildHeaderIndexMap(worksheet, headerRowIndex);

            // Only the VulnId and Status headers must be present; a missing one stops the whole
            // import rather than giving empty values.
            if (!headerMap.TryGetValue(mapping.VulnIdHeader, out var vulnColumn))
                throw new InvalidOperationException("Header not found: " + mapping.VulnIdHeader);

            if (!headerMap.TryGetValue(mapping.StatusHeader, out var statusColumn))
                throw new InvalidOperationException("Header not found: " + mapping.StatusHeader);

            // Optional columns: a missing header, or a null header name turned into an empty key
            // that can never be in the map, leaves the column number at 0. The `> 0` checks in the
            // loop then give an empty string for that field.
            headerMap.TryGetValue(mapping.FindingDetailsHeader ?? string.Empty, out var detailsColumn);
            headerMap.TryGetValue(mapping.CommentsHeader ?? string.Empty, out var commentsColumn);

            var used = worksheet.UsedCellRange;
            // This gives the 1-based last used row. For example, a used range starting at 0-based
            // row 0 with 50 rows gives 50. On an empty sheet it becomes headerRowIndex, so the
            // loop below reads no rows.
            int lastRow1 = used == null
                ? headerRowIndex
                : used.FromIndex.RowIndex + used.RowCount;

            var results = new List<ExcelFindingResult>();

            for (int r1 = headerRowIndex + 1; r1 <= lastRow1; r1++)
            {
                cancellationToken.ThrowIfCancellationRequested();

                string vulnId = ReadCellText(worksheet, r1, vulnColumn);
                string status = ReadCellText(worksheet, r1, statusColumn);

                // A row is dropped only when both VulnId and Status are blank. A row with just one
                // of them filled is kept, so callers can still get entries with an empty VulnId or
                // Status.
                if (string.IsNullOrWhiteSpace(vulnId) && string.IsNullOrWhiteSpace(status))
                    continue;

                string findingDetails = detailsColumn > 0 ? ReadCellText(worksheet, r1, detailsColumn) : string.Empty;
                string comments       = commentsColumn > 0 ? ReadCellText(worksheet, r1, commentsColumn) : string.Empty;

                results.Add(new ExcelFindingResult
                {
                    VulnId          = vulnId ?? string.Empty,
                    Status          = status ?? string.Empty,
                    FindingDetails  = findingDetails ?? string.Empty,
                    Comments        = comments ?? string.Empty,
                });
            }

            return new ExcelFindingsImport
            {
                WorksheetName = worksheet.Name,
                HeaderRowIndex = headerRowIndex,
                Mapping = mapping,
                Results = results,
            };
        }

        private static void ValidatePath(string excelFilePath)
        {
            if (string.IsNullOrWhiteSpace(excelFilePath))
                throw new ArgumentException("Excel file path is required.", nameof(excelFilePath));
            if (!File.Exists(excelFilePath))
                throw new FileNotFoundException("Excel file not found.", excelFilePath);
        }

        private static async Task<Workbook> LoadWorkbookAsync(string excelFilePath, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            // The import is synchronous, so it runs on a thread-pool thread. The token can only
            // stop the task before it starts; once the import has begun it runs to the end.
            return await Task.Run(() =>
            {
                var provider = new XlsxFormatProvider();
                using var stream = File.OpenRead(excelFilePath);
                // The file stream is disposed when the import returns or throws.
                // A null timeout lets the import run to the end.
                return provider.Import(stream, null);
            }, cancellationToken);
        }

        private static Worksheet FindWorksheet(Workbook workbook, string worksheetName)
        {
            // If two sheets differ only by letter case, the first one in workbook order is used.
            var worksheet = workbook.Worksheets.FirstOrDefault(w => string.Equals(w.Name, worksheetName, StringComparison.OrdinalIgnoreCase));
            if (worksheet is null)
                throw new InvalidOperationException("Worksheet not found: " + worksheetName);
            return worksheet;
        }

        /// <summary>
        /// Returns header text mapped to its 1-based column number. If a header text appears more
        /// than once, ignoring case, only its leftmost column is kept.
        /// </summary>
        private static Dictionary<string, int> BuildHeaderIndexMap(Worksheet worksheet, int headerRowIndex1)
        {
            int headerRowIndex0 = headerRowIndex1 - 1;

            // Don't rely on UsedCellRange to decide where headers end; it sometimes
            // returns only a single column depending on how the workbook is authored.
            // Instead, scan a reasonable range and stop after a short run of blanks.
            int maxEmptyRun = 8;

            var map = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            int emptyRun = 0;

            // At most 256 columns are read, so headers in column 257 or later are never found.
            for (int c0 = 0; c0 < 256; c0++)
            {
                string raw = ReadCellText0(worksheet, headerRowIndex0, c0);
                if (string.IsNullOrWhiteSpace(raw))
                {
                    emptyRun++;
                    // Blanks before the first header don't end the scan. Example: headers in A–C
                    // and blanks from D on; emptyRun reaches 8 at K (c0 = 10) and the loop stops.
                    // If the header row is blank, all 256 columns are read and the map comes back
                    // empty.
                    if (emptyRun >= maxEmptyRun && map.Count > 0)
                        break;
                    continue;
                }

                emptyRun = 0;

                int colIndex1 = c0 + 1;
                // With the case-insensitive comparer, "Status" in C and "STATUS" in F both hit the
                // same key, so F is ignored.
                if (!map.ContainsKey(raw))
                    map.Add(raw, colIndex1);
            }

            return map;
        }

        private static string ReadCellText(Worksheet worksheet, int rowIndex1, int colIndex1)
        {
            // Indices below 1, such as the 0 left by a missing optional column, give an empty
            // string without touching the worksheet.
            if (rowIndex1 < 1 || colIndex1 < 1)
                return string.Empty;
            return ReadCellText0(worksheet, rowIndex1 - 1, colIndex1 - 1);
        }

        private static string ReadCellText0(Worksheet worksheet, int rowIndex0, int colIndex0)
        {
            // The cell's text as stored, trimmed; an empty cell gives an empty string.
            return worksheet.Cells[rowIndex0, colIndex0].GetValue().Value.RawValue?.Trim() ?? string.Empty;
        }
    }
}
