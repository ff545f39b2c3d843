/*
 * One entry of GridState's Sort list: the sorted property's name and its sort-order text.
 */
namespace VelriLio.Maui.DataGridKit.Models;

public sealed class SortDescriptorState
{
    public string PropertyName { get; set; } = string.Empty;
    public string SortOrder { get; set; } = "Ascending";
}
