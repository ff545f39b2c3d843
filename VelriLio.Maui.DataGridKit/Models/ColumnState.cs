namespace VelriLio.Maui.DataGridKit.Models;

/// <summary>
/// Persisted snapshot of a single column's visual state: width, visibility,
/// position and frozen state.
/// </summary>
public sealed class ColumnState
{
    /// <summary>
    /// Identifies the column the state belongs to.
    /// </summary>
    public string Key { get; set; } = string.Empty;

    /// <summary>
    /// Null means no width was saved.
    /// </summary>
    public double? Width { get; set; }

    public bool IsVisible { get; set; } = true;

    public int DisplayIndex { get; set; }

    public bool IsFrozen { get; set; }
}
