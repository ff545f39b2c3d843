/*
 * Declares the bindable surface of a toolbar view that sits beside a RadDataGrid and an alert
 * helper for failed toolbar actions. Assigning a grid re-attaches the summary to it and recomputes
 * which export and view-menu entries show. Most Show* flags flip one named part's IsVisible
 * directly, while the export and view flags go through shared update methods that weigh several
 * properties together. Consumer action items are spliced into the front of the selection group and
 * tracked so a later assignment can swap them out.
 */
using System.Linq;
using Microsoft.Maui.Controls.Shapes;
using Telerik.Maui.Controls;
using Telerik.Maui.Controls.DataGrid;
using ToolbarItem = Telerik.Maui.Controls.ToolbarItem;

namespace VelriLio.Maui.DataGridKit.Toolbar;

public partial class DataGridToolbar : ContentView
{
    /// <summary>
    /// Reassigning the grid (including to null) re-attaches the summary first, then re-evaluates
    /// export and view visibility, since what those menus offer can depend on the attached grid.
    /// </summary>
    public static readonly BindableProperty AssociatedDataGridProperty =
        BindableProperty.Create(nameof(AssociatedDataGrid), typeof(RadDataGrid),
            typeof(DataGridToolbar), null, BindingMode.OneWay,
            propertyChanged: (b, _, n) =>
            {
                if (b is DataGridToolbar t)
                {
                    // A non-grid value arrives here as null through the as-cast.
                    t.Summary.Attach(n as RadDataGrid);
                    t.UpdateExportVisibility();
                    t.UpdateViewMenuVisibility();
                }
            });

    // Action items are inserted at the front of the selection group and tracked
    // separately so they can be removed on rebind. Any ToolbarItem subtype is
    // accepted, not only ButtonToolbarItem.
    private readonly List<ToolbarItem> _actionItems = new();

    /// <summary>
    /// Each assignment fully replaces the previous action items: old ones are removed, then the new
    /// value is flattened and inserted ahead of whatever the selection group already holds.
    /// </summary>
    public static readonly BindableProperty ActionItemProperty =
        BindableProperty.Create(nameof(ActionItem), typeof(ToolbarItem),
            typeof(DataGridToolbar), null, BindingMode.OneWay,
            propertyChanged: (b, _, newVal) =>
            {
                if (b is not DataGridToolbar t)
                {
                    return;
                }

                // Tear down previous items
                foreach (var old in t._actionItems)
                {
                    // Only items this property added are removed; items the selection group holds
                    // from elsewhere are left alone.
                    t.PART_SelectionGroup.Items.Remove(old);
                }

                t._actionItems.Clear();

                // Setting the property to null, or to anything that is not a ToolbarItem, just
                // leaves the selection group without action items.
                if (newVal is not ToolbarItem incoming)
                {
                    return;
                }

                // Flatten a GroupToolbarItem's children into the selection group.
                List<ToolbarItem> flat;

                // A group contributes its children rather than itself, so they show as individual
                // buttons in the selection group instead of a nested group.
                if (incoming is GroupToolbarItem groupBtn)
                {
                    flat = groupBtn.Items.ToList();
                    // The children are taken out of the group so each one sits only in the
                    // selection group after insertion.
                    groupBtn.Items.Clear();
                }
                else
                {
                    // A single non-group item is wrapped in a one-element list so the loop below
                    // handles both cases.
                    flat = new List<ToolbarItem> { incoming };
                }

                // If the key is not found, actionBtnStyle stays null and the style step below is
                // skipped for every item.
                t.Resources.TryGetValue("DgkActionButtonStyle", out object? actionBtnStyle);

                // Counting up from 0 keeps the consumer's order: children A, B, C land at indexes
                // 0, 1, 2, ahead of the group's existing items.
                int insertAt = 0;

                foreach (var item in flat)
                {
                    // Apply the toolbar's action-button style to ButtonToolbarItems
                    // the consumer didn't style. Items that aren't ButtonToolbarItem (or
                    // already have their own Style) keep whatever they brought.
                    if (item is ButtonToolbarItem btn
                        && btn.Style == null
                        && actionBtnStyle is Style s)
                    {
                        btn.Style = s;
                    }

                    t.PART_SelectionGroup.Items.Insert(insertAt++, item);
                    // Recorded so the next assignment can remove exactly these items.
                    t._actionItems.Add(item);
                }
            });

