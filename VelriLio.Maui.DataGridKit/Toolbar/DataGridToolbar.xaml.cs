/*
 * Runs a toolbar of commands against the RadDataGrid in AssociatedDataGrid. Each button handler
 * returns early without a grid, and otherwise calls a GridCommands method or a caller-supplied
 * override. A GridSummary feeds the Total and Selected texts through bindings; it is attached to
 * the grid on Loaded and detached on Unloaded. View-menu choices live in a GridViewOptions object,
 * and its change events apply them to the grid, copy them into the bindable properties and save
 * them to MAUI Preferences under a key built from the grid's persistence keys. A
 * _loadingViewOptions flag keeps values being loaded from being written straight back.
 */
using System.Threading.Tasks;
using VelriLio.Maui.DataGridKit.Commands;
using VelriLio.Maui.DataGridKit.Grouping;
using VelriLio.Maui.DataGridKit.ToolTips;
using Telerik.Maui.Controls;
using Telerik.Maui.Controls.DataGrid;

namespace VelriLio.Maui.DataGridKit.Toolbar;

/// <summary>
/// A reusable command toolbar for a <see cref="Telerik.Maui.Controls.RadDataGrid"/>: a
/// Selected / Total status strip plus Clear Filters, Reset Grid, Freeze Columns, Column Chooser,
/// Manage Layouts, Excel and CSV export, and a View menu (auto-fit row height, row details, and
/// group size).
/// </summary>
/// <remarks>
/// Buttons run through <see cref="GridCommands"/> against <see cref="AssociatedDataGrid"/>.
/// <see cref="ExcelFileName"/> and <see cref="CsvFileName"/> are suggested filenames passed to the exports.
/// </remarks>
public partial class DataGridToolbar : ContentView
{
	/// <summary>
	/// Shared state behind the View menu: the constructor makes it the menu's binding context and
	/// listens to its changes, and every load, save and apply step below reads from it.
	/// </summary>
	public GridViewOptions ViewOptions { get; } = new();

	public DataGridToolbar()
	{
		InitializeComponent();
		// Runs right after InitializeComponent so that the style resources loaded from XAML exist
		// when setters are appended to them.
		ApplyMacCatalystButtonSizing();

		// Only HasSelection changes are acted on here; the label texts arrive through the two
		// bindings below.
		Summary.PropertyChanged += OnSummaryPropertyChanged;

		// Both bindings name Summary as their source, so they do not depend on whatever
		// BindingContext the host gives the toolbar.
		PART_TotalLabel.SetBinding(LabelToolbarItem.TextProperty, new Binding(nameof(GridSummary.TotalRecordsText), source: Summary));
		PART_SelectedLabel.SetBinding(LabelToolbarItem.TextProperty, new Binding(nameof(GridSummary.SelectedCountText), source: Summary));

		// The menu binds to ViewOptions rather than to the toolbar, so its toggles write into
		// GridViewOptions and reach OnViewOptionsChanged.
		PART_ViewMenu.BindingContext = ViewOptions;
		ViewOptions.PropertyChanged += OnViewOptionsChanged;

		// The icons take the CommandIconFontFamily value that is current at this point.
		BuildIcons();
		// Unless a grid is already set, the grid-derived View options resolve to false in this
		// first pass, and the menu may start hidden.
		ApplyAllVisibility();
		UpdateViewMenuVisibility();

		Loaded += (_, _) =>
		{
			// Attaching on Loaded picks up a grid that was bound or set after construction.
			Summary.Attach(AssociatedDataGrid);
			UpdateViewMenuVisibility();    // re-detect visibility once the grid is in place
		};
		// Pairs with the Attach above, so a toolbar that is removed and added again attaches again
		// on its next Loaded.
		Unloaded += (_, _) => Summary.Detach();
	}

	/// <summary>Live count of rows in the grid's filtered view.</summary>
	public GridSummary Summary { get; } = new();

