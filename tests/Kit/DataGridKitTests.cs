/*
 * Tests for a grid kit over a Telerik RadDataGrid. They cover saving and restoring layouts under a
 * key, named profiles, reset, clearing filters, the selection summary, default column width, the
 * chooser overlays, CSV and Excel export, copying a cell range, and the group-size view options.
 * Each test builds a fresh grid through NewGrid: five fixed findings, four text columns, hosted in
 * a page held by the static Pages list. A persistence test gives its grid a unique key, and
 * SameKey builds a second grid under that key. The restore assertions rely on FlushAsync both
 * writing the first grid's state and bringing it onto the second grid.
 */
using System.Collections.ObjectModel;
using ClosedXML.Excel;
using Microsoft.Maui.Controls;
using Telerik.Maui.Controls;
using Telerik.Maui.Controls.Data;
using Telerik.Maui.Controls.DataGrid;
using Telerik.Maui.Data;
using VelriLio.Maui.DataGridKit;
using VelriLio.Maui.DataGridKit.Behaviors;
using VelriLio.Maui.DataGridKit.Commands;
using VelriLio.Maui.DataGridKit.Controls;
using VelriLio.Maui.DataGridKit.Grouping;
using VelriLio.Maui.DataGridKit.Selection;
using VelriLio.Maui.DataGridKit.Toolbar;
using Xunit;

namespace STIGReviewer.Tests.Kit;

public class DataGridKitTests
{
    /// <summary>
    /// One grid row. Its four properties match Headers, so each column binds by the same name it
    /// shows.
    /// </summary>
    public sealed record Finding(string Host, string Status, string Severity, int Score);

    /// <summary>
    /// The factory column order, which the reset test expects back after columns are moved.
    /// </summary>
    private static readonly string[] Headers = { "Host", "Status", "Severity", "Score" };

    // Element.Parent is weak: the test keeps the grids' pages alive.
    private static readonly List<Page> Pages = new();

    /// <summary>
    /// xUnit creates a new instance for each test, so the platform is installed before every test.
    /// </summary>
    public DataGridKitTests() => TestPlatform.Install();

    /// <summary>
    /// Source rows: Status is Open for web1, web2 and db2, NotAFinding for db1 and Not_Reviewed for
    /// app1; Severity is high twice, low twice and medium once (db2). The tests' expected counts
    /// and orders follow from these values.
    /// </summary>
    private static RadDataGrid NewGrid(string? key = null)
    {
        var grid = new RadDataGrid
        {
            AutoGenerateColumns = false,
            ItemsSource = new ObservableCollection<Finding>
            {
                new("web1", "Open", "high", 3), new("web2", "Open", "low", 1), new("db1", "NotAFinding", "high", 2),
                new("db2", "Open", "medium", 5), new("app1", "Not_Reviewed", "low", 4),
            },
        };
        // AutoGenerateColumns is off, so the columns exist only through this loop. HeaderText
        // equals PropertyName, which lets Col and Order look columns up by property name.
        foreach (var h in Headers) grid.Columns.Add(new DataGridTextColumn { PropertyName = h, HeaderText = h });
        // Pages is static and shared by every grid, so each add is done under a lock.
        lock (Pages) Pages.Add(new ContentPage { Content = new Grid { Children = { grid } } });
        // The GUID suffix makes every keyed grid's key unique, so state saved by another test or
        // an earlier run is never picked up. With no key, the grid gets no persistence key at all.
        if (key is not null) GridPersistence.SetKey(grid, key + Guid.NewGuid().ToString("N"));
        return grid;
    }

    /// <summary>
    /// The second grid is built without a key and then handed the first grid's key. Only use this
    /// with keyed grids, since GetKey is dereferenced without a null check.
    /// </summary>
    private static RadDataGrid SameKey(RadDataGrid grid)
    {
        var again = NewGrid();
        GridPersistence.SetKey(again, GridPersistence.GetKey(grid)!);
        return again;
    }

    /// <summary>
    /// Single throws when no column, or more than one, has the header, so a missing column fails
    /// the test here.
    /// </summary>
    private static DataGridColumn Col(RadDataGrid grid, string header) => grid.Columns.Single(c => c.HeaderText == header);

