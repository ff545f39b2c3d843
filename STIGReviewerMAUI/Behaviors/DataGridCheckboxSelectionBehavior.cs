using Telerik.Maui.Controls;
using VelriLio.Core.Models;

namespace STIGreviewerMAUI.Behaviors;

/// <summary>
/// Check box selection over rows that carry their own IsSelected (ISelectableItem): the page's
/// check box column sets the rows, this reports the count after each change and checks or clears
/// every row from the header check box. The kit's GridRowSelection keeps a selection set and a
/// column of its own instead, so it does not serve rows that hold their selection.
/// </summary>
public class DataGridCheckboxSelectionBehavior : Behavior<RadDataGrid>
{
    /// <summary>Receives the number of checked rows and whether there is any.</summary>
    public Action<int, bool>? SelectionChangedCallback { get; set; }

    /// <summary>Checks or clears every row, then reports the selection.</summary>
    public void HandleHeaderCheckboxChanged(bool isChecked, IEnumerable<ISelectableItem> items)
    {
        foreach (var item in items)
            item.IsSelected = isChecked;
        ReportSelection(items);
    }

    /// <summary>Reports how many of the rows are checked.</summary>
    public void ReportSelection(IEnumerable<ISelectableItem> items)
    {
        int count = items.Count(i => i.IsSelected);
        SelectionChangedCallback?.Invoke(count, count > 0);
    }
}
