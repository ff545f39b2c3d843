/*
 * Declares the toolbar's bindable properties: the selected and total summaries, whether each
 * optional button and the view menu are shown, and the busy-indicator timing, progress and text.
 * Most property changes are passed straight to a matching apply method or to a setter on one named
 * part. The constructor loads the layout, applies defaults and then listens to DataAccess property
 * changes. The click handlers either call DataAccess directly or look up an export service from
 * AppServices.Current and hand it the grid.
 */
using System.ComponentModel;
using VelriLio.Maui.DataGridKit.Export;
using Microsoft.Maui.Controls;
using Telerik.Maui.Controls;
using Telerik.Maui.Controls.DataGrid;

namespace VelriLio.Maui.DataGridKit.Toolbar;

/// <summary>
/// Section-based toolbar with built-in button set and optional progressive busy UX.
/// </summary>
public partial class DataGridToolbar : ContentView
{
    // -----------------------------------------------------------------------
    // Bindable properties
    // -----------------------------------------------------------------------

    public static readonly BindableProperty SelectedSummaryProperty =
        BindableProperty.Create(
            nameof(SelectedSummary),
            typeof(object),
            typeof(DataGridToolbar),
            propertyChanged: OnSelectedSummaryChanged);

    /// <summary>
    /// Holds any object, like SelectedSummary, and sends each change to OnTotalSummaryChanged
    /// instead of applying it inline.
    /// </summary>
    public static readonly BindableProperty TotalSummaryProperty =
        BindableProperty.Create(
            nameof(TotalSummary),
            typeof(object),
            typeof(DataGridToolbar),
            propertyChanged: OnTotalSummaryChanged);

    /// <summary>
    /// Defaults to true, unlike the button flags below, and each change re-runs
    /// ApplyCommandToolbarVisibility rather than setting one part.
    /// </summary>
    public static readonly BindableProperty ShowCommandToolbarProperty =
        BindableProperty.Create(
            nameof(ShowCommandToolbar),
            typeof(bool),
            typeof(DataGridToolbar),
            defaultValue: true,
            propertyChanged: (b, _, _) => ((DataGridToolbar)b).ApplyCommandToolbarVisibility());

    /// <summary>
    /// The callback ignores its new-value argument and reads ShowClearFilterButtonProperty again
    /// with GetValue, which gives the same bool once the change has been stored. It then gives
    /// SetIfAttached the PART_ClearFilters part and a setter that copies that bool to IsVisible.
    /// </summary>
    public static readonly BindableProperty ShowClearFilterButtonProperty =
        BindableProperty.Create(
            nameof(ShowClearFilterButton),
            typeof(bool),
            typeof(DataGridToolbar),
            defaultValue: false,
            propertyChanged: (b, _, _) => ((DataGridToolbar)b).SetIfAttached(
                ((DataGridToolbar)b).PART_ClearFilters, v => v.IsVisible = (bool)((DataGridToolbar)b).GetValue(ShowClearFilterButtonProperty)));

    /// <summary>
    /// Same pattern as the clear-filter flag, applied to PART_ResetGrid.
    /// </summary>
    public static readonly BindableProperty ShowResetGridButtonProperty =
        BindableProperty.Create(
            nameof(ShowResetGridButton),
            typeof(bool),
            typeof(DataGridToolbar),
            defaultValue: false,
            propertyChanged: (b, _, _) => ((DataGridToolbar)b).SetIfAttached(
                ((DataGridToolbar)b).PART_ResetGrid, v => v.IsVisible = (bool)((DataGridToolbar)b).GetValue(ShowResetGridButtonProperty)));

    /// <summary>
    /// Same pattern, applied to PART_FreezeColumns.
    /// </summary>
    public static readonly BindableProperty ShowFreezeColumnsButtonProperty =
        BindableProperty.Create(
            nameof(ShowFreezeColumnsButton),
            typeof(bool),
            typeof(DataGridToolbar),
            defaultValue: false,
            propertyChanged: (b, _, _) => ((DataGridToolbar)b).SetIfAttached(
                ((DataGridToolbar)b).PART_FreezeColumns, v => v.IsVisible = (bool)((DataGridToolbar)b).GetValue(ShowFreezeColumnsButtonProperty)));