    private static string[] Order(RadDataGrid grid) => grid.Columns.Select(c => c.HeaderText!).ToArray();

    /// <summary>
    /// Depth-first walk of the visual tree: each child is yielded if it is a T and then searched
    /// itself. An element that is not an IVisualTreeElement yields nothing.
    /// </summary>
    private static IEnumerable<T> Descendants<T>(Element root)
        => root is IVisualTreeElement v
            ? v.GetVisualChildren().OfType<Element>().SelectMany(c => (c is T t ? new[] { t } : []).Concat(Descendants<T>(c)))
            : [];

    /// <summary>
    /// Move(3, 0) puts Score in front: Host, Status, Severity, Score becomes Score, Host, Status,
    /// Severity. The filter drops the two low rows (web2, app1), so the Open group keeps web1 and
    /// db2, in that order under the descending Host sort.
    /// </summary>
    [Fact]
    public async Task Layout_is_saved_under_the_key_and_restored_on_the_next_grid()
    {
        var grid = NewGrid("layout-");
        // This first flush runs on the unchanged grid. The later flush must then record every
        // change made after it.
        await GridPersistenceManager.FlushAsync(grid);
        grid.Columns.Move(3, 0);
        Col(grid, "Host").Width = 140;
        Col(grid, "Severity").IsVisible = false;
        Col(grid, "Host").IsFrozen = true;
        grid.SortDescriptors.Add(new PropertySortDescriptor { PropertyName = "Host", SortOrder = SortOrder.Descending });
        grid.GroupDescriptors.Add(new PropertyGroupDescriptor { PropertyName = "Status" });
        grid.FilterDescriptors.Add(new TextFilterDescriptor { PropertyName = "Severity", Operator = TextOperator.DoesNotEqualTo, Value = "low" });
        await GridPersistenceManager.FlushAsync(grid);

        var again = SameKey(grid);
        // The new grid is flushed before its assertions are checked.
        await GridPersistenceManager.FlushAsync(again);

        Assert.Equal(new[] { "Score", "Host", "Status", "Severity" }, Order(again));
        Assert.Equal(140, Col(again, "Host").Width);
        Assert.True(Col(again, "Host").IsFrozen);
        Assert.False(Col(again, "Severity").IsVisible);
        var sort = Assert.IsType<PropertySortDescriptor>(Assert.Single(again.SortDescriptors));
        Assert.Equal(("Host", SortOrder.Descending), (sort.PropertyName, sort.SortOrder));
        Assert.Equal("Status", Assert.IsType<PropertyGroupDescriptor>(Assert.Single(again.GroupDescriptors)).PropertyName);
        var filter = Assert.IsType<TextFilterDescriptor>(Assert.Single(again.FilterDescriptors));
        Assert.Equal(("Severity", TextOperator.DoesNotEqualTo, (object?)"low"), (filter.PropertyName, filter.Operator, filter.Value));
        // The data view is grouped, so its items are IDataGroup objects and the rows are their
        // ChildItems.
        var open = again.GetDataView().Items.Cast<IDataGroup>().Single(g => Equals(g.Key, "Open"));
        Assert.Equal(new[] { "web1", "db2" }, open.ChildItems.Cast<Finding>().Select(f => f.Host));
    }

    [Fact]
    public async Task Named_layouts_are_saved_listed_applied_and_deleted()
    {
        var grid = NewGrid("named-");
        // Plain captures the untouched layout. Triage, saved after Status is hidden and a Severity
        // grouping added, captures the changed one.
        await GridPersistenceManager.SaveProfileAsync(grid, "Plain");
        Col(grid, "Status").IsVisible = false;
        grid.GroupDescriptors.Add(new PropertyGroupDescriptor { PropertyName = "Severity" });
        await GridPersistenceManager.SaveProfileAsync(grid, "Triage");
        Assert.Equal(new[] { "Plain", "Triage" }, await GridPersistenceManager.ListProfilesAsync(grid));

        // Applying Plain must undo both changes, and re-applying Triage must bring both back.
        await GridPersistenceManager.ApplyProfileAsync(grid, "Plain");
        Assert.True(Col(grid, "Status").IsVisible);
        Assert.Empty(grid.GroupDescriptors);
        await GridPersistenceManager.ApplyProfileAsync(grid, "Triage");
        Assert.False(Col(grid, "Status").IsVisible);
        Assert.Single(grid.GroupDescriptors);

        await GridPersistenceManager.DeleteProfileAsync(grid, "Plain");
        Assert.Equal(new[] { "Triage" }, await GridPersistenceManager.ListProfilesAsync(grid));
        // The name "__auto__" must be refused with ArgumentException.
        await Assert.ThrowsAsync<ArgumentException>(() => GridPersistenceManager.SaveProfileAsync(grid, "__auto__"));
    }

