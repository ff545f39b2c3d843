/*
 * One entry of GridState's Group list: the grouped property's name and its sort-order text.
 */
namespace VelriLio.Maui.DataGridKit.Models;

public sealed class GroupDescriptorState
{
    public string PropertyName { get; set; } = string.Empty;
    public string SortOrder { get; set; } = "Ascending";
}