	/// <summary>Enlarge the padding and minimum size of the toolbar's button styles.</summary>
	private void ApplyMacCatalystButtonSizing()
	{
		// Each style is looked up by key; a missing key or a value that is not a Style skips it.
		// Thickness(10, 8) means 10 on the left and right and 8 on the top and bottom.
		if (Resources.TryGetValue("DgkToolbarButtonStyle", out var s) && s is Style mainStyle)
		{
			mainStyle.Setters.Add(new Setter { Property = RadBorderContentView.ContentPaddingProperty, Value = new Thickness(10, 8) });
			mainStyle.Setters.Add(new Setter { Property = MinimumWidthRequestProperty, Value = 40.0 });
			mainStyle.Setters.Add(new Setter { Property = MinimumHeightRequestProperty, Value = 34.0 });
		}
		// The View-menu button gets a wider minimum width than the command buttons (56 against 40)
		// and padding of 8 left and right, 6 top and bottom.
		if (Resources.TryGetValue("DgkViewMenuButtonStyle", out var v) && v is Style viewStyle)
		{
			viewStyle.Setters.Add(new Setter { Property = RadBorderContentView.ContentPaddingProperty, Value = new Thickness(8, 6) });
			viewStyle.Setters.Add(new Setter { Property = MinimumWidthRequestProperty, Value = 56.0 });
			viewStyle.Setters.Add(new Setter { Property = MinimumHeightRequestProperty, Value = 34.0 });
		}
	}

	#region Bindable properties

	/// <summary>The grid the commands operate on. Bind or set directly.</summary>
	public RadDataGrid? AssociatedDataGrid
	{
		get => (RadDataGrid?)GetValue(AssociatedDataGridProperty);
		set => SetValue(AssociatedDataGridProperty, value);
	}

	/// <summary>An extra action item for the toolbar.</summary>
	public Telerik.Maui.Controls.ToolbarItem? ActionItem
	{
		get => (Telerik.Maui.Controls.ToolbarItem?)GetValue(ActionItemProperty);
		set => SetValue(ActionItemProperty, value);
	}

	/// <summary>Font family used for the command-button glyphs.</summary>
	public string CommandIconFontFamily
	{
		get => (string)GetValue(CommandIconFontFamilyProperty);
		set => SetValue(CommandIconFontFamilyProperty, value);
	}

	/// <summary>Suggested Excel filename passed to the Excel export.</summary>
	public string ExcelFileName
	{
		get => (string)GetValue(ExcelFileNameProperty);
		set => SetValue(ExcelFileNameProperty, value);
	}

	/// <summary>Hover/tooltip text for the Export to Excel button.</summary>
	public string ExportExcelToolTip
	{
		get => (string)GetValue(ExportExcelToolTipProperty);
		set => SetValue(ExportExcelToolTipProperty, value);
	}

	private void ApplyExportExcelToolTip(string? text)
	{
		// The text falls back to a default when it is null, empty or whitespace. The call is
		// skipped while the XAML part is still null, as it is before InitializeComponent.
		if (PART_ExportExcel is not null)
			ToolTipProperties.SetText(PART_ExportExcel, string.IsNullOrWhiteSpace(text) ? "Export grid data to Excel" : text);
	}

	/// <summary>Suggested CSV filename passed to the CSV export.</summary>
	public string CsvFileName
	{
		get => (string)GetValue(CsvFileNameProperty);
		set => SetValue(CsvFileNameProperty, value);
	}

	/// <summary>Clear Filters behaviour (code-behind only). Default clears the grid's filters.</summary>
	public Action<RadDataGrid>? ClearFiltersOverride { get; set; }

	/// <summary>
	/// A backing field lets the setter refresh the Excel button. The button is offered when either
	/// this override or GridCommands.ExportHandler is set.
	/// </summary>
	private Func<RadDataGrid, string, Task>? _excelExportOverride;

	/// <summary>Excel export behaviour (code-behind only). Default exports the grid. <c>null</c> = default.</summary>
	public Func<RadDataGrid, string, Task>? ExcelExportOverride
	{
		get => _excelExportOverride;
		set
		{
			_excelExportOverride = value;
			// Setting or clearing the override can show or hide the Excel button at once.
			UpdateExportVisibility();
		}
	}

	/// <summary>
	/// ApplyAllVisibility reads each Show* flag. ShowSelectedCount also needs a selection, and the
	/// two export flags also need a handler, before their parts appear.
	/// </summary>
	public bool ShowTotalRecords
	{
		get => (bool)GetValue(ShowTotalRecordsProperty);
		set => SetValue(ShowTotalRecordsProperty, value);
	}

