/*
 * Attaches banding settings to a data grid and turns them into per-column cell and header
 * background tints, plus optional theme-driven alternate row striping. Any change to one of the
 * attached properties registers the grid in a weak-reference list, hooks its Loaded and
 * column-change events, and schedules Apply. Apply parses the band definition, matches each column
 * to a band and resolves that band's colour from application resources. Colours are resolved to
 * fixed values at apply time, so RefreshAll walks the registry and re-applies after theme
 * resources change. Band styles are tracked per column through a private flag, so clearing never
 * touches styles set elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using VelriLio.Maui.DataGridKit.Selection;
using Telerik.Maui.Controls.DataGrid;

namespace VelriLio.Maui.DataGridKit.Banding;

public static class GridColumnBands
{
    /// <summary>
    /// Pipe-separated bands, each a comma-separated list of column keys, property names or header
    /// texts; for example "Name, Code | Price" puts Name and Code in band 0 and Price in band 1.
    /// Null or blank means no bands.
    /// </summary>
    public static readonly BindableProperty DefinitionProperty = BindableProperty.CreateAttached(
        "Definition", typeof(string), typeof(Telerik.Maui.Controls.RadDataGrid), null,
        BindingMode.OneWay, propertyChanged: OnBandingChanged);

    /// <summary>
    /// Comma-separated colour resource keys picked per band by index modulo their count; with keys
    /// "A,B", band 2 uses A. An empty list falls back to the default key.
    /// </summary>
    public static readonly BindableProperty TintKeysProperty = BindableProperty.CreateAttached(
        "TintKeys", typeof(string), typeof(Telerik.Maui.Controls.RadDataGrid), DefaultTintKey,
        BindingMode.OneWay, propertyChanged: OnBandingChanged);

    public static readonly BindableProperty TintOpacityProperty = BindableProperty.CreateAttached(
        "TintOpacity", typeof(double), typeof(Telerik.Maui.Controls.RadDataGrid), 0.08,
        BindingMode.OneWay, propertyChanged: OnBandingChanged);

    /// <summary>
    /// NaN, the default, means the header opacity is derived as twice the cell opacity, capped at
    /// 1; any other value is clamped to 0..1.
    /// </summary>
    public static readonly BindableProperty HeaderTintOpacityProperty = BindableProperty.CreateAttached(
        "HeaderTintOpacity", typeof(double), typeof(Telerik.Maui.Controls.RadDataGrid), double.NaN,
        BindingMode.OneWay, propertyChanged: OnBandingChanged);

    /// <summary>
    /// When false, Apply leaves the grid's row background styles untouched; when true, striping is
    /// set on every Apply alongside the bands.
    /// </summary>
    public static readonly BindableProperty AlternateRowsFromThemeProperty = BindableProperty.CreateAttached(
        "AlternateRowsFromTheme", typeof(bool), typeof(Telerik.Maui.Controls.RadDataGrid), false,
        BindingMode.OneWay, propertyChanged: OnBandingChanged);

    public static readonly BindableProperty AlternateRowTintKeyProperty = BindableProperty.CreateAttached(
        "AlternateRowTintKey", typeof(string), typeof(Telerik.Maui.Controls.RadDataGrid), "RadOnSurfaceColor",
        BindingMode.OneWay, propertyChanged: OnBandingChanged);

    public static readonly BindableProperty AlternateRowOpacityProperty = BindableProperty.CreateAttached(
        "AlternateRowOpacity", typeof(double), typeof(Telerik.Maui.Controls.RadDataGrid), 0.05,
        BindingMode.OneWay, propertyChanged: OnBandingChanged);

    private const string DefaultTintKey = "RadPrimaryColor";
    private const string ThemeHeaderStyleKey = "DataGridColumnHeaderStyle";

    /// <summary>
    /// Per-column marker set when band styles are assigned, so ClearBand only removes styles that
    /// this class put there.
    /// </summary>
    private static readonly BindableProperty BandStyledProperty = BindableProperty.CreateAttached(
        "BandStyled", typeof(bool), typeof(Telerik.Maui.Controls.RadDataGrid), false);

    /// <summary>
    /// Guards Grids, because RefreshAll can be called from any thread while property changes
    /// register grids.
    /// </summary>
    private static readonly object Gate = new();
    /// <summary>
    /// Weak references keep registration from holding grids alive; dead entries are pruned only in
    /// RefreshAll.
    /// </summary>
    private static readonly List<WeakReference<Telerik.Maui.Controls.RadDataGrid>> Grids = new();

    public static string GetDefinition(BindableObject bo) => (string)bo.GetValue(DefinitionProperty);
    public static void SetDefinition(BindableObject bo, string value) => bo.SetValue(DefinitionProperty, value);
    public static string GetTintKeys(BindableObject bo) => (string)bo.GetValue(TintKeysProperty);
    public static void SetTintKeys(BindableObject bo, string value) => bo.SetValue(TintKeysProperty, value);
    public static double GetTintOpacity(BindableObject bo) => (double)bo.GetValue(TintOpacityProperty);
    public static void SetTintOpacity(BindableObject bo, double value) => bo.SetValue(TintOpacityProperty, value);
    public static double GetHeaderTintOpacity(BindableObject bo) => (double)bo.GetValue(HeaderTintOpacityProperty);
    public static void SetHeaderTintOpacity(BindableObject bo, double value) => bo.SetValue(HeaderTintOpacityProperty, value);
    public static bool GetAlternateRowsFromTheme(BindableObject bo) => (bool)bo.GetValue(AlternateRowsFromThemeProperty);
    public static void SetAlternateRowsFromTheme(BindableObject bo, bool value) => bo.SetValue(AlternateRowsFromThemeProperty, value);
    public static string GetAlternateRowTintKey(BindableObject bo) => (string)bo.GetValue(AlternateRowTintKeyProperty);
    public static void SetAlternateRowTintKey(BindableObject bo, string value) => bo.SetValue(AlternateRowTintKeyProperty, value);
    public static double GetAlternateRowOpacity(BindableObject bo) => (double)bo.GetValue(AlternateRowOpacityProperty);
    public static void SetAlternateRowOpacity(BindableObject bo, double value) => bo.SetValue(AlternateRowOpacityProperty, value);

    /// <summary>
    /// Re-resolves every band-enabled grid against the current theme colour resources. Call this
    /// when the app theme (light/dark) changes, because band colours are resolved to concrete
    /// values when they are applied.
    /// </summary>
    public static void RefreshAll()
    {
        // Live grids are copied out under the lock and styled after it is released, so Apply never
        // runs while Gate is held.
        List<Telerik.Maui.Controls.RadDataGrid> alive = new();

        lock (Gate)
        {
            Grids.RemoveAll(wr => !wr.TryGetTarget(out _));

            foreach (WeakReference<Telerik.Maui.Controls.RadDataGrid> wr in Grids)
                if (wr.TryGetTarget(out Telerik.Maui.Controls.RadDataGrid? grid))
                    alive.Add(grid);
        }

        // Apply changes UI styles, so it runs directly on the main thread or is queued there
        // otherwise.
        if (MainThread.IsMainThread)
        {
            foreach (Telerik.Maui.Controls.RadDataGrid grid in alive)
                Apply(grid);
        }
        else
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                foreach (Telerik.Maui.Controls.RadDataGrid grid in alive)
                    Apply(grid);
            });
        }
    }

    private static void Register(Telerik.Maui.Controls.RadDataGrid grid)
    {
        lock (Gate)
        {
            // Skips a grid that is already registered, so repeated property changes on one grid
            // leave a single entry.
            foreach (WeakReference<Telerik.Maui.Controls.RadDataGrid> wr in Grids)
                if (wr.TryGetTarget(out Telerik.Maui.Controls.RadDataGrid? existing) && ReferenceEquals(existing, grid))
                    return;

            Grids.Add(new WeakReference<Telerik.Maui.Controls.RadDataGrid>(grid));
        }
    }

    private static void OnBandingChanged(BindableObject bindable, object? oldValue, object? newValue)
    {
        // On anything other than a data grid, the properties are stored but have no effect.
        if (bindable is not Telerik.Maui.Controls.RadDataGrid grid)
            return;

        Register(grid);

        // Columns are created by handler steps that run after bindings are set, so also re-apply once
        // the grid is laid out and whenever columns are added later.
        grid.Loaded -= OnGridLoaded;
        grid.Loaded += OnGridLoaded;
        // Removing each handler before adding it keeps one subscription per grid, however many
        // properties change.
        grid.Columns.CollectionChanged -= OnColumnsChanged;
        grid.Columns.CollectionChanged += OnColumnsChanged;

        // Not awaited: the property change returns at once, and styling happens after the polling
        // delay.
        ApplyWhenReadyAsync(grid);
    }

    private static async void OnGridLoaded(object? sender, EventArgs e)
    {
        if (sender is Telerik.Maui.Controls.RadDataGrid grid)
            await ApplyWhenReadyAsync(grid);
    }

    private static void OnColumnsChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        if (e.NewItems is null)
            return;

        foreach (object? item in e.NewItems)
            if (item is Telerik.Maui.Controls.DataGrid.DataGridColumn { DataGrid: not null } col)
            {
                // The whole grid is re-applied once per change event, using the grid of the first
                // new column that is attached; removals and resets carry no new items and are
                // ignored.
                Apply(col.DataGrid);
                return;
            }
    }

    /// <summary>
    /// Polls up to 40 times at 25 ms while the grid has no columns, then applies regardless, even
    /// if there are still no columns.
    /// </summary>
    private static async Task ApplyWhenReadyAsync(Telerik.Maui.Controls.RadDataGrid grid)
    {
        // Columns may not exist yet when the bindings are assigned, so wait briefly (about a second
        // at most) for them to appear before applying.
        for (int attempt = 0; attempt < 40 && grid.Columns.Count == 0; attempt++)
            await Task.Delay(25);

        Apply(grid);
    }

    private static void Apply(Telerik.Maui.Controls.RadDataGrid grid)
    {
        // Colour lookups read application resources, so nothing is styled before an application
        // exists.
        if (Microsoft.Maui.Controls.Application.Current is null)
            return;

        if (GetAlternateRowsFromTheme(grid))
            ApplyAlternateRows(grid);

        List<string[]> bands = ParseDefinition(GetDefinition(grid));
        string[] tintKeys = SplitCsv(GetTintKeys(grid));
        if (tintKeys.Length == 0)
            tintKeys = new[] { DefaultTintKey };

        double tintOpacity = Clamp01(GetTintOpacity(grid));
        double headerSetting = GetHeaderTintOpacity(grid);
        // With the default NaN and a tint of 0.08, headers get 0.16; a tint of 0.7 gives min(1,
        // 1.4) = 1.
        double headerTintOpacity = double.IsNaN(headerSetting) ? Math.Min(1d, tintOpacity * 2d) : Clamp01(headerSetting);

        foreach (Telerik.Maui.Controls.DataGrid.DataGridColumn column in grid.Columns)
        {
            // Selection columns are skipped entirely, so banding never sets or clears their
            // styles.
            if (GridRowSelection.IsSelectionColumn(column))
                continue;

            int bandIndex = FindBandIndex(bands, column);
            if (bandIndex < 0)
            {
                // Clear only what band styling set (tracked per column), so consumer-defined header
                // styles survive when a column is removed from the definition.
                ClearBand(column);
                continue;
            }

            // The band index wraps over the tint keys; a key that resolves to no colour clears the
            // column instead of styling it.
            Color? stemColor = ResolveColor(tintKeys[bandIndex % tintKeys.Length]);
            if (stemColor is null)
            {
                ClearBand(column);
                continue;
            }

            ApplyBand(column, stemColor, tintOpacity, headerTintOpacity);
        }
    }

    private static void ApplyBand(Telerik.Maui.Controls.DataGrid.DataGridColumn column, Color stem, double tintOpacity, double headerOpacity)
    {
        // Fresh style objects are built on each apply, so the resolved colour reflects the current
        // theme resources.
        Style cellStyle = new(typeof(DataGridCellDecorationAppearance));
        cellStyle.Setters.Add(new Setter
        {
            Property = DataGridBorderAppearance.BackgroundColorProperty,
            Value = stem.WithAlpha((float)tintOpacity)
        });
        column.CellDecorationStyle = cellStyle;

        Style headerStyle = new(typeof(DataGridColumnHeaderAppearance));
        try
        {
            // Basing the header style on the theme's header style keeps its other setters and
            // overrides only the background; a style aimed at an unrelated type is not used.
            if (Microsoft.Maui.Controls.Application.Current?.Resources.TryGetValue(ThemeHeaderStyleKey, out object? themeHeader) == true
                && themeHeader is Style baseStyle
                && baseStyle.TargetType.IsAssignableFrom(typeof(DataGridColumnHeaderAppearance)))
            {
                headerStyle.BasedOn = baseStyle;
            }
        }
        catch (Exception)
        {
        }

        // If the resource lookup throws, the header style is used without a base style.
        headerStyle.Setters.Add(new Setter
        {
            Property = DataGridColumnHeaderAppearance.BackgroundColorProperty,
            Value = stem.WithAlpha((float)headerOpacity)
        });
        column.HeaderStyle = headerStyle;
        column.SetValue(BandStyledProperty, true);
    }

    private static void ClearBand(Telerik.Maui.Controls.DataGrid.DataGridColumn column)
    {
        // Columns that banding never styled keep whatever styles they have.
        if (!(bool)column.GetValue(BandStyledProperty))
            return;

        column.ClearValue(Telerik.Maui.Controls.DataGrid.DataGridColumn.CellDecorationStyleProperty);
        column.ClearValue(Telerik.Maui.Controls.DataGrid.DataGridColumn.HeaderStyleProperty);
        column.SetValue(BandStyledProperty, false);
    }

    /// <summary>
    /// Makes regular rows transparent and tints alternate rows with a theme colour resource, so the
    /// row striping follows the active theme.
    /// </summary>
    private static void ApplyAlternateRows(Telerik.Maui.Controls.RadDataGrid grid)
    {
        Color? key = ResolveColor(GetAlternateRowTintKey(grid));
        // An unresolved key leaves the existing row background styles as they are.
        if (key is null)
            return;

        Style transparent = new(typeof(DataGridRowBackgroundAppearance));
        transparent.Setters.Add(new Setter
        {
            Property = DataGridBorderAppearance.BackgroundColorProperty,
            Value = Colors.Transparent
        });

        Style alternate = new(typeof(DataGridRowBackgroundAppearance));
        alternate.Setters.Add(new Setter
        {
            Property = DataGridBorderAppearance.BackgroundColorProperty,
            Value = key.WithAlpha((float)Clamp01(GetAlternateRowOpacity(grid)))
        });

        // Regular rows go transparent so the column band tints show through, while alternate rows
        // carry the clamped tint.
        grid.RowBackgroundStyle = transparent;
        grid.AlternateRowBackgroundStyle = alternate;
    }

    private static List<string[]> ParseDefinition(string? definition)
    {
        if (string.IsNullOrWhiteSpace(definition))
            return new List<string[]>();

        // Empty segments and blank tokens are dropped, so "A,,B||C" yields [[A,B],[C]] and band
        // indices count only non-empty bands.
        return definition
            .Split('|', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Select(band => band.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            .Where(tokens => tokens.Length > 0)
            .ToList();
    }

    private static string[] SplitCsv(string? csv) =>
        string.IsNullOrWhiteSpace(csv)
            ? Array.Empty<string>()
            : csv.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

    private static int FindBandIndex(List<string[]> bands, Telerik.Maui.Controls.DataGrid.DataGridColumn column)
    {
        // Bands are scanned in order, so a column named in two bands takes the first one.
        for (int i = 0; i < bands.Count; i++)
            foreach (string token in bands[i])
                if (ColumnMatches(column, token))
                    return i;

        return -1;
    }

    private static bool ColumnMatches(Telerik.Maui.Controls.DataGrid.DataGridColumn column, string token)
    {
        // A token is checked against the column key first, then the property name for typed
        // columns, then the header text, each trimmed and compared case-insensitively.
        if (Equals(GridPersistence.GetColumnKey(column), token))
            return true;

        if (column is DataGridTypedColumn typed && Equals(typed.PropertyName, token))
            return true;

        return Equals(column.HeaderText, token);
    }

    /// <summary>
    /// Blank values never match, so a column with no header text cannot match by header.
    /// </summary>
    internal static bool Equals(string? value, string token) =>
        !string.IsNullOrWhiteSpace(value) && string.Equals(value.Trim(), token, StringComparison.OrdinalIgnoreCase);

    private static Color? ResolveColor(string? key)
    {
        if (string.IsNullOrWhiteSpace(key))
            return null;

        ResourceDictionary? resources = Microsoft.Maui.Controls.Application.Current?.Resources;
        if (resources is not null && resources.TryGetValue(key.Trim(), out object? value))
        {
            // Both plain colours and solid brushes are accepted; any other resource type counts as
            // no colour.
            return value switch
            {
                Color c => c,
                SolidColorBrush brush => brush.Color,
                _ => null
            };
        }

        return null;
    }

    /// <summary>
    /// NaN becomes 0 instead of carrying into alpha values.
    /// </summary>
    private static double Clamp01(double value) =>
        double.IsNaN(value) ? 0d : Math.Clamp(value, 0d, 1d);
}