    [Fact]
    public async Task Reset_brings_back_the_factory_layout_and_forgets_the_saved_one()
    {
        var grid = NewGrid("reset-");
        await GridPersistenceManager.FlushAsync(grid);
        // Move(0, 3) sends Host to the end, so the column order differs from Headers before the
        // reset.
        grid.Columns.Move(0, 3);
        Col(grid, "Status").IsVisible = false;
        grid.SortDescriptors.Add(new PropertySortDescriptor { PropertyName = "Score" });
        await GridPersistenceManager.FlushAsync(grid);

        await GridCommands.ResetGridAsync(grid);

        Assert.Equal(Headers, Order(grid));
        Assert.True(Col(grid, "Status").IsVisible);
        Assert.Empty(grid.SortDescriptors);
        // A grid built with the same key still shows the factory order after a flush, which shows
        // the saved layout was removed and not just overridden on this grid.
        var again = SameKey(grid);
        await GridPersistenceManager.FlushAsync(again);
        Assert.Equal(Headers, Order(again));
    }

    [Fact]
    public void Clear_filters_shows_every_row_again()
    {
        var grid = NewGrid();
        grid.FilterDescriptors.Add(new TextFilterDescriptor { PropertyName = "Status", Operator = TextOperator.EqualsTo, Value = "Open" });
        // Only web1, web2 and db2 have Status Open, so 3 of the 5 rows pass the filter.
        Assert.Equal(3, grid.GetDataView().Items.Count);

        GridCommands.ClearFilters(grid);

        Assert.Empty(grid.FilterDescriptors);
        Assert.Equal(5, grid.GetDataView().Items.Count);
    }

    [Fact]
    public void Selection_reported_by_the_page_outlasts_the_recount_on_data_changes()
    {
        var grid = NewGrid();
        var summary = new GridSummary();
        summary.Attach(grid);
        var rows = (ObservableCollection<Finding>)grid.ItemsSource!;
        // A row that leaves the source leaves the grid's selection.
        grid.SelectItem(rows[0]);
        rows.RemoveAt(0);
        // After the selected row is removed, the grid's own count is 0.
        Assert.Equal("Selected: 0", summary.SelectedCountText);
        // A count reported by the page (2) must survive the detach and attach below, instead of
        // being replaced by a recount of the grid's empty selection.
        summary.ReportSelection(2);
        // The STIG Library page detaches and attaches the summary whenever its rows change.
        summary.Detach();
        summary.Attach(grid);

        Assert.Equal("Selected: 2", summary.SelectedCountText);
        Assert.True(summary.HasSelection);
    }

    [Fact]
    public void Default_width_is_given_in_the_fixed_size_mode_the_grid_reads_width_in()
    {
        var grid = NewGrid();
        // Score gets an explicit width before the default is applied.
        Col(grid, "Score").Width = 48;

        GridColumnSizing.SetDefaultWidth(grid, 120);

        // Host takes the default 120 and Score keeps its 48, both in Fixed mode, so the default
        // does not overwrite a width already set.
        Assert.Equal([(DataGridColumnSizeMode.Fixed, 120d), (DataGridColumnSizeMode.Fixed, 48d)], new[] { Col(grid, "Host"), Col(grid, "Score") }.Select(c => (c.SizeMode, c.Width)));
    }