    /// <summary>
    /// Font family used by the toolbar's built-in command buttons.
    /// Defaults to <c>TelerikFontExamples</c>.
    /// </summary>
    public static readonly BindableProperty CommandIconFontFamilyProperty =
        BindableProperty.Create(nameof(CommandIconFontFamily), typeof(string),
            typeof(DataGridToolbar), "TelerikFontExamples",
            propertyChanged: (b, _, _) =>
            {
                // Any font change rebuilds the icons so the built-in buttons pick up the new
                // family.
                if (b is DataGridToolbar t)
                {
                    t.BuildIcons();
                }
            });

    /// <summary>
    /// Holds only the default name for Excel export output; nothing here reacts when it changes.
    /// </summary>
    public static readonly BindableProperty ExcelFileNameProperty =
        BindableProperty.Create(nameof(ExcelFileName), typeof(string),
            typeof(DataGridToolbar), "export.xlsx");

    /// <summary>
    /// The new value is handed to ApplyExportExcelToolTip on every change; a non-string arrives as
    /// null through the as-cast.
    /// </summary>
    public static readonly BindableProperty ExportExcelToolTipProperty =
        BindableProperty.Create(nameof(ExportExcelToolTip), typeof(string),
            typeof(DataGridToolbar), "Export grid data to Excel",
            propertyChanged: (b, _, n) =>
                ((DataGridToolbar)b).ApplyExportExcelToolTip(n as string));

    // CSV export is available but kept hidden by default (see ShowExportCsv).
    public static readonly BindableProperty CsvFileNameProperty =
        BindableProperty.Create(nameof(CsvFileName), typeof(string),
            typeof(DataGridToolbar), "export.csv");

    /// <summary>
    /// This and the similar single-part flags below only act on change, setting the matching part's
    /// IsVisible straight from the new bool.
    /// </summary>
    public static readonly BindableProperty ShowTotalRecordsProperty =
        BindableProperty.Create(nameof(ShowTotalRecords), typeof(bool), typeof(DataGridToolbar), true,
            propertyChanged: (b, _, n) => { if (b is DataGridToolbar t) { t.PART_TotalLabel.IsVisible = (bool)n; } });

    /// <summary>
    /// Goes through UpdateSelectedVisibility rather than setting IsVisible directly, so the
    /// selected-count display can depend on more than this flag.
    /// </summary>
    public static readonly BindableProperty ShowSelectedCountProperty =
        BindableProperty.Create(nameof(ShowSelectedCount), typeof(bool), typeof(DataGridToolbar), true,
            propertyChanged: (b, _, _) => { if (b is DataGridToolbar t) { t.UpdateSelectedVisibility(); } });

    public static readonly BindableProperty ShowClearFiltersProperty =
        BindableProperty.Create(nameof(ShowClearFilters), typeof(bool), typeof(DataGridToolbar), true,
            propertyChanged: (b, _, n) => { if (b is DataGridToolbar t) { t.PART_ClearFilters.IsVisible = (bool)n; } });

    public static readonly BindableProperty ShowResetGridProperty =
        BindableProperty.Create(nameof(ShowResetGrid), typeof(bool), typeof(DataGridToolbar), true,
            propertyChanged: (b, _, n) => { if (b is DataGridToolbar t) { t.PART_ResetGrid.IsVisible = (bool)n; } });

    public static readonly BindableProperty ShowFreezeColumnsProperty =
        BindableProperty.Create(nameof(ShowFreezeColumns), typeof(bool), typeof(DataGridToolbar), true,
            propertyChanged: (b, _, n) => { if (b is DataGridToolbar t) { t.PART_FreezeColumns.IsVisible = (bool)n; } });

    public static readonly BindableProperty ShowColumnChooserProperty =
        BindableProperty.Create(nameof(ShowColumnChooser), typeof(bool), typeof(DataGridToolbar), true,
            propertyChanged: (b, _, n) => { if (b is DataGridToolbar t) { t.PART_ColumnChooser.IsVisible = (bool)n; } });

    public static readonly BindableProperty ShowManageLayoutsProperty =
        BindableProperty.Create(nameof(ShowManageLayouts), typeof(bool), typeof(DataGridToolbar), true,
            propertyChanged: (b, _, n) => { if (b is DataGridToolbar t) { t.PART_ManageLayouts.IsVisible = (bool)n; } });

    /// <summary>
    /// Excel and CSV flags share UpdateExportVisibility, so the export UI is recomputed from both
    /// values together whichever one changes.
    /// </summary>
    public static readonly BindableProperty ShowExportExcelProperty =
        BindableProperty.Create(nameof(ShowExportExcel), typeof(bool), typeof(DataGridToolbar), true,
            propertyChanged: (b, _, _) => { if (b is DataGridToolbar t) { t.UpdateExportVisibility(); } });

