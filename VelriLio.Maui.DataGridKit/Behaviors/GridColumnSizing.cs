using System.Collections.Specialized;
using Telerik.Maui.Controls;
using Telerik.Maui.Controls.DataGrid;

namespace VelriLio.Maui.DataGridKit.Behaviors;

/// <summary>
/// Gives each grid a default column width. Attached to the grid.
///
/// <code>behaviors:GridColumnSizing.DefaultWidth="120"</code>
///
/// When set to a positive value, column resizing is enabled and every column whose
/// SizeMode is not already Fixed is switched to Fixed (the only mode in which the grid
/// uses Width); such columns that declare no Width get DefaultWidth.
///
/// Where it is applied:
///  - When the property is set.
///  - On Loaded, after waiting briefly for columns to appear.
///  - CollectionChanged on Columns: columns added at runtime.
///  - Several times shortly after each ItemsSource change.
/// </summary>
public static class GridColumnSizing
{
    public static readonly BindableProperty DefaultWidthProperty =
        BindableProperty.CreateAttached(
            "DefaultWidth", typeof(double), typeof(GridColumnSizing), 0d,
            BindingMode.OneWay, null, OnDefaultWidthChanged);

    public static double GetDefaultWidth(BindableObject o) => (double)o.GetValue(DefaultWidthProperty);
    public static void SetDefaultWidth(BindableObject o, double value) => o.SetValue(DefaultWidthProperty, value);

    private static void OnDefaultWidthChanged(BindableObject bindable, object oldValue, object newValue)
    {
        // Zero or negative values do nothing, and do not undo settings from an earlier positive
        // value.
        if (bindable is not RadDataGrid grid || (double)newValue <= 0) return;

        grid.CanUserResizeColumns = true;

        ApplyAll(grid);

        // Removing before adding keeps each handler subscribed once when the property is set
        // several times.
        grid.Columns.CollectionChanged -= OnColumnsChanged;
        grid.Columns.CollectionChanged += OnColumnsChanged;

        grid.Loaded -= OnGridLoaded;
        grid.Loaded += OnGridLoaded;

        // Reapply on every ItemsSource change.
        grid.PropertyChanged -= OnGridPropertyChanged;
        grid.PropertyChanged += OnGridPropertyChanged;
    }

    private static void OnGridPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (sender is RadDataGrid grid && e.PropertyName == nameof(RadDataGrid.ItemsSource))
            _ = ReapplyAfterItemsSourceChange(grid);
    }

    private static async Task ReapplyAfterItemsSourceChange(RadDataGrid grid)
    {
        // Six passes 50 ms apart cover roughly 300 ms in which columns built for the new source
        // may appear.
        for (int i = 0; i < 6; i++)
        {
            await Task.Delay(50);
            ApplyAll(grid);
        }
    }

    private static async void OnGridLoaded(object? sender, EventArgs e)
    {
        if (sender is not RadDataGrid grid) return;

        // Columns bound as a child property sometimes land just after Loaded. Re-apply once
        // they are there; Apply is idempotent (it no-ops once SizeMode is Fixed).
        for (var i = 0; i < 40 && grid.Columns.Count == 0; i++)
            await Task.Delay(25);

        ApplyAll(grid);
    }

    private static void OnColumnsChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        if (e.NewItems is null) return;
        foreach (var item in e.NewItems)
        {
            // Columns not yet attached to a grid are skipped; a later ApplyAll reaches them.
            if (item is DataGridColumn column && column.DataGrid is { } grid)
                Apply(column, GetDefaultWidth(grid));
        }
    }

    private static void ApplyAll(RadDataGrid grid)
    {
        var width = GetDefaultWidth(grid);
        foreach (var column in grid.Columns)
            Apply(column, width);
    }

    private static void Apply(DataGridColumn column, double width)
    {
        if (width <= 0) return;
        // Columns already in Fixed are left alone, so user resizing and repeat passes do not reset
        // their widths.
        if (column.SizeMode == DataGridColumnSizeMode.Fixed) return;

        column.SizeMode = DataGridColumnSizeMode.Fixed;

        // A Width declared on the column is kept; only columns with no Width set get the default.
        if (!column.IsSet(DataGridColumn.WidthProperty))
            column.Width = width;
    }
}