	public bool ShowSelectedCount
	{
		get => (bool)GetValue(ShowSelectedCountProperty);
		set => SetValue(ShowSelectedCountProperty, value);
	}

	public bool ShowClearFilters
	{
		get => (bool)GetValue(ShowClearFiltersProperty);
		set => SetValue(ShowClearFiltersProperty, value);
	}

	public bool ShowResetGrid
	{
		get => (bool)GetValue(ShowResetGridProperty);
		set => SetValue(ShowResetGridProperty, value);
	}

	public bool ShowFreezeColumns
	{
		get => (bool)GetValue(ShowFreezeColumnsProperty);
		set => SetValue(ShowFreezeColumnsProperty, value);
	}

	public bool ShowColumnChooser
	{
		get => (bool)GetValue(ShowColumnChooserProperty);
		set => SetValue(ShowColumnChooserProperty, value);
	}

	public bool ShowManageLayouts
	{
		get => (bool)GetValue(ShowManageLayoutsProperty);
		set => SetValue(ShowManageLayoutsProperty, value);
	}

	public bool ShowExportExcel
	{
		get => (bool)GetValue(ShowExportExcelProperty);
		set => SetValue(ShowExportExcelProperty, value);
	}

	public bool ShowExportCsv
	{
		get => (bool)GetValue(ShowExportCsvProperty);
		set => SetValue(ShowExportCsvProperty, value);
	}

	/// <summary>Toggle the auto-fit row height. Backed by <see cref="ViewOptions"/>.</summary>
	public bool AutoFitRowHeight
	{
		// Mirrors ViewOptions.AutoFitRowHeight; OnViewOptionsChanged and LoadViewOptions copy the
		// value here.
		get => (bool)GetValue(AutoFitRowHeightProperty);
		set => SetValue(AutoFitRowHeightProperty, value);
	}

	/// <summary>Open row details on row click. Backed by <see cref="ViewOptions"/>.</summary>
	public bool DetailsOnRowClick
	{
		get => (bool)GetValue(DetailsOnRowClickProperty);
		set => SetValue(DetailsOnRowClickProperty, value);
	}

	/// <summary>Raised when <see cref="DetailsOnRowClick"/> changes from the View menu.</summary>
	public event EventHandler<bool>? DetailsOnRowClickChanged;

	/// <summary>Max lines for an auto-fit row.</summary>
	public int AutoFitMaxLines
	{
		// ApplyRowHeight passes this, together with the auto-fit toggle, to
		// GridViewOptions.ToMaxLines.
		get => (int)GetValue(AutoFitMaxLinesProperty);
		set => SetValue(AutoFitMaxLinesProperty, value);
	}

	/// <summary>
	/// null means auto-detect: the option is offered only when the grid's tooltip column list is
	/// not blank. true or false overrides that detection.
	/// </summary>
	public bool? ShowRowHeightOption
	{
		get => (bool?)GetValue(ShowRowHeightOptionProperty);
		set => SetValue(ShowRowHeightOptionProperty, value);
	}

	/// <summary>
	/// This one is not nullable, so it is copied to ViewOptions as given, with no detection from
	/// the grid.
	/// </summary>
	public bool ShowDetailsOnClickOption
	{
		get => (bool)GetValue(ShowDetailsOnClickOptionProperty);
		set => SetValue(ShowDetailsOnClickOptionProperty, value);
	}

	/// <summary>
	/// null means auto-detect: the option is offered when the grid's UserGroupMode is not Disabled.
	/// </summary>
	public bool? ShowGroupSizeOption
	{
		get => (bool?)GetValue(ShowGroupSizeOptionProperty);
		set => SetValue(ShowGroupSizeOptionProperty, value);
	}