    // Default OFF — hosts that want CSV export as well opt in by setting
    // `ShowExportCsv="True"` in XAML.
    public static readonly BindableProperty ShowExportCsvProperty =
        BindableProperty.Create(nameof(ShowExportCsv), typeof(bool), typeof(DataGridToolbar), false,
            propertyChanged: (b, _, _) => { if (b is DataGridToolbar t) { t.UpdateExportVisibility(); } });

    // ===========================================================================
    // DataGrid View (display-options) bindable props. ShowRowHeightOption and
    // ShowGroupSizeOption are nullable; non-null values control each option's
    // visibility independently.
    // ===========================================================================

    // AutoFitRowHeight / DetailsOnRowClick are intentionally TwoWay so the
    // consumer's XAML can pre-set initial state and user changes flow back.
    public static readonly BindableProperty AutoFitRowHeightProperty =
        BindableProperty.Create(nameof(AutoFitRowHeight), typeof(bool),
            typeof(DataGridToolbar), false, BindingMode.TwoWay,
            propertyChanged: (b, _, n) =>
            {
                // Pushes the bound value into ViewOptions so state set from XAML reaches the
                // view-options model.
                if (b is DataGridToolbar t)
                {
                    t.ViewOptions.AutoFitRowHeight = (bool)n;
                }
            });

    public static readonly BindableProperty DetailsOnRowClickProperty =
        BindableProperty.Create(nameof(DetailsOnRowClick), typeof(bool),
            typeof(DataGridToolbar), true, BindingMode.TwoWay,
            propertyChanged: (b, _, n) =>
            {
                if (b is DataGridToolbar t)
                {
                    t.ViewOptions.DetailsOnRowClick = (bool)n;
                }
            });

    /// <summary>
    /// Defaults to 10 lines; any change re-runs ApplyRowHeight so the current row-height setting is
    /// applied again with the new limit.
    /// </summary>
    public static readonly BindableProperty AutoFitMaxLinesProperty =
        BindableProperty.Create(nameof(AutoFitMaxLines), typeof(int),
            typeof(DataGridToolbar), 10,
            propertyChanged: (b, _, _) =>
            {
                if (b is DataGridToolbar t)
                {
                    t.ApplyRowHeight();
                }
            });

    /// <summary>
    /// Declared as bool? with a null default, so an unset value can be told apart from an explicit
    /// false; UpdateViewMenuVisibility decides how each case is shown.
    /// </summary>
    public static readonly BindableProperty ShowRowHeightOptionProperty =
        BindableProperty.Create(nameof(ShowRowHeightOption), typeof(bool?),
            typeof(DataGridToolbar), null,
            propertyChanged: (b, _, _) => { if (b is DataGridToolbar t) { t.UpdateViewMenuVisibility(); } });

    /// <summary>
    /// Unlike its two siblings this one is a plain bool defaulting to false, so the option stays
    /// hidden unless the consumer turns it on.
    /// </summary>
    public static readonly BindableProperty ShowDetailsOnClickOptionProperty =
        BindableProperty.Create(nameof(ShowDetailsOnClickOption), typeof(bool),
            typeof(DataGridToolbar), false,
            propertyChanged: (b, _, _) => { if (b is DataGridToolbar t) { t.UpdateViewMenuVisibility(); } });

    public static readonly BindableProperty ShowGroupSizeOptionProperty =
        BindableProperty.Create(nameof(ShowGroupSizeOption), typeof(bool?),
            typeof(DataGridToolbar), null,
            propertyChanged: (b, _, _) => { if (b is DataGridToolbar t) { t.UpdateViewMenuVisibility(); } });

    // Notify the operator on the main thread that an action failed, showing the
    // innermost exception message. Swallowed if no main window is available
    // (headless / unit-test context).
    private static async Task NotifyActionFailedAsync(string action, Exception ex)
    {
        try
        {
            // Only the first window's page is used; in a multi-window app the alert goes there.
            var window = Microsoft.Maui.Controls.Application.Current?.Windows.FirstOrDefault();
            var page = window?.Page;
            // With no window or no page the method returns quietly, without any alert.
            if (page == null)
            {
                return;
            }

            var innermost = ex;
            // Unwraps to the deepest cause: an exception wrapping one that wraps a third shows the
            // third one's message.
            while (innermost.InnerException != null)
            {
                innermost = innermost.InnerException;
            }

            // The alert is marshaled to the main thread so callers may report failures from
            // background work; its title reads like "Export failed" when action is "Export".
            await Microsoft.Maui.ApplicationModel.MainThread.InvokeOnMainThreadAsync(() =>
                page.DisplayAlertAsync(
                    action + " failed",
                    innermost.Message,
                    "OK"));
        }
        catch
        {
            // ignored — main-thread marshaling shouldn't gate the failure path.
        }
    }
}
