using Telerik.Maui.Controls;

namespace STIGreviewerMAUI.Helpers
{
    /// <summary>
    /// Selection plumbing shared by the grids: observe a grid's selection count, and publish it on
    /// the grid for its menus and toolbars.
    /// </summary>
    public static class GridViewMenuHelper
    {
        /// <summary>The selection count last reported for a grid.</summary>
        public static readonly BindableProperty SelectionCountProperty =
            BindableProperty.CreateAttached("SelectionCount", typeof(int), typeof(GridViewMenuHelper), 0);

        public static int GetSelectionCount(BindableObject grid) => (int)grid.GetValue(SelectionCountProperty);

        /// <summary>Calls <paramref name="onChanged"/> with the count and whether any row is selected, on every selection change.</summary>
        public static void WireSelectionObserver(RadDataGrid grid, Action<int, bool> onChanged)
        {
            grid.SelectionChanged += (_, _) => onChanged(grid.SelectedItems.Count, grid.SelectedItems.Count > 0);
        }

        public static void ReportSelection(RadDataGrid grid, int count, bool hasSelection) =>
            grid.SetValue(SelectionCountProperty, hasSelection ? count : 0);
    }
}