	private void OnViewOptionsChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
	{
		// Each handled change is copied into the bindable property where one exists, applied to
		// the grid and saved. Names not listed here fall through with no action.
		switch (e.PropertyName)
		{
			case nameof(GridViewOptions.AutoFitRowHeight):
				AutoFitRowHeight = ViewOptions.AutoFitRowHeight;
				ApplyRowHeight();
				SaveViewOptions();
				break;
			case nameof(GridViewOptions.DetailsOnRowClick):
				DetailsOnRowClick = ViewOptions.DetailsOnRowClick;
				SaveViewOptions();
				// Listeners receive the new value after the save attempt.
				DetailsOnRowClickChanged?.Invoke(this, ViewOptions.DetailsOnRowClick);
				break;
			// Both group settings share one apply-and-save path, because ApplyGroupSize sends the
			// floor and the sort order together.
			case nameof(GridViewOptions.MinimumGroupSize):
			case nameof(GridViewOptions.LargestGroupsFirst):
				ApplyGroupSize();
				SaveViewOptions();
				break;
		}
	}

	private void ApplyGroupSize()
	{
		// Nothing happens without a grid or when the option is not offered. Example:
		// MinimumGroupSize 3 with LargestGroupsFirst true sets a minimum of 3 and
		// GroupSizeSort.Largest; with false the sort is GroupSizeSort.None.
		if (AssociatedDataGrid is not { } grid || !ViewOptions.ShowGroupSizeOption)
			return;
		GridGroupSize.SetMinimum(grid, ViewOptions.MinimumGroupSize);
		GridGroupSize.SetSortBy(grid, ViewOptions.LargestGroupsFirst ? GroupSizeSort.Largest : GroupSizeSort.None);
	}

	private void ApplyRowHeight()
	{
		// Like ApplyGroupSize, this is gated on the option being offered, so a hidden option never
		// changes the grid's line limit.
		if (AssociatedDataGrid is not { } grid || !ViewOptions.ShowRowHeightOption)
			return;
		GridCellToolTips.SetMaxLines(grid, GridViewOptions.ToMaxLines(ViewOptions.AutoFitRowHeight, AutoFitMaxLines));
	}

	/// <summary>Resolve row-height eligibility from explicit override or TooltipColumns presence.</summary>
	private void UpdateViewMenuVisibility()
	{
		// The offered-option flags are resolved first, because LoadViewOptions, ApplyRowHeight and
		// ApplyGroupSize all read them. The whole menu hides when ViewOptions.HasAnyOption is
		// false.
		var grid = AssociatedDataGrid;

		// Example: a null override with a grid whose tooltip column list is blank gives false. An
		// override of true offers the option even when no grid is set.
		ViewOptions.ShowRowHeightOption = ShowRowHeightOption
			?? (grid is not null && !string.IsNullOrWhiteSpace(GridCellToolTips.GetColumns(grid)));

		ViewOptions.ShowDetailsOnClickOption = ShowDetailsOnClickOption;

		ViewOptions.ShowGroupSizeOption = ShowGroupSizeOption ?? (grid is not null && grid.UserGroupMode != DataGridUserGroupMode.Disabled);

		PART_ViewMenu.IsVisible = ViewOptions.HasAnyOption;

		// Loading comes after the flags are set, so only offered options are read, and the two
		// apply calls then push the loaded values to the grid.
		LoadViewOptions();
		ApplyRowHeight();
		ApplyGroupSize();
	}

	/// <summary>Saved-settings key for this grid's View Options.</summary>
	private string? ViewOptionsKey
	{
		get
		{
			var grid = AssociatedDataGrid;
			// A missing grid, or a null result from ResolveScopeKey, makes both load and save
			// return early.
			return grid is null ? null : GridViewOptions.ResolveScopeKey(GridPersistence.GetLayoutGroupKey(grid), GridPersistence.GetKey(grid));
		}
	}

	/// <summary>
	/// True only while LoadViewOptions runs, so SaveViewOptions does not write back values as they
	/// are being read.
	/// </summary>
	private bool _loadingViewOptions;

