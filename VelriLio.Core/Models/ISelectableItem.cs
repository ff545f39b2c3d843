namespace VelriLio.Core.Models;

/// <summary>
/// Shared contract for tree/checklist row items that expose an <c>IsSelected</c>
/// checkbox.
/// </summary>
public interface ISelectableItem
{
    /// <summary>
    /// Checkbox state for a row, shared by tree and checklist items so selection can be handled
    /// without the concrete type.
    /// </summary>
    bool IsSelected { get; set; }
}