    /// <summary>
    /// Same pattern, applied to PART_ColumnChooser.
    /// </summary>
    public static readonly BindableProperty ShowColumnChooserButtonProperty =
        BindableProperty.Create(
            nameof(ShowColumnChooserButton),
            typeof(bool),
            typeof(DataGridToolbar),
            defaultValue: false,
            propertyChanged: (b, _, _) => ((DataGridToolbar)b).SetIfAttached(
                ((DataGridToolbar)b).PART_ColumnChooser, v => v.IsVisible = (bool)((DataGridToolbar)b).GetValue(ShowColumnChooserButtonProperty)));

    /// <summary>
    /// Same pattern, applied to PART_ManageLayouts.
    /// </summary>
    public static readonly BindableProperty ShowManageLayoutsButtonProperty =
        BindableProperty.Create(
            nameof(ShowManageLayoutsButton),
            typeof(bool),
            typeof(DataGridToolbar),
            defaultValue: false,
            propertyChanged: (b, _, _) => ((DataGridToolbar)b).SetIfAttached(
                ((DataGridToolbar)b).PART_ManageLayouts, v => v.IsVisible = (bool)((DataGridToolbar)b).GetValue(ShowManageLayoutsButtonProperty)));

    /// <summary>
    /// Unlike the per-button flags, a change here re-runs ApplyViewMenuState and does not touch a
    /// single part.
    /// </summary>
    public static readonly BindableProperty ShowViewMenuProperty =
        BindableProperty.Create(
            nameof(ShowViewMenu),
            typeof(bool),
            typeof(DataGridToolbar),
            defaultValue: false,
            propertyChanged: (b, _, _) => ((DataGridToolbar)b).ApplyViewMenuState());

    /// <summary>
    /// Declares no change callback, so setting it does not by itself update any UI here; the
    /// default of 0 means no delay.
    /// </summary>
    public static readonly BindableProperty BusyIndicatorDelayMsProperty =
        BindableProperty.Create(
            nameof(BusyIndicatorDelayMs),
            typeof(int),
            typeof(DataGridToolbar),
            defaultValue: 0);

    /// <summary>
    /// Also declares no change callback; the default of 0 sets no minimum display time.
    /// </summary>
    public static readonly BindableProperty BusyIndicatorMinShowTimeMsProperty =
        BindableProperty.Create(
            nameof(BusyIndicatorMinShowTimeMs),
            typeof(int),
            typeof(DataGridToolbar),
            defaultValue: 0);

    /// <summary>
    /// The default of -1 falls in the "&lt; 0 = indeterminate" range described on the property
    /// below. Each change, for example moving from 0.25 to 0.5, re-runs ApplyBusyIndicatorState.
    /// </summary>
    public static readonly BindableProperty BusyOperationProgressProperty =
        BindableProperty.Create(
            nameof(BusyOperationProgress),
            typeof(double),
            typeof(DataGridToolbar),
            defaultValue: -1d,
            propertyChanged: (b, _, _) => ((DataGridToolbar)b).ApplyBusyIndicatorState());

    /// <summary>
    /// A new message re-runs ApplyBusyIndicatorState, the same as a progress change, so both go
    /// through one apply path.
    /// </summary>
    public static readonly BindableProperty BusyIndicatorTextProperty =
        BindableProperty.Create(
            nameof(BusyIndicatorText),
            typeof(string),
            typeof(DataGridToolbar),
            defaultValue: "Working...",
            propertyChanged: (b, _, _) => ((DataGridToolbar)b).ApplyBusyIndicatorState());

    // -----------------------------------------------------------------------
    // Properties
    // -----------------------------------------------------------------------

    public object? SelectedSummary
    {
        // Typed as object, so a bound string, number or view model is stored as given without
        // conversion.
        get => GetValue(SelectedSummaryProperty);
        set => SetValue(SelectedSummaryProperty, value);
    }

    public object? TotalSummary
    {
        get => GetValue(TotalSummaryProperty);
        set => SetValue(TotalSummaryProperty, value);
    }

    public bool ShowCommandToolbar
    {
        get => (bool)GetValue(ShowCommandToolbarProperty);
        set => SetValue(ShowCommandToolbarProperty, value);
    }

    public bool ShowClearFilterButton
    {
        get => (bool)GetValue(ShowClearFilterButtonProperty);
        set => SetValue(ShowClearFilterButtonProperty, value);
    }

    public bool ShowResetGridButton
    {
        get => (bool)GetValue(ShowResetGridButtonProperty);
        set => SetValue(ShowResetGridButtonProperty, value);
    }

    public bool ShowFreezeColumnsButton
    {
        get => (bool)GetValue(ShowFreezeColumnsButtonProperty);
        set => SetValue(ShowFreezeColumnsButtonProperty, value);
    }

