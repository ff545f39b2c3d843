namespace VelriLio.Maui.DataGridKit.Models;

/// <summary>
/// Persisted snapshot of a single filter descriptor tree.
///
/// A simple filter uses <see cref="PropertyName"/>, <see cref="Operator"/> and
/// <see cref="Value"/>; a composite filter combines its <see cref="Children"/>
/// with <see cref="LogicalOperator"/>, so multi-clause filters round-trip.
/// </summary>
public sealed class FilterDescriptorState
{
    /// <summary>
    /// Tells a simple filter from a composite one.
    /// </summary>
    public string Kind { get; set; } = string.Empty;

    public string PropertyName { get; set; } = string.Empty;

    public string? Operator { get; set; }

    public string? Value { get; set; }

    /// <summary>
    /// Holds several values where one Value is not enough.
    /// </summary>
    public System.Collections.Generic.List<string>? Values { get; set; }

    /// <summary>
    /// Type of the values, kept as text for reading them back.
    /// </summary>
    public string? ValueElementType { get; set; }

    public bool IsCaseSensitive { get; set; }

    public string? LogicalOperator { get; set; }

    /// <summary>
    /// Child filters joined by LogicalOperator; null for a simple filter.
    /// </summary>
    public System.Collections.Generic.List<FilterDescriptorState>? Children { get; set; }
}