	private void LoadViewOptions()
	{
		// Each setting is read only when its option is offered. When nothing is stored, the
		// defaults are false for auto-fit, true for details on click, 1 for the group floor and
		// false for largest first.
		if (ViewOptionsKey is not { } key)
			return;
		_loadingViewOptions = true;
		try
		{
			if (ViewOptions.ShowRowHeightOption)
				ViewOptions.AutoFitRowHeight = Microsoft.Maui.Storage.Preferences.Default.Get($"dgk.view.{key}.autofit", false);
			if (ViewOptions.ShowDetailsOnClickOption)
				ViewOptions.DetailsOnRowClick = Microsoft.Maui.Storage.Preferences.Default.Get($"dgk.view.{key}.detailsOnClick", true);
			if (ViewOptions.ShowGroupSizeOption)
			{
				ViewOptions.MinimumGroupSize = Microsoft.Maui.Storage.Preferences.Default.Get($"dgk.view.{key}.groupMin", 1);
				ViewOptions.LargestGroupsFirst = Microsoft.Maui.Storage.Preferences.Default.Get($"dgk.view.{key}.groupLargestFirst", false);
			}
			AutoFitRowHeight = ViewOptions.AutoFitRowHeight;    // sync the bindable properties
			DetailsOnRowClick = ViewOptions.DetailsOnRowClick;
		}
		catch
		{
			// unreadable preferences → keep the current options
		}
		finally
		{
			// Cleared in finally, so a failed read cannot leave saving switched off.
			_loadingViewOptions = false;
		}
	}

	private void SaveViewOptions()
	{
		// Writes under the same dgk.view.{key}.* names that LoadViewOptions reads, and only for
		// offered options, so stored values of hidden options stay as they were.
		if (_loadingViewOptions || ViewOptionsKey is not { } key)
			return;
		try
		{
			if (ViewOptions.ShowRowHeightOption)
				Microsoft.Maui.Storage.Preferences.Default.Set($"dgk.view.{key}.autofit", ViewOptions.AutoFitRowHeight);
			if (ViewOptions.ShowDetailsOnClickOption)
				Microsoft.Maui.Storage.Preferences.Default.Set($"dgk.view.{key}.detailsOnClick", ViewOptions.DetailsOnRowClick);
			if (ViewOptions.ShowGroupSizeOption)
			{
				Microsoft.Maui.Storage.Preferences.Default.Set($"dgk.view.{key}.groupMin", ViewOptions.MinimumGroupSize);
				Microsoft.Maui.Storage.Preferences.Default.Set($"dgk.view.{key}.groupLargestFirst", ViewOptions.LargestGroupsFirst);
			}
		}
		catch
		{
			// preferences unavailable → options last for this session only
		}
	}

	private void ApplyAllVisibility()
	{
		// Parts that depend only on their flag are set directly. The Selected group and the export
		// buttons go through helpers because they depend on more than the flag.
		PART_TotalLabel.IsVisible = ShowTotalRecords;
		PART_ClearFilters.IsVisible = ShowClearFilters;
		PART_ResetGrid.IsVisible = ShowResetGrid;
		PART_FreezeColumns.IsVisible = ShowFreezeColumns;
		PART_ColumnChooser.IsVisible = ShowColumnChooser;
		PART_ManageLayouts.IsVisible = ShowManageLayouts;
		UpdateSelectedVisibility();
		UpdateExportVisibility();
	}

	private void UpdateSelectedVisibility() =>
		PART_SelectionGroup.IsVisible = ShowSelectedCount && Summary.HasSelection;

	private void UpdateExportVisibility()
	{
		// CSV has no override, so it needs GridCommands.CsvExportHandler. The handlers are checked
		// at the time of this call.
		PART_ExportExcel.IsVisible = ShowExportExcel && (GridCommands.ExportHandler is not null || _excelExportOverride is not null);
		PART_ExportCsv.IsVisible = ShowExportCsv && GridCommands.CsvExportHandler is not null;
	}

	private void OnSummaryPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
	{
		if (e.PropertyName == nameof(GridSummary.HasSelection))
			UpdateSelectedVisibility();
	}

	#endregion

	#region Icons / handlers

	private void BuildIcons()
	{
		PART_ClearFilters.ImageSource = Icon(GlyphClearFilters);
		PART_ResetGrid.ImageSource = Icon(GlyphResetGrid);
		PART_FreezeColumns.ImageSource = Icon(GlyphFreeze);
		PART_ColumnChooser.ImageSource = Icon(GlyphColumns);
		PART_ManageLayouts.ImageSource = Icon(GlyphLayouts);
		PART_ExportExcel.ImageSource = Icon(GlyphExport);
		// Both export buttons use the same glyph.
		PART_ExportCsv.ImageSource = Icon(GlyphExport);

	}

