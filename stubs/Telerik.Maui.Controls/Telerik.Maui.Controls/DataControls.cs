// Stand-in for Telerik UI for MAUI (not served here): the item container of the items controls.
namespace Telerik.Maui.Controls.DataControls;

/// <summary>The view that holds one item of an items control.</summary>
public class NonVirtualizedItemsControlItemContainer : ContentView
{
}
