// Stand-in for Telerik Document Processing (spreadsheet model): only the members the project calls.
// The model wraps a ClosedXML workbook; Telerik's 0-based row/column indexes map to ClosedXML's 1-based ones.
using ClosedXML.Excel;
using Telerik.Documents.Common.Model;
using Telerik.Documents.Spreadsheet.Model;

namespace Telerik.Documents.Spreadsheet.Model
{
    public sealed class Workbook
    {
        public Workbook() : this(new XLWorkbook()) { }
        internal Workbook(XLWorkbook book) { Book = book; Worksheets = new WorksheetCollection(book); }
        internal XLWorkbook Book { get; }
        public WorksheetCollection Worksheets { get; }
    }

    public sealed class WorksheetCollection : IEnumerable<Worksheet>
    {
        private readonly XLWorkbook _book;
        private readonly List<Worksheet> _sheets;

        internal WorksheetCollection(XLWorkbook book)
        {
            _book = book;
            _sheets = book.Worksheets.Select(ws => new Worksheet(ws)).ToList();
        }

        public Worksheet Add()
        {
            var n = _sheets.Count + 1;
            while (_book.Worksheets.Contains("Sheet" + n)) n++;
            var sheet = new Worksheet(_book.Worksheets.Add("Sheet" + n));
            _sheets.Add(sheet);
            return sheet;
        }

        public IEnumerator<Worksheet> GetEnumerator() => _sheets.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class Worksheet
    {
        internal Worksheet(IXLWorksheet sheet)
        {
            Sheet = sheet;
            Cells = new Cells(sheet);
            Columns = new Columns(sheet);
            Rows = new Rows(sheet);
            GroupingProperties = new GroupingProperties(sheet);
        }

        internal IXLWorksheet Sheet { get; }
        public string Name => Sheet.Name;
        public Cells Cells { get; }
        public Columns Columns { get; }
        public Rows Rows { get; }
        public GroupingProperties GroupingProperties { get; }

        /// <summary>From A1 to the last row and column holding a value; null for an empty sheet.</summary>
        public CellRange? UsedCellRange
        {
            get
            {
                var lastRow = Sheet.LastRowUsed()?.RowNumber() ?? 0;
                var lastColumn = Sheet.LastColumnUsed()?.ColumnNumber() ?? 0;
                return lastRow == 0 ? null : new CellRange(new CellIndex(0, 0), new CellIndex(lastRow - 1, lastColumn - 1));
            }
        }
    }

    public sealed class CellIndex
    {
        public CellIndex(int rowIndex, int columnIndex) { RowIndex = rowIndex; ColumnIndex = columnIndex; }
        public int RowIndex { get; }
        internal int ColumnIndex { get; }
    }

    public sealed class CellRange
    {
        public CellRange(CellIndex fromIndex, CellIndex toIndex) { FromIndex = fromIndex; ToIndex = toIndex; }
        public CellIndex FromIndex { get; }
        internal CellIndex ToIndex { get; }
        public int RowCount => ToIndex.RowIndex - FromIndex.RowIndex + 1;
    }

    public sealed class GroupingProperties
    {
        private readonly IXLWorksheet _sheet;
        internal GroupingProperties(IXLWorksheet sheet) { _sheet = sheet; }

        public bool SummaryRowIsBelow
        {
            get => _sheet.Outline.SummaryVLocation == XLOutlineSummaryVLocation.Bottom;
            set => _sheet.Outline.SummaryVLocation = value ? XLOutlineSummaryVLocation.Bottom : XLOutlineSummaryVLocation.Top;
        }
    }

    public sealed class Cells
    {
        private readonly IXLWorksheet _sheet;
        internal Cells(IXLWorksheet sheet) { _sheet = sheet; }
        public CellSelection this[int rowIndex, int columnIndex] => this[rowIndex, columnIndex, rowIndex, columnIndex];
        public CellSelection this[int fromRowIndex, int fromColumnIndex, int toRowIndex, int toColumnIndex] =>
            new(_sheet.Range(fromRowIndex + 1, fromColumnIndex + 1, toRowIndex + 1, toColumnIndex + 1));
    }

    public interface ICellValue
    {
        string RawValue { get; }
    }

