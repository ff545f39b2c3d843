namespace VelriLio.Core.Models;

/// <summary>
/// Operator applied when matching a quick-filter clause against a cell value.
/// </summary>
public enum QuickFilterOperator
{
    /// <summary>
    /// Text comparison used to match a quick-filter clause against a cell value.
    /// </summary>
    Contains,
    DoesNotContain,
    StartsWith,
    EndsWith,
    Equals,
    NotEquals,
}
