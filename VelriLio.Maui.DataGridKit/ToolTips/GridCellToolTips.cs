using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using Microsoft.Maui.Controls.Shapes;
using VelriLio.Maui.DataGridKit.Selection;
using Telerik.Maui.Controls;
using Telerik.Maui.Controls.DataGrid;

namespace VelriLio.Maui.DataGridKit.ToolTips;

/// <summary>
/// Attached properties that turn a grid's columns into clipped labels with native tooltips
/// (CSS-ellipsis style: (...) when the text exceeds the column width). Apply to the DataGrid.
/// </summary>
public static class GridCellToolTips {
 
    private const string AllColumnsToken = "*";
 
    public static readonly BindableProperty ColumnsProperty =
        BindableProperty.CreateAttached(
            "Columns", typeof(string), typeof(RadDataGrid), defaultValue: null,
            propertyChanged: OnColumnsChangedProperty);
 
    public static string GetColumns(BindableObject bo) => (string)bo.GetValue(ColumnsProperty);
    public static void SetColumns(BindableObject bo, string value) => bo.SetValue(ColumnsProperty, value);
 
    public static readonly BindableProperty MaxLinesProperty =
        BindableProperty.CreateAttached(
            "MaxLines", typeof(int), typeof(RadDataGrid), defaultValue: 1,
            propertyChanged: OnColumnsChangedProperty);
 
    public static int GetMaxLines(BindableObject bo) => (int)bo.GetValue(MaxLinesProperty);
    public static void SetMaxLines(BindableObject bo, int value) => bo.SetValue(MaxLinesProperty, value);
 
    private static readonly BindableProperty TemplatedProperty =
        BindableProperty.CreateAttached("Templated", typeof(bool), typeof(RadDataGrid), false);
 
    // Signature of the template this column currently carries ("mode|lines|format"); lets
    // re-application detect that the indexer mode changed and the template must be rebuilt.
    private static readonly BindableProperty AppliedSignatureProperty =
        BindableProperty.CreateAttached("AppliedSignature", typeof(string), typeof(RadDataGrid), null);
 
    private static void OnColumnsChangedProperty(BindableObject bindable, object oldValue, object newValue) {
        if (bindable is not RadDataGrid grid) {
            return;
        }
 
        // Each handler is removed before it is added so that repeated Columns or MaxLines changes
        // never stack duplicate subscriptions on the same grid.
        grid.Loaded -= OnGridLoaded;
        grid.Loaded += OnGridLoaded;
 
        grid.Columns.CollectionChanged -= OnGridColumnsChanged;
        grid.Columns.CollectionChanged += OnGridColumnsChanged;
 
        grid.PropertyChanged -= OnGridPropertyChanged;
        grid.PropertyChanged += OnGridPropertyChanged;
 
        // Discarded on purpose: the property-changed callback cannot await, and Apply is
        // idempotent through the signature check, so overlapping runs only repeat work.
        _ = ApplyWhenReadyAsync(grid);
    }
 
    /// <summary>
    /// Re-applies once the grid binds a row source, so template mode (indexer vs bound) tracks the
    /// data shape even when it arrives late or is swapped at runtime.
    /// </summary>
    private static void OnGridPropertyChanged(object sender, PropertyChangedEventArgs e) {
        if (sender is RadDataGrid grid && e.PropertyName == RadDataGrid.ItemsSourceProperty.PropertyName) {
            Apply(grid);
        }
    }
 
    private static async void OnGridLoaded(object sender, EventArgs e) {
        if (sender is RadDataGrid grid) {
            await ApplyWhenReadyAsync(grid);
        }
    }
 
    private static void OnGridColumnsChanged(object sender, NotifyCollectionChangedEventArgs e) {
        if (e.NewItems is null) {
            return;
        }
 
        foreach (object item in e.NewItems) {
            if (item is DataGridColumn { DataGrid: { } grid }) {
                Apply(grid);
                return;
            }
        }
    }
 
    private static async Task ApplyWhenReadyAsync(RadDataGrid grid) {
        // Polls up to 40 times at 25 ms, so at most about one second, for columns to appear; after
        // that Apply runs anyway, and a grid that is still empty simply gets nothing templated now
        // and is picked up later by the column and ItemsSource handlers.
        for (int i = 0; i < 40 && grid.Columns.Count == 0; i++) {
            await Task.Delay(25);
        }
 
        Apply(grid);
    }
 