    [Fact]
    public async Task Column_and_freeze_choosers_toggle_columns()
    {
        var grid = NewGrid();
        // The chooser overlays are added to the grid's parent Grid, so that is where the
        // checkboxes and buttons are searched for.
        var root = (Grid)grid.Parent;
        // The returned task finishes only when Done is clicked, so it is awaited after the clicks.
        var shown = GridCommands.ShowColumnChooserAsync(grid);
        // There is one checkbox per column, in column order, so boxes[1] is Status.
        var boxes = Descendants<RadCheckBox>(root).ToList();
        Assert.Equal(4, boxes.Count);
        boxes[1].IsChecked = false;
        Assert.False(Col(grid, "Status").IsVisible);
        Descendants<RadButton>(root).Single(b => b.Text == "Show All").SendClicked();
        Assert.True(Col(grid, "Status").IsVisible);
        Descendants<RadButton>(root).Single(b => b.Text == "Done").SendClicked();
        await shown;
        // Once closed, the overlay is gone and the grid is the root's only child again.
        Assert.Single(root.Children);

        shown = GridCommands.ShowFreezeColumnsAsync(grid);
        // The first checkbox of the freeze chooser is Host.
        Descendants<RadCheckBox>(root).First().IsChecked = true;
        Assert.True(Col(grid, "Host").IsFrozen);
        Descendants<RadButton>(root).Single(b => b.Text == "Unfreeze All").SendClicked();
        Assert.False(Col(grid, "Host").IsFrozen);
        Descendants<RadButton>(root).Single(b => b.Text == "Done").SendClicked();
        await shown;
    }

    private static RadDataGrid FilteredGroupedGrid()
    {
        // Building the app with the default Excel and CSV exporters registers them before any
        // export runs.
        MauiApp.CreateBuilder().UseStigDataGridKit(o => o.UseDefaultExcelExporter().UseDefaultCsvExporter());
        var grid = NewGrid();
        // The filter drops only db2 (medium). Four rows remain, grouped by Status: Not_Reviewed
        // (app1), NotAFinding (db1) and Open (web1, web2). Score is hidden.
        grid.FilterDescriptors.Add(new TextFilterDescriptor { PropertyName = "Severity", Operator = TextOperator.DoesNotEqualTo, Value = "medium" });
        grid.GroupDescriptors.Add(new PropertyGroupDescriptor { PropertyName = "Status" });
        Col(grid, "Score").IsVisible = false;
        return grid;
    }

    [Fact]
    public async Task Csv_export_holds_the_visible_columns_of_the_filtered_grouped_rows()
    {
        var grid = FilteredGroupedGrid();
        await GridCommands.ExportToCsvAsync(grid, "findings-csv");

        var text = File.ReadAllText(Path.Combine(TestPlatform.Home, "findings-csv.csv"));
        // The CSV holds only the three visible columns and no group rows. The rows follow the
        // group order Not_Reviewed, NotAFinding, Open. A leading byte-order mark is trimmed and
        // line endings are matched to the platform.
        Assert.Equal(
            "Host,Status,Severity\r\napp1,Not_Reviewed,low\r\ndb1,NotAFinding,high\r\nweb1,Open,high\r\nweb2,Open,low\r\n".Replace("\r\n", Environment.NewLine),
            text.TrimStart('\uFEFF'));
    }

    [Fact]
    public async Task Excel_export_reads_back_with_group_rows()
    {
        var grid = FilteredGroupedGrid();
        await GridCommands.ExportToExcelAsync(grid, "findings-xlsx");

        using var book = new XLWorkbook(Path.Combine(TestPlatform.Home, "findings-xlsx.xlsx"));
        var sheet = book.Worksheets.First();
        // ClosedXML rows and columns are 1-based, so Row(r) reads cells 1 to 3 of row r.
        string[] Row(int r) => Enumerable.Range(1, 3).Select(c => sheet.Cell(r, c).GetString()).ToArray();
        Assert.Equal(new[] { "Host", "Status", "Severity" }, Row(1));
        Assert.True(sheet.Cell(1, 1).Style.Font.Bold);
        // Each group row precedes its rows: row 2 "Not_Reviewed (1)", row 3 app1, row 4 the
        // NotAFinding group, row 5 db1, row 6 "Open (2)", rows 7 and 8 web1 and web2. Eight used
        // rows in total, with data rows at outline level 1.
        Assert.Equal("Not_Reviewed (1)", sheet.Cell(2, 1).GetString());
        Assert.Equal(new[] { "app1", "Not_Reviewed", "low" }, Row(3));
        Assert.Equal("Open (2)", sheet.Cell(6, 1).GetString());
        Assert.Equal(new[] { "web2", "Open", "low" }, Row(8));
        Assert.Equal(8, sheet.LastRowUsed()!.RowNumber());
        Assert.Equal(1, sheet.Row(7).OutlineLevel);
    }

