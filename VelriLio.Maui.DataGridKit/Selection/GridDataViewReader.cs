using System.Collections;
using System.Reflection;
using Telerik.Maui.Controls;
using Telerik.Maui.Data;

namespace VelriLio.Maui.DataGridKit.Selection;

/// <summary>
/// Resolves the grid's currently processed/visible leaf rows (post filter/sort/group), flattening
/// any group nodes into their leaf items.
/// </summary>
internal static class GridDataViewReader
{
    /// <summary>
    /// The grid's visible leaf items (post filter/sort/group, leaf records). Prefers the
    /// optional <see cref="GridRowSelection.VisibleItemsProvider"/> host seam when set;
    /// otherwise reads the grid's data view, then a reflective fallback, then the raw ItemsSource.
    /// </summary>
    public static IReadOnlyList<object> GetVisibleItems(RadDataGrid grid)
    {
        if (grid is null) throw new ArgumentNullException(nameof(grid));
        // The host seam wins over every built-in reader when set and returns a non-null list.
        var provider = GridRowSelection.VisibleItemsProvider;
        if (provider is not null)
        {
            try
            {
                var fromProvider = provider(grid);
                // Null items from the host are dropped; a null list falls through to the readers
                // below.
                if (fromProvider is not null)
                    return fromProvider.Where(i => i is not null).Select(i => i!).ToList();
            }
            catch (Exception)
            {
                // A misbehaving host seam is swallowed; the readers below are the fallback.
            }
        }
        // Prefer the public data view, then the reflective provider walk, and finally the
        // raw ItemsSource.
        var leaves = TryGetDataViewLeaves(grid);
        // A null result means the data view was unavailable; an empty list is a real answer and is
        // returned as is.
        if (leaves is not null) return leaves;
        try
        {
            var items = ReadProcessedView(grid);
            if (items is not null) return items;
        }
        catch (Exception)
        {
            // A reflected member threw — fall through to the raw ItemsSource.
        }
        // Last resort: the raw source, which ignores any filtering and sorting.
        return MaterializeItemsSource(grid);
    }

    // --- rungs -------------------------------------------------------------

    /// <summary>
    /// Reflective fallback: walks Model.CurrentDataProvider.DataView.InternalList on the grid.
    /// Returns null when any step is missing.
    /// </summary>
    private static IReadOnlyList<object>? ReadProcessedView(RadDataGrid grid)
    {
        // Tries the lowercase field name first, then the property name; GetMember searches
        // non-public members across base types.
        var model = GetMember(grid, "model") ?? GetMember(grid, "Model");
        if (model is null) return null;
        var provider = GetMember(model, "CurrentDataProvider");
        if (provider is null) return null;
        var dataView = GetMember(provider, "DataView");
        if (dataView is null) return null;

        // The processed result set (filter+sort+group); never the raw ItemsSource.
        if (GetMember(dataView, "InternalList") is IEnumerable results)
            return EnumerateLeafItems(results).ToList();
        return null;
    }

    private static IReadOnlyList<object> MaterializeItemsSource(RadDataGrid grid)
        => EnumerateLeafItems(grid.ItemsSource as IEnumerable).ToList();

    public static IReadOnlyList<object>? TryGetDataViewLeaves(RadDataGrid grid)
    {
        // The processed (filter+sort+group) list — start at the exposed root and descend the
        // public ChildItems of any group node.
        try
        {
            // Exceptions from the data view are swallowed and reported as null so the caller moves
            // to the next reader.
            var roots = grid.GetDataView()?.Items;
            return roots is null ? null : EnumerateLeafItems(roots).ToList();
        }
        catch (Exception)
        {
        }
        return null;
    }

    /// <summary>Number of top-level group nodes in the currently processed view (0 when
    /// ungrouped). Returns 0 on any failure.</summary>
    public static int GetTopLevelGroupCount(RadDataGrid grid)
    {
        try
        {
            var roots = grid.GetDataView()?.Items;
            // Counts only group nodes at the root, e.g. three groups among roots gives 3;
            // ungrouped roots give 0.
            return roots is null ? 0 : roots.Count(i => i is IDataGroup);
        }
        catch (Exception)
        {
            return 0;
        }
    }

    /// <summary>Recursively flattens group nodes (via <see cref="IDataGroup.ChildItems"/>) and
    /// grid library nodes exposing an enumerable <c>Items</c> property into their leaf items; nulls are skipped.</summary>
    public static IEnumerable<object> EnumerateLeafItems(IEnumerable? items)
    {
        if (items is null) yield break;
        foreach (var item in items)
        {
            if (item is null) continue;
            if (item is IDataGroup group)
            {
                // Recursion flattens nested groups to any depth; the cast assumes ChildItems is an
                // IReadOnlyList<object>.
                foreach (var child in EnumerateLeafItems((IReadOnlyList<object>)group.ChildItems))
                    yield return child;
                continue;
            }
            // Only the grid library's own node types are probed, so bound records are always leaves.
            var itemAssembly = item.GetType().Assembly;
            var pi = itemAssembly == typeof(IDataGroup).Assembly || itemAssembly == typeof(RadDataGrid).Assembly
                ? item.GetType().GetProperty("Items")
                : null;
            // Strings are IEnumerable of chars and are excluded so a string-typed Items property
            // is never flattened.
            if (pi is not null && typeof(IEnumerable).IsAssignableFrom(pi.PropertyType) && pi.PropertyType != typeof(string))
            {
                // If Items is null the item itself is yielded as a leaf.
                if (pi.GetValue(item) is IEnumerable nested)
                {
                    foreach (var child in EnumerateLeafItems(nested))
                        yield return child;
                    continue;
                }
            }
            yield return item;
        }
    }

    // --- helpers -----------------------------------------------------------

    private static object? GetMember(object target, string name)
    {
        for (Type? t = target.GetType(); t is not null; t = t.BaseType)
        {
            var pi = t.GetProperty(name, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            // The most derived declaration is checked first; a readable property wins over a field
            // of the same name at each level.
            if (pi?.CanRead == true) return pi.GetValue(target);
            var fi = t.GetField(name, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            if (fi is not null) return fi.GetValue(target);
        }
        return null;
    }
}
