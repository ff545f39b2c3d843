using System.Linq;
using Microsoft.Maui.Controls;
using Telerik.Maui.Controls;
using Telerik.Maui.Controls.DataGrid;

namespace VelriLio.Maui.DataGridKit.Selection
{
    /// <summary>
    /// Row multi-selection for <see cref="RadDataGrid"/> through an injected checkbox column.
    /// Attach it per grid in XAML:
    /// <code>&lt;dgx:GridRowSelection.IsEnabled&gt;True&lt;/dgx:GridRowSelection.IsEnabled&gt;</code>
    /// </summary>
    public static class GridRowSelection
    {
        /// <summary>
        /// Name carried by the injected checkbox column. Host code can use it to tell the injected
        /// column apart from real data columns. See <see cref="IsSelectionColumn"/>.
        /// </summary>
        public const string SelectionColumnName = "__dgk_selection__";

        /// <summary>True when <paramref name="column"/> is the column injected by this library.</summary>
        public static bool IsSelectionColumn(Telerik.Maui.Controls.DataGrid.DataGridColumn column)
            => column is not null && column.Name == SelectionColumnName;

        /// <summary>
        /// Keyed weakly by grid, so a controller lives only as long as its grid is reachable and
        /// this table never keeps a discarded grid alive. A grid that is collected without
        /// IsEnabled going false never gets its controller disposed from here.
        /// </summary>
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<RadDataGrid, RowSelectionController> _controllers = new();

        /// <summary>
        /// Optional provider of the rows that are actually visible on a grid, used by
        /// "Select all" / invert. Host projects can assign a filter-aware provider.
        /// </summary>
        public static System.Func<RadDataGrid, System.Collections.Generic.IEnumerable<object>>? VisibleItemsProvider { get; set; }

        /// <summary>Controller for a grid; fails with a message if selection is not enabled on it.</summary>
        private static RowSelectionController RequireController(RadDataGrid? grid)
        {
            // A null grid fails as a null argument rather than as "not enabled", so callers can
            // tell the two mistakes apart.
            if (grid is null) throw new System.ArgumentNullException(nameof(grid));
            // Every imperative call goes through this lookup, so calling them before IsEnabled is
            // set to true on that grid always throws.
            if (!_controllers.TryGetValue(grid, out var c))
                throw new System.InvalidOperationException("Row selection is not enabled on this grid. Set GridRowSelection.IsEnabled=\"True\" first.");
            return c;
        }

        /// <summary>
        /// When true (default), the grid keeps its built-in row selection in addition to the check
        /// boxes.
        /// </summary>
        public static readonly BindableProperty KeepBuiltInSelectionProperty =
            BindableProperty.CreateAttached(
                "KeepBuiltInSelection",
                typeof(bool),
                typeof(GridRowSelection),
                true,
                BindingMode.OneWay);

        /// <summary>Get KeepBuiltInSelection.</summary>
        public static bool GetKeepBuiltInSelection(BindableObject bo) => (bool)bo.GetValue(KeepBuiltInSelectionProperty);
        /// <summary>Set KeepBuiltInSelection.</summary>
        public static void SetKeepBuiltInSelection(BindableObject bo, bool value) => bo.SetValue(KeepBuiltInSelectionProperty, value);

        /// <summary>Attach to a RadDataGrid to enable the checkbox column + handlers.</summary>
        public static readonly BindableProperty IsEnabledProperty =
            BindableProperty.CreateAttached(
                "IsEnabled",
                typeof(bool),
                typeof(GridRowSelection),
                false,
                BindingMode.OneWay,
                propertyChanged: OnIsEnabledChanged);

        /// <summary>Get IsEnabled.</summary>
        public static bool GetIsEnabled(BindableObject bo) => (bool)bo.GetValue(IsEnabledProperty);
        /// <summary>Set IsEnabled.</summary>
        public static void SetIsEnabled(BindableObject bo, bool value) => bo.SetValue(IsEnabledProperty, value);