    public sealed class RangePropertyValue<T>
    {
        internal RangePropertyValue(T value) { Value = value; }
        public T Value { get; }
    }

    public sealed class CellSelection
    {
        private readonly IXLRange _range;
        internal CellSelection(IXLRange range) { _range = range; }

        public void SetValue(double value) => _range.Value = value;
        public void SetValue(bool value) => _range.Value = value;
        public void SetValue(DateTime value) => _range.Value = value;
        public void SetValueAsText(string value) => _range.Value = value;
        public void SetIsBold(bool value) => _range.Style.Font.Bold = value;
        /// <summary>A solid fill in the background colour (ClosedXML makes the pattern solid).</summary>
        public void SetFill(PatternFill fill) => _range.Style.Fill.BackgroundColor = fill.BackgroundColor.ToXLColor();

        /// <summary>The value of the first cell; RawValue is its text as stored ("" when empty).</summary>
        public RangePropertyValue<ICellValue> GetValue() => new(new CellValue(_range.FirstCell().Value));

        private sealed class CellValue : ICellValue
        {
            private readonly XLCellValue _value;
            public CellValue(XLCellValue value) { _value = value; }
            public string RawValue => _value.IsBlank ? string.Empty : _value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public sealed class Columns
    {
        private readonly IXLWorksheet _sheet;
        internal Columns(IXLWorksheet sheet) { _sheet = sheet; }
        public ColumnSelection this[int columnIndex] => this[columnIndex, columnIndex];
        public ColumnSelection this[int fromIndex, int toIndex] => new(_sheet.Columns(fromIndex + 1, toIndex + 1));
    }

    public sealed class ColumnSelection
    {
        private readonly IXLColumns _columns;
        internal ColumnSelection(IXLColumns columns) { _columns = columns; }
        public void AutoFitWidth() => _columns.AdjustToContents();
        /// <summary>Width in pixels, at about 7 pixels to one character of Excel's column width.</summary>
        public void SetWidth(ColumnWidth width) => _columns.Width = width.Value / 7.0;
    }

    public sealed class ColumnWidth
    {
        public ColumnWidth(double value, bool isCustom) { Value = value; }
        internal double Value { get; }
    }

    public sealed class Rows
    {
        private readonly IXLWorksheet _sheet;
        internal Rows(IXLWorksheet sheet) { _sheet = sheet; }
        public RowSelection this[int fromIndex, int toIndex] => new(_sheet.Rows(fromIndex + 1, toIndex + 1));
    }

    public sealed class RowSelection
    {
        private readonly IXLRows _rows;
        internal RowSelection(IXLRows rows) { _rows = rows; }
        /// <summary>Adds one outline level to the rows.</summary>
        public void Group() => _rows.Group();
    }

    public enum PatternType { Solid }

    public sealed class PatternFill
    {
        /// <summary>Only solid fills are used: the background colour fills the cells.</summary>
        public PatternFill(PatternType patternType, ThemableColor patternColor, ThemableColor backgroundColor) { BackgroundColor = backgroundColor; }

        internal ThemableColor BackgroundColor { get; }
    }

    internal static class ColorExtensions
    {
        public static XLColor ToXLColor(this ThemableColor color) =>
            XLColor.FromArgb(color.LocalValue.A, color.LocalValue.R, color.LocalValue.G, color.LocalValue.B);
    }
}

namespace Telerik.Documents.Spreadsheet.FormatProviders.OpenXml.Xlsx
{
    public sealed class XlsxFormatProvider
    {
        /// <summary>Reads an XLSX workbook. A <paramref name="timeout"/> of null means no limit; once it has
        /// passed the import is cancelled (TimeSpan.Zero cancels at once).</summary>
        public Workbook Import(Stream input, TimeSpan? timeout)
        {
            // The token is only checked before and after ClosedXML reads the stream, so a read
            // that runs past the timeout still completes; Telerik stops a long import once its
            // timeout has passed.
            using var cts = timeout is { } t ? new CancellationTokenSource(t) : new CancellationTokenSource();
            cts.Token.ThrowIfCancellationRequested();
            var book = new XLWorkbook(input);
            cts.Token.ThrowIfCancellationRequested();
            return new Workbook(book);
        }

        public void Export(Workbook workbook, Stream output) => workbook.Book.SaveAs(output);
    }
}