    [Fact]
    public async Task Shift_tapped_cell_range_is_copied_as_tsv()
    {
        var grid = NewGrid("clip-");
        // There is no sort or group, so the view keeps source order: rows[1] is web2 and rows[3]
        // is db2.
        var rows = grid.GetDataView().Items.Cast<Finding>().ToList();
        // A plain tap sets the anchor cell of the range.
        GridClipboard.HandleAppCellTap(grid, new DataGridCellInfo(rows[1], Col(grid, "Host")));
        // ShiftStateProvider is static, so the finally block resets it even when the assertion
        // fails. Otherwise the shift state would leak into later tests.
        GridInput.ShiftStateProvider = () => true;
        try
        {
            Assert.True(GridClipboard.HandleAppCellTap(grid, new DataGridCellInfo(rows[3], Col(grid, "Status"))));
        }
        finally
        {
            GridInput.ShiftStateProvider = null;
        }
        // The Copy Range item is found in the grid's context flyout and activated through
        // IMenuItemController, the way a tap on it would be.
        var copyRange = ((MenuFlyout)FlyoutBase.GetContextFlyout(grid)).OfType<MenuFlyoutItem>().Single(i => i.Text == "Copy Range");
        ((IMenuItemController)copyRange).Activate();

        // Rows 1 to 3 and columns Host to Status: cells are joined by tabs, rows by \n, and there
        // is no trailing newline.
        Assert.Equal("web2\tOpen\ndb1\tNotAFinding\ndb2\tOpen", await Clipboard.Default.GetTextAsync());
    }

    [Fact]
    public void Group_size_minimum_hides_small_groups_and_sort_puts_largest_first()
    {
        var grid = NewGrid();
        // Grouping by Severity gives high 2 (web1, db1), low 2 (web2, app1) and medium 1 (db2).
        grid.GroupDescriptors.Add(new PropertyGroupDescriptor { PropertyName = "Severity" });
        var toolbar = new DataGridToolbar { AssociatedDataGrid = grid, ShowGroupSizeOption = true };
        toolbar.ViewOptions.DuplicatesOnly = true;
        toolbar.ViewOptions.LargestGroupsFirst = true;
        // Turning on LargestGroupsFirst in the toolbar sets the grid's group-size sort to Largest.
        Assert.Equal(GroupSizeSort.Largest, GridGroupSize.GetSortBy(grid));

        var groups = grid.GetDataView().Items.Cast<IDataGroup>().ToList();
        // DuplicatesOnly keeps only groups with more than one row, which hides the medium group.
        Assert.Equal(new[] { 2, 2 }, groups.Select(g => g.ChildItems.Count));
        Assert.DoesNotContain(groups.SelectMany(g => g.ChildItems).Cast<Finding>(), f => f.Severity == "medium");

        toolbar.ViewOptions.MinimumGroupSizeValue = 1;
        // A minimum of 1 brings back all three groups. Largest first puts the one-row medium group
        // last, which Items[^1] checks.
        Assert.Equal(3, grid.GetDataView().Items.Count);
        Assert.Single(((IDataGroup)grid.GetDataView().Items[^1]).ChildItems);

        // A grouping the user removed stays removed when the sort is turned off.
        grid.GroupDescriptors.Clear();
        toolbar.ViewOptions.LargestGroupsFirst = false;
        Assert.Empty(grid.GroupDescriptors);
    }
}