    private static void Apply(RadDataGrid grid) {
        string[] tokens = SplitCsv(GetColumns(grid));
        bool wholeSpreadsheet = tokens.Any(t => t == AllColumnsToken);
        int maxLines = GetMaxLines(grid);
 
        // Decide indexer mode by the row source: DataView rows resolve each column through
        // RowValueConverter; other row objects bind each column's PropertyName directly.
        bool knowsType = grid.ItemsSource is not null;
        bool indexerMode = grid.ItemsSource is DataView;
 
        foreach (DataGridColumn column in grid.Columns) {
            // A column is reverted when it is not typed, has no PropertyName, is the selection
            // column, or matches no token; "*" matches every eligible column.
            if (column is not DataGridTypedColumn typed || string.IsNullOrWhiteSpace(typed.PropertyName) || GridRowSelection.IsSelectionColumn(column) || (!wholeSpreadsheet
                                                                                                                                                            && !tokens.Any(t => ColumnMatches(column, t)))) {
                ClearColumn(column);
                continue;
            }
            // A column that carries its own custom template is left alone.
            if (column.CellContentTemplate is not null && !(bool)column.GetValue(TemplatedProperty)) {
                continue;
            }
 
            string format = GetCellContentFormat(column);
            string signature = BuildSignature(indexerMode, maxLines, format);

            // Order matters: TemplatedProperty and the signature are written only after the new
            // template is assigned, so a column is never marked as migrated without one.
            if (ShouldRebuild(
                (bool)column.GetValue(TemplatedProperty),
                knowsType,
                (string)column.GetValue(AppliedSignatureProperty),
                signature)) {               
                column.CellContentTemplate = BuildTemplate(typed.PropertyName, format, indexerMode, maxLines);
                column.SetValue(TemplatedProperty, true);
                column.SetValue(AppliedSignatureProperty, signature);
            }
        }
    }
 
    /// <summary>
    /// Folds the mode and configuration into one comparable string. A change rebuilds; an unchanged
    /// value lets repeated <see cref="Apply"/> calls keep the existing template.
    /// </summary>
    internal static string BuildSignature(bool indexerMode, int maxLines, string format) =>
        indexerMode + "|" + maxLines + "|" + format;
 
    /// <summary>
    /// Whether a column must get a (re)built template. Unmigrated columns always do; already-placed
    /// columns rebuild only when the data shape is known and the signature changed.
    /// </summary>
    internal static bool ShouldRebuild(
        bool alreadyTemplated, bool sourceKnown, string appliedSignature, string signature) {
        // A column that was never migrated always gets a template, even when the row source is
        // still unknown.
        if (!alreadyTemplated) {
            return true;
        }
 
        // Source unknown means the mode guess may be wrong, so an existing template is kept rather
        // than rebuilt on a guess.
        if (!sourceKnown) {
            return false;
        }
 
        return !string.Equals(appliedSignature, signature, StringComparison.Ordinal);
    }
 
    private static void ClearColumn(DataGridColumn column) {
        // Only columns this behavior migrated to a labelled template are reverted; an explicit
        // custom template and untouched columns are left exactly as they are.
        if ((bool)column.GetValue(TemplatedProperty) is false) {
            return;
        }
 
        // ClearValue rather than null lets the column fall back to its default cell content.
        column.ClearValue(DataGridColumn.CellContentTemplateProperty);
        column.SetValue(TemplatedProperty, false);
        column.ClearValue(AppliedSignatureProperty);
    }
 
    /// <summary>Per-cell content: a data-bound label whose native tooltip carries the value.</summary>
    private static DataTemplate BuildTemplate(string propertyName, string format, bool indexerMode, int maxLines) {
        return new DataTemplate(() => {
            var label = new Label {
                VerticalOptions = LayoutOptions.Center,
                FontSize = 14,
                Padding = new Thickness(9, 10),
            };
            // MaxLines of 1 and above both tail-truncate; zero or a negative value means unlimited
            // word wrap with no MaxLines set.
            if (maxLines == 1) {
                label.LineBreakMode = LineBreakMode.TailTruncation;
                label.MaxLines = 1;
            }
            else if (maxLines > 1) {
                label.LineBreakMode = LineBreakMode.TailTruncation;
                label.MaxLines = maxLines;
            }
            else {
                label.LineBreakMode = LineBreakMode.WordWrap;
            }
            // Dynamic resource so the text color follows theme switches at runtime.
            label.SetDynamicResource(Label.TextColorProperty,"RadOnAppSurfaceColor");
 
            label.SetBinding(Label.TextProperty, MakeTextBinding(propertyName, format, indexerMode));
 
            // Native tooltip = the raw (unformatted) cell value. In indexer mode the ToolTipTextConverter
            // resolves the column from the row view at this element's own BindingContext.
            label.SetBinding(ToolTipProperties.TextProperty,
                new Microsoft.Maui.Controls.Binding(indexerMode ? "." : propertyName, converter: ToolTipTextConverter.Instance, converterParameter: indexerMode ? propertyName : null));                                
            return label;
        });
    }
 