    public bool ShowColumnChooserButton
    {
        get => (bool)GetValue(ShowColumnChooserButtonProperty);
        set => SetValue(ShowColumnChooserButtonProperty, value);
    }

    public bool ShowManageLayoutsButton
    {
        get => (bool)GetValue(ShowManageLayoutsButtonProperty);
        set => SetValue(ShowManageLayoutsButtonProperty, value);
    }

    public bool ShowViewMenu
    {
        get => (bool)GetValue(ShowViewMenuProperty);
        set => SetValue(ShowViewMenuProperty, value);
    }

    /// <summary>
    /// Delay (ms) before the busy indicator becomes visible.
    /// Set to &gt;0 to avoid overlay flashing on fast operations.
    /// </summary>
    public int BusyIndicatorDelayMs
    {
        get => (int)GetValue(BusyIndicatorDelayMsProperty);
        set => SetValue(BusyIndicatorDelayMsProperty, value);
    }

    /// <summary>
    /// Minimum time (ms) to keep the busy indicator visible once shown.
    /// </summary>
    public int BusyIndicatorMinShowTimeMs
    {
        get => (int)GetValue(BusyIndicatorMinShowTimeMsProperty);
        set => SetValue(BusyIndicatorMinShowTimeMsProperty, value);
    }

    /// <summary>
    /// Progress reporting for long-running operations.
    /// &lt; 0 = indeterminate, [0..1] = determinate progress.
    /// </summary>
    public double BusyOperationProgress
    {
        get => (double)GetValue(BusyOperationProgressProperty);
        set => SetValue(BusyOperationProgressProperty, value);
    }

    public string BusyIndicatorText
    {
        // Falls back to "Working..." when the stored value is null, so callers never receive null
        // even if a binding clears the text.
        get => (string)(GetValue(BusyIndicatorTextProperty) ?? "Working...");
        set => SetValue(BusyIndicatorTextProperty, value);
    }

    // -----------------------------------------------------------------------
    // Construction
    // -----------------------------------------------------------------------

    public DataGridToolbar()
    {
        // InitializeComponent runs first so that SetDefaults and the DataAccess subscription work
        // against the loaded layout.
        InitializeComponent();
        SetDefaults();
        // From this point, property changes raised by DataAccess are routed to
        // OnDataAccessPropertyChanged for the lifetime of the subscription.
        DataAccess.PropertyChanged += OnDataAccessPropertyChanged;
    }

    // -----------------------------------------------------------------------
    // Click handlers
    // -----------------------------------------------------------------------

    private void OnClearFiltersClicked(object? sender, EventArgs e) =>
        DataAccess.ClearAllFilter();

    /// <summary>
    /// Like the clear-filters handler, this only delegates to DataAccess and ignores the sender and
    /// event arguments.
    /// </summary>
    private void OnResetGridClicked(object? sender, EventArgs e) =>
        DataAccess.ResetLayoutState();

    /// <summary>
    /// async void matches the Clicked event handler signature, and the await keeps the UI thread
    /// free while the export runs.
    /// </summary>
    private async void OnExportExcelClicked(object? sender, EventArgs e)
    {
        // The as cast yields null when Current does not implement IAppServices, and the
        // null-conditional access below then leaves exportService null.
        var service = AppServices.Current as IAppServices;
        var exportService = service?.ExportService;
        // The export needs both a service and the grid, so if either is missing the click does
        // nothing and shows no message.
        if (exportService is null || grid is null)
        {
            return;
        }

        // Passes the IncludeAllRowsOnExport preference to the export call unchanged, falling back
        // to false when the null-conditional chain yields null.
        bool includeAllRows = service?.Preferences.IncludeAllRowsOnExport ?? false;
        await exportService.ExportExcelAsync(grid, includeAllRows);
    }

    /// <summary>
    /// Mirrors the Excel handler, with the same lookup, guard and preference read; only the export
    /// call differs.
    /// </summary>
    private async void OnExportCsvClicked(object? sender, EventArgs e)
    {
        var service = AppServices.Current as IAppServices;
        var exportService = service?.ExportService;
        if (exportService is null || grid is null)
        {
            return;
        }

        bool includeAllRows = service?.Preferences.IncludeAllRowsOnExport ?? false;
        // Uses the same includeAllRows flag as the Excel export, so both formats follow the one
        // preference.
        await exportService.ExportCsvAsync(grid, includeAllRows);
    }
}