	/// <summary>
	/// Creates a new 16-unit FontImageSource on each call, using the CommandIconFontFamily value
	/// current at that time.
	/// </summary>
	private FontImageSource Icon(string glyph) => new()
	{
		FontFamily = CommandIconFontFamily,
		Glyph = glyph,
		Size = 16,
	};

	// Icon-font code points for the command buttons.
	private const string GlyphClearFilters = "\uE802";
	private const string GlyphResetGrid = "\uE905";
	private const string GlyphFreeze = "\uE88F";
	private const string GlyphColumns = "\uE881";
	private const string GlyphLayouts = "\uE805";
	private const string GlyphExport = "\uE896";

	private void OnClearFiltersClicked(object? sender, System.EventArgs e)
	{
		// When the group-size option is offered, its floor is reset to 1 before the filters are
		// cleared. An override, if set, replaces GridCommands.ClearFilters entirely.
		if (AssociatedDataGrid is not { } grid) return;
		if (ViewOptions.ShowGroupSizeOption)
			ViewOptions.MinimumGroupSize = 1;    // reset the group size floor
		if (ClearFiltersOverride is { } ov) ov(grid);
		else GridCommands.ClearFilters(grid);
	}

	private async void OnResetGridClicked(object? sender, System.EventArgs e)
	{
		// This handler and the next three do nothing when no grid is set, and otherwise pass the
		// grid to the matching GridCommands method.
		if (AssociatedDataGrid is { } grid)
			await GridCommands.ResetGridAsync(grid);
	}

	private async void OnFreezeColumnsClicked(object? sender, System.EventArgs e)
	{
		if (AssociatedDataGrid is { } grid)
			await GridCommands.ShowFreezeColumnsAsync(grid, "Freeze Columns");
	}

	private async void OnColumnChooserClicked(object? sender, System.EventArgs e)
	{
		if (AssociatedDataGrid is { } grid)
			await GridCommands.ShowColumnChooserAsync(grid, "Column Chooser");
	}

	private async void OnManageLayoutsClicked(object? sender, System.EventArgs e)
	{
		if (AssociatedDataGrid is { } grid)
			await GridCommands.ShowLayoutManagerAsync(grid, "Manage Layouts");
	}

	private async Task RunExportAsync(string busyText, Func<Task> export)
	{
		// Shows the busy label and disables both export buttons while an export runs. The finally
		// block restores them whether the export succeeds, is cancelled or throws, and the
		// exception still reaches the caller.
		PART_BusyLabel.Text = busyText;
		PART_BusyGroup.IsVisible = true;
		PART_ExportExcel.IsEnabled = false;
		PART_ExportCsv.IsEnabled = false;
		try
		{
			await export();
		}
		finally
		{
			PART_BusyGroup.IsVisible = false;
			PART_ExportExcel.IsEnabled = true;
			PART_ExportCsv.IsEnabled = true;
		}
	}

	private async void OnExportExcelClicked(object? sender, System.EventArgs e)
	{
		if (AssociatedDataGrid is not { } grid)
			return;
		try
		{
			// The override is checked inside the lambda, so the one in effect when the export
			// starts is used. Failures other than cancellation go to NotifyActionFailedAsync.
			await RunExportAsync("Exporting to Excel…", () => _excelExportOverride is { } ov
				? ov(grid, ExcelFileName)
				: GridCommands.ExportToExcelAsync(grid, ExcelFileName));
		}
		catch (OperationCanceledException)
		{
			// user dismissed the save picker — benign, no dialog
		}
		catch (Exception ex)
		{
			await NotifyActionFailedAsync("Export to Excel", ex);
		}
	}

	private async void OnExportCsvClicked(object? sender, System.EventArgs e)
	{
		if (AssociatedDataGrid is not { } grid)
			return;
		try
		{
			// Follows the Excel flow but always calls GridCommands.ExportToCsvAsync with
			// CsvFileName, since no CSV override exists.
			await RunExportAsync("Exporting to CSV…", () => GridCommands.ExportToCsvAsync(grid, CsvFileName));
		}
		catch (OperationCanceledException)
		{
			// user dismissed the save picker — benign, no dialog
		}
		catch (Exception ex)
		{
			await NotifyActionFailedAsync("Export to CSV", ex);
		}
	}

	#endregion
}
