namespace VelriLio.Maui.DataGridKit.Grouping;

/// <summary>
/// Direction to reorder groups by their size (the number of master items they contain).
/// </summary>
public enum GroupSizeSort
{
    /// <summary>Leave the groups in the manual order.</summary>
    None,

    /// <summary>Order the groups with the most master items first.</summary>
    Largest,

    /// <summary>Order the groups with the fewest master items first.</summary>
    Smallest
}