        /// <summary>
        /// Runs on every change of IsEnabled. True creates at most one controller per grid. False
        /// disposes it and forgets it, so turning it back on builds a fresh controller.
        /// </summary>
        private static void OnIsEnabledChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // The property can be attached to any BindableObject, but anything other than a
            // RadDataGrid is silently ignored.
            if (bindable is not RadDataGrid grid) return;
            if (newValue is true)
            {
                // Setting true twice must be a no-op. ConditionalWeakTable.Add throws on a key
                // that is already present, and a second controller would inject a second column.
                if (_controllers.TryGetValue(grid, out _)) return;
                _controllers.Add(grid, new RowSelectionController(grid));
            }
            else
            {
                // Disabling a grid that was never enabled does nothing.
                if (!_controllers.TryGetValue(grid, out var ctrl)) return;
                // Dispose runs before removal, so the controller can still unhook from a grid it
                // is still mapped to.
                ctrl.Dispose();
                _controllers.Remove(grid);
            }
        }

        /// <summary>
        /// Two-way bindable: bind to an <c>IList</c> (e.g. <c>ObservableCollection&lt;object&gt;</c>
        /// or a <c>List&lt;MyRow&gt;</c>) that should receive the selected items.
        /// </summary>
        public static readonly BindableProperty SelectedItemsProperty =
            BindableProperty.CreateAttached(
                "SelectedItems",
                typeof(System.Collections.IList),
                typeof(GridRowSelection),
                null,
                BindingMode.TwoWay,
                propertyChanged: OnSelectedItemsChanged);

        /// <summary>Get SelectedItems.</summary>
        public static System.Collections.IList? GetSelectedItems(BindableObject bo) => (System.Collections.IList?)bo.GetValue(SelectedItemsProperty);
        /// <summary>Set SelectedItems.</summary>
        public static void SetSelectedItems(BindableObject bo, System.Collections.IList? value) => bo.SetValue(SelectedItemsProperty, value);

