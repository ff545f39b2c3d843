using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using VelriLio.Maui.DataGridKit.Stores;
using Telerik.Maui.Controls;

namespace VelriLio.Maui.DataGridKit;

/// <summary>
/// Public API for saving/restoring named "Layout" presets and resetting a grid.
/// </summary>
public static class GridPersistenceManager
{
    /// <summary>Save the grid's current layout under the given profile name.</summary>
    public static Task SaveProfileAsync(RadDataGrid grid, string profileName, CancellationToken ct = default)
    {
        if (grid is null) throw new ArgumentNullException(nameof(grid));
        if (string.IsNullOrWhiteSpace(profileName)) throw new ArgumentException("Profile name is required.", nameof(profileName));
        // "__auto__" is the profile slot used for auto-save, so a named preset may not overwrite
        // it.
        if (profileName == "__auto__")
            throw new ArgumentException("That profile name is reserved for auto-save.", nameof(profileName));
        return RequireTracker(grid).SaveProfileAsync(profileName, ct);
    }

    /// <summary>Load and apply a previously saved layout preset.</summary>
    public static Task ApplyProfileAsync(RadDataGrid grid, string profileName, CancellationToken ct = default)
    {
        if (grid is null) throw new ArgumentNullException(nameof(grid));
        // Applying under "__auto__" is allowed, unlike saving.
        if (string.IsNullOrWhiteSpace(profileName)) throw new ArgumentException("Profile name is required.", nameof(profileName));
        return RequireTracker(grid).ApplyProfileAsync(profileName, ct);
    }

    /// <summary>Delete a saved layout preset.</summary>
    public static Task DeleteProfileAsync(RadDataGrid grid, string profileName, CancellationToken ct = default)
    {
        if (grid is null) throw new ArgumentNullException(nameof(grid));
        var tracker = RequireTracker(grid);
        // Presets are stored under the layout group, so deleting removes the preset for every grid
        // in the group; the name is not validated here.
        return GridPersistence.Store.DeleteAsync(tracker.LayoutGroupKey, profileName, ct);
    }

    /// <summary>List saved layout preset names.</summary>
    public static Task<IReadOnlyList<string>> ListProfilesAsync(RadDataGrid grid, CancellationToken ct = default)
    {
        if (grid is null) throw new ArgumentNullException(nameof(grid));
        var tracker = RequireTracker(grid);
        // Lists presets of the whole layout group, not only this grid's key.
        return GridPersistence.Store.ListProfilesAsync(tracker.LayoutGroupKey, ct);
    }

    /// <summary>
    /// Takes a raw store key with no grid or tracker, so it works before any grid is registered;
    /// pass a group key to list shared presets.
    /// </summary>
    public static Task<IReadOnlyList<string>> ListProfilesAsync(string key, CancellationToken ct = default)
        => GridPersistence.Store.ListProfilesAsync(key, ct);

    /// <summary>
    /// Forget the auto-saved layout. Saved named layouts are left untouched.
    /// </summary>
    public static Task ResetAsync(RadDataGrid grid, CancellationToken ct = default)
    {
        if (grid is null) throw new ArgumentNullException(nameof(grid));
        var tracker = RequireTracker(grid);
        // Auto-save is stored under the grid's own Key, not the group, so resetting one grid
        // leaves other grids in the group and all named presets untouched.
        return GridPersistence.Store.DeleteAsync(tracker.Key, "__auto__", ct);
    }

    /// <summary>
    /// Restore the grid to the library's built-in factory default.
    /// </summary>
    public static Task ResetToDefaultsAsync(RadDataGrid grid, CancellationToken ct = default)
    {
        if (grid is null) throw new ArgumentNullException(nameof(grid));
        return RequireTracker(grid).ResetToFactoryDefaultAsync(ct);
    }

    /// <summary>
    /// Flush any pending auto-save. Call this when the user leaves the page
    /// or is about to close the app to avoid losing the last debounced change.
    /// </summary>
    public static Task FlushAsync(RadDataGrid grid, CancellationToken ct = default)
    {
        if (grid is null) throw new ArgumentNullException(nameof(grid));
        return RequireTracker(grid).FlushAsync(ct);
    }

    private static GridStateTracker RequireTracker(RadDataGrid grid)
    {
        // Every grid operation requires a tracker, which exists only after a non-blank Key has
        // been set on the grid.
        if (!GridPersistence.TryGetTracker(grid, out var tracker) || tracker == null)
            throw new InvalidOperationException(
                "Grid is not registered with GridPersistence. Set GridPersistence.Key on the grid first.");
        return tracker;
    }
}