    /// <summary>
    /// Builds the cell label's text binding. In indexer mode the row object is bound through
    /// <see cref="RowValueConverter"/>; in bound mode the column's own PropertyName binds
    /// directly. <paramref name="format"/>, when given, becomes the binding's <c>StringFormat</c>.
    /// </summary>
    private static BindingBase MakeTextBinding(string propertyName, string format, bool indexerMode) {
        if (!indexerMode) {
            // An empty format is turned into null so the binding does not apply an empty
            // StringFormat.
            return new Microsoft.Maui.Controls.Binding(propertyName, stringFormat: string.IsNullOrEmpty(format) ? null : format);
        }
 
        return new Microsoft.Maui.Controls.Binding(".", converter: RowValueConverter.Instance, converterParameter: propertyName,
                stringFormat: string.IsNullOrEmpty(format) ? null : format);
                
    }
 
    /// <summary>Picks the column's CellContentFormat, if any.</summary>
    private static string GetCellContentFormat(DataGridColumn column) {
        if (column is DataGridTextColumn { CellContentFormat: not null and not "" } text) {
            return text.CellContentFormat;
        }
 
        return null;
    }
 
    /// <summary>
    /// Value converter that resolves a DataRowView through its column name (converter parameter).
    /// The one stateless singleton serves every label.
    /// </summary>
    private sealed class RowValueConverter : Microsoft.Maui.Controls.IValueConverter {
        public static readonly RowValueConverter Instance = new RowValueConverter();
 
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            if (value is System.Data.DataRowView row && parameter is string column) {
                try {
                    // Any failure in the indexer, such as a column name missing from the view,
                    // yields null instead of breaking the cell binding; DBNull is mapped to null
                    // as well.
                    object resolved = row[column];
                    return resolved is DBNull ? null : resolved;
                }
                catch {
                    return null;
                }
            }
 
            return null;
        }
 
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) =>
            throw new NotSupportedException();
    }
 
    /// <summary>
    /// Value converter that produces the native tooltip text from the cell's value. In indexer
    /// mode it resolves the cell through the row's column name (converter parameter); in bound mode
    /// it stringifies the bound PropertyName value. Null, DBNull and blank values yield no tooltip.
    /// </summary>
    private sealed class ToolTipTextConverter : Microsoft.Maui.Controls.IValueConverter {
        public static readonly ToolTipTextConverter Instance = new ToolTipTextConverter();
 
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            object raw = value;
            // In bound mode the parameter is null, so the bound value is used as is.
            if (parameter is string column && value is System.Data.DataRowView row) {
                try { raw = row[column]; } catch { raw = null; }
            }
 
            if (raw is null or DBNull) {
                return null;
            }
 
            string text = raw.ToString();
            // Whitespace-only text returns null so that no empty tooltip is shown.
            return string.IsNullOrWhiteSpace(text) ? null : text;
        }
 
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) =>
            throw new NotSupportedException();
    }
 
    private static string[] SplitCsv(string csv) =>
        string.IsNullOrWhiteSpace(csv)
            ? Array.Empty<string>()
            : csv.Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries);
 
    private static bool ColumnMatches(DataGridColumn column, string token) {
        // A token may name the persisted column key, the PropertyName or the header text; any one
        // match selects the column.
        if (TextMatches(GridPersistence.GetColumnKey(column), token)) {
            return true;
        }
 
        if (column is DataGridTypedColumn typed && TextMatches(typed.PropertyName, token)) {
            return true;
        }
         return TextMatches(column.HeaderText,token);
    }
 
    internal static bool TextMatches(string value, string token) =>
        !string.IsNullOrWhiteSpace(value) && string.Equals(value.Trim(), token, StringComparison.OrdinalIgnoreCase);
}