        /// <summary>
        /// Only forwards the new list to an existing controller. A list assigned while selection is
        /// not enabled is not passed on here.
        /// </summary>
        private static void OnSelectedItemsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // As with IsEnabled, non-grid targets are ignored.
            if (bindable is not RadDataGrid grid) return;
            if (!_controllers.TryGetValue(grid, out var ctrl)) return;
            // Anything that is not an IList, including null, reaches the controller as null.
            ctrl.SetBoundList(newValue as System.Collections.IList);
        }

        /// <summary>Width of the injected checkbox column, in device-independent units.</summary>
        public static readonly BindableProperty ColumnWidthProperty =
            BindableProperty.CreateAttached(
                "ColumnWidth",
                typeof(double),
                typeof(GridRowSelection),
                40.0,
                BindingMode.OneWay);

        /// <summary>Get ColumnWidth.</summary>
        public static double GetColumnWidth(BindableObject bo) => (double)bo.GetValue(ColumnWidthProperty);
        /// <summary>Set ColumnWidth.</summary>
        public static void SetColumnWidth(BindableObject bo, double value) => bo.SetValue(ColumnWidthProperty, value);

        /// <summary>Show a header checkbox on the selection column.</summary>
        public static readonly BindableProperty ShowHeaderCheckBoxProperty =
            BindableProperty.CreateAttached(
                "ShowHeaderCheckBox",
                typeof(bool),
                typeof(GridRowSelection),
                true,
                BindingMode.OneWay);
        /// <summary>Show group-header checkboxes on the selection column.</summary>
        public static readonly BindableProperty ShowGroupHeaderCheckBoxProperty =
            BindableProperty.CreateAttached(
                "ShowGroupHeaderCheckBox",
                typeof(bool),
                typeof(GridRowSelection),
                true,
                BindingMode.OneWay);

        /// <summary>
        /// When true (default) the injected selection column is frozen.
        /// Bindable.
        /// </summary>
        public static readonly BindableProperty FreezeColumnProperty =
            BindableProperty.CreateAttached(
                "FreezeColumn",
                typeof(bool),
                typeof(GridRowSelection),
                true,
                BindingMode.OneWay);

        /// <summary>Get ShowHeaderCheckBox.</summary>
        public static bool GetShowHeaderCheckBox(BindableObject bo) => (bool)bo.GetValue(ShowHeaderCheckBoxProperty);
        /// <summary>Set ShowHeaderCheckBox.</summary>
        public static void SetShowHeaderCheckBox(BindableObject bo, bool value) => bo.SetValue(ShowHeaderCheckBoxProperty, value);
        /// <summary>Get ShowGroupHeaderCheckBox.</summary>
        public static bool GetShowGroupHeaderCheckBox(BindableObject bo) => (bool)bo.GetValue(ShowGroupHeaderCheckBoxProperty);
        /// <summary>Set ShowGroupHeaderCheckBox.</summary>
        public static void SetShowGroupHeaderCheckBox(BindableObject bo, bool value) => bo.SetValue(ShowGroupHeaderCheckBoxProperty, value);
        /// <summary>Get FreezeColumn.</summary>
        public static bool GetFreezeColumn(BindableObject bo) => (bool)bo.GetValue(FreezeColumnProperty);
        /// <summary>Set FreezeColumn.</summary>
        public static void SetFreezeColumn(BindableObject bo, bool value) => bo.SetValue(FreezeColumnProperty, value);

        /// <summary>
        /// When true (default), the selection is scrolled into view after a regroup.
        /// </summary>
        public static readonly BindableProperty ScrollToSelectionOnRegroupProperty =
            BindableProperty.CreateAttached(
                "ScrollToSelectionOnRegroup",
                typeof(bool),
                typeof(GridRowSelection),
                true,
                BindingMode.OneWay);

        /// <summary>Get ScrollToSelectionOnRegroup.</summary>
        public static bool GetScrollToSelectionOnRegroup(BindableObject bo) => (bool)bo.GetValue(ScrollToSelectionOnRegroupProperty);
        /// <summary>Set ScrollToSelectionOnRegroup.</summary>
        public static void SetScrollToSelectionOnRegroup(BindableObject bo, bool value) => bo.SetValue(ScrollToSelectionOnRegroupProperty, value);

        /// <summary>
        /// Number of checked rows.
        /// </summary>
        public static readonly BindableProperty SelectedCountProperty =
            BindableProperty.CreateAttached(
                "SelectedCount",
                typeof(int),
                typeof(GridRowSelection),
                0,
                BindingMode.OneWay);

        /// <summary>Get selected count (read-only). See <see cref="SelectedCountProperty"/>.</summary>
        public static int GetSelectedCount(BindableObject bo) => (int)bo.GetValue(SelectedCountProperty);
        /// <summary>
        /// The setter is internal so that SelectedCount is written by this library and only read by
        /// hosts.
        /// </summary>
        internal static void SetSelectedCount(BindableObject bo, int value) => bo.SetValue(SelectedCountProperty, value);

        /// <summary>True when at least one row is checked.</summary>
        public static readonly BindableProperty HasSelectionProperty =
            BindableProperty.CreateAttached(
                "HasSelection",
                typeof(bool),
                typeof(GridRowSelection),
                false,
                BindingMode.OneWay);

        /// <summary>Get HasSelection (read-only). See <see cref="HasSelectionProperty"/>.</summary>
        public static bool GetHasSelection(BindableObject bo) => (bool)bo.GetValue(HasSelectionProperty);
        /// <summary>
        /// Kept apart from SelectedCount; whatever writes one is expected to keep HasSelection
        /// equal to SelectedCount &gt; 0.
        /// </summary>
        internal static void SetHasSelection(BindableObject bo, bool value) => bo.SetValue(HasSelectionProperty, value);

        // ------------------------------------------------------------------
        // Imperative API — call from code-behind / ViewModels when you need
        // to drive selection directly (e.g. Quick Select buttons, "Clear").
        // ------------------------------------------------------------------

        /// <summary>Check every row in the visible set (see <see cref="VisibleItemsProvider"/>).</summary>
        public static void SelectAll(RadDataGrid grid) => RequireController(grid).SelectAllVisible();

        /// <summary>Uncheck every selected row.</summary>
        public static void ClearSelection(RadDataGrid grid) => RequireController(grid).ClearSelection();

        /// <summary>Invert the selection.</summary>
        public static void InvertSelection(RadDataGrid grid) => RequireController(grid).InvertSelection();

        /// <summary>The currently selected rows, as <see cref="object"/>.</summary>
        public static System.Collections.Generic.IReadOnlyList<object> GetSelectedRows(RadDataGrid grid)
        {
            // Throws if selection is not enabled on the grid, like the other imperative calls.
            return RequireController(grid).GetSelectedItems();
        }

        /// <summary>Typed convenience wrapper around <see cref="GetSelectedRows(RadDataGrid)"/>.</summary>
        public static System.Collections.Generic.IReadOnlyList<T> GetSelectedRows<T>(RadDataGrid grid)
            => RequireController(grid).GetSelectedItems().OfType<T>().ToList();

        /// <summary>
        /// Subscribe to selection changes.
        /// </summary>
        public static void AddSelectionChangedHandler(RadDataGrid grid, System.EventHandler handler)
            => RequireController(grid).SelectionChanged += handler ?? throw new System.ArgumentNullException(nameof(handler));

        /// <summary>Unsubscribe a selection-changed handler.</summary>
        public static void RemoveSelectionChangedHandler(RadDataGrid grid, System.EventHandler handler)
        {
            // Unlike adding, removal never throws. A null handler or a grid without selection is
            // simply a no-op, which suits teardown paths that run after IsEnabled was turned off.
            if (TryGetController(grid, out var ctrl) && handler is not null) ctrl.SelectionChanged -= handler;
        }

        /// <summary>
        /// The non-throwing counterpart of RequireController, for callers that must tolerate a grid
        /// without selection.
        /// </summary>
        internal static bool TryGetController(RadDataGrid grid, out RowSelectionController ctrl)
            => _controllers.TryGetValue(grid, out ctrl);
    }

    /// <summary>
    /// <c>IValueConverter</c> for group data: converts a group (or its child items) into the total
    /// number of leaf records it contains.
    /// </summary>
    public sealed class GroupItemCountConverter : Microsoft.Maui.Controls.IValueConverter
    {
        /// <inheritdoc />
        public object Convert(object? value, System.Type targetType, object? parameter, System.Globalization.CultureInfo culture)
        {
            // Accepts either a Telerik group or a bare child collection. Any other value,
            // including null, counts as 0.
            System.Collections.IEnumerable? children = null;
            if (value is Telerik.Maui.Data.IDataGroup g) children = g.ChildItems;
            else if (value is System.Collections.IEnumerable ie && value is not string) children = ie;

            // Counts leaf records through any depth of nesting, not just direct children. For
            // example, a group holding two subgroups of 3 and 4 rows yields 7. The 0 is boxed
            // explicitly so both branches return object.
            return children is null ? (object)0 : GridDataViewReader.EnumerateLeafItems(children).Count();
        }

        /// <inheritdoc />
        public object ConvertBack(object? value, System.Type targetType, object? parameter, System.Globalization.CultureInfo culture)
            => throw new System.NotSupportedException();
    }

    /// <summary>
    /// <c>IValueConverter</c> for group data: converts a group (or its child items) into header text,
    /// "Groups: N" when the group nests groups, "Total Records: N" otherwise.
    /// </summary>
    public sealed class GroupHeaderCountConverter : Microsoft.Maui.Controls.IValueConverter
    {
        /// <inheritdoc />
        public object? Convert(object? value, System.Type targetType, object? parameter, System.Globalization.CultureInfo culture)
        {
            // Same input rules as GroupItemCountConverter, but this one looks only at direct
            // children.
            System.Collections.IEnumerable? children = null;
            if (value is Telerik.Maui.Data.IDataGroup g) children = g.ChildItems;
            else if (value is System.Collections.IEnumerable ie && value is not string) children = ie;
            // Unrecognised input, including null, shows an empty header rather than a zero count.
            // A string value lands here too, because it is excluded from the IEnumerable branch so
            // its characters are not counted.
            if (children is null) return string.Empty;

            // Materialised once because the child items are walked twice, once to find groups and
            // once for the total.
            var items = children.Cast<object>().ToList();
            int groupCount = items.Count(c => c is Telerik.Maui.Data.IDataGroup);
            // If any direct child is a group, only the groups are counted and plain records beside
            // them are ignored. For example, 3 subgroups give "Groups: 3", 5 rows give "Total
            // Records: 5", and an empty group gives "Total Records: 0".
            return groupCount > 0 ? $"Groups: {groupCount}" : $"Total Records: {items.Count}";
        }

        /// <inheritdoc />
        public object? ConvertBack(object? value, System.Type targetType, object? parameter, System.Globalization.CultureInfo culture)
            => throw new System.NotSupportedException();
    }
}
