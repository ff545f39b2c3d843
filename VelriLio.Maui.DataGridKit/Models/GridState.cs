using System;
using System.Collections.Generic;

namespace VelriLio.Maui.DataGridKit.Models;

/// <summary>
/// Portable snapshot of a grid's per-user view state.
///
/// Deliberately UI-agnostic - carries column, sort, group and filter descriptor shapes
/// (property name + sort-order vocabulary) plus an extension point for per-consumer
/// non-standard state (layout mode, etc.).
/// </summary>
public sealed class GridState
{
    /// <summary>
    /// Starts at 1 for a new snapshot; consumers can compare it when reading saved state to tell
    /// older shapes apart.
    /// </summary>
    public int Version { get; set; } = 1;
    /// <summary>
    /// Stamped when the object is constructed, so a deserialized snapshot keeps the saved value
    /// only if the payload carries one.
    /// </summary>
    public DateTime SavedAtUtc { get; set; } = DateTime.UtcNow;

    public List<ColumnState> Columns { get; set; } = new();
    public List<SortDescriptorState> Sort { get; set; } = new();
    public List<GroupDescriptorState> Group { get; set; } = new();
    public List<FilterDescriptorState> Filters { get; set; } = new();

    /// <summary>
    /// Null means the snapshot does not record this setting, distinct from an explicit true or
    /// false.
    /// </summary>
    public bool? SearchApplyFilter { get; set; }

    /// <summary>Forward-compat extension point. Non-standard state that doesn't fit the typed
    /// slots above (e.g., the grid's LayoutMode enum for tile/card/cell-grid views). Values are
    /// stored as strings; consumers encode their own enum names, integers, or JSON-shaped
    /// payloads. Library doesn't interpret keys.</summary>
    public Dictionary<string, string> Extras { get; set; } = new();
}
