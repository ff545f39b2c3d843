using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using VelriLio.Maui.DataGridKit.Models;
using VelriLio.Maui.DataGridKit.Selection;
using Telerik.Maui.Controls;
using Telerik.Maui.Controls.Data;
using Telerik.Maui.Controls.DataGrid;

namespace VelriLio.Maui.DataGridKit;

/// <summary>
/// Reads and applies Telerik grid state (column width, visibility, display index,
/// frozen state, sort, group, filter) to/from <see cref="GridState"/>.
///
/// Filter round-tripping is best-effort: mapping is done with reflection and
/// tolerates unknown descriptor shapes.
/// </summary>
internal static class TelerikStateMapper
{
    public static GridState Capture(RadDataGrid grid) // Capture current Telerik grid state into a GridState model for persistence or transport.
    {
        if (grid is null) throw new ArgumentNullException(nameof(grid));
        var state = new GridState { SavedAtUtc = DateTime.UtcNow };

        // The counter advances only for data columns, so DisplayIndex is independent of whether a
        // selection column exists. That keeps states portable between grids with and without
        // selection.
        int order = 0;
        foreach (var col in grid.Columns)
        {
            if (GridRowSelection.IsSelectionColumn(col)) continue;
            state.Columns.Add(new ColumnState
            {
                Key = GetColumnKey(col),
                DisplayIndex = order++,
                IsVisible = col.IsVisible,
                Width = TryReadColumnWidth(col),
                IsFrozen = col.IsFrozen,
            });
        }

        foreach (var sort in grid.SortDescriptors)
        {
            if (sort is PropertySortDescriptor psd && !string.IsNullOrEmpty(psd.PropertyName))
                state.Sort.Add(new SortDescriptorState { PropertyName = psd.PropertyName, SortOrder = psd.SortOrder.ToString() });
        }

        foreach (var group in grid.GroupDescriptors)
        {
            // Property descriptor — the common Telerik path.
            if (group is PropertyGroupDescriptor pgd && !string.IsNullOrEmpty(pgd.PropertyName))
            {
                state.Group.Add(new GroupDescriptorState { PropertyName = pgd.PropertyName, SortOrder = pgd.SortOrder.ToString() });
            }
            else if (group is DelegateGroupDescriptor dgd)
            {
                // Delegate grouping has no property binding — the string content is
                // the best available identity.
                string? name = dgd.DisplayContent as string;
                if (!string.IsNullOrEmpty(name))
                    state.Group.Add(new GroupDescriptorState { PropertyName = name, SortOrder = dgd.SortOrder.ToString() });
            }
        }

        foreach (var filter in grid.FilterDescriptors)
        {
            var fs = CaptureFilter(filter);
            if (fs is not null) state.Filters.Add(fs);
        }

        // Null when the grid has no search settings, so Apply will not touch search behaviour.
        state.SearchApplyFilter = grid.SearchSettings?.ApplyFilter;

        return state;
    }

    public static void Apply(RadDataGrid grid, GridState state) // Apply a GridState model (as captured by another grid) to a Telerik grid's UI state.
    {
        if (grid is null) throw new ArgumentNullException(nameof(grid));
        // A null state leaves the grid unchanged, whereas a null grid is treated as a caller
        // error.
        if (state is null) return;

        var byKey = new Dictionary<string, DataGridColumn>(StringComparer.Ordinal);
        foreach (var col in grid.Columns)
            if (!GridRowSelection.IsSelectionColumn(col)) byKey[GetColumnKey(col)] = col;

        // Selection column is pinned at index 0 when enabled; data columns live at index 1+.
        int dataOffset = grid.Columns.Count > 0 && GridRowSelection.IsSelectionColumn(grid.Columns[0]) ? 1 : 0;

        foreach (var cs in state.Columns)
        {
            // Saved columns whose key matches no current column are ignored. Grid columns that are
            // absent from the state keep their current settings.
            if (!byKey.TryGetValue(cs.Key, out var col)) continue;
            col.IsVisible = cs.IsVisible;
            col.IsFrozen = cs.IsFrozen;
            // Missing or non-positive widths leave the column's current width in place.
            if (cs.Width is { } width && width > 0) TryWriteColumnWidth(col, width);
        }

        // Reorder to match the saved DisplayIndex.
        var ordered = state.Columns
            .Where(cs => byKey.ContainsKey(cs.Key))
            .OrderBy(cs => cs.DisplayIndex)
            .ToList();
        for (int target = 0; target < ordered.Count; target++)
        {
            var col = byKey[ordered[target].Key];
            int from = grid.Columns.IndexOf(col);
            int to = target + dataOffset;
            // Columns are moved in ascending target order, so each move fixes one slot and later
            // moves only touch positions after it. Columns missing from the grid are not in the
            // list, so targets past the end are skipped rather than moved.
            if (from < 0 || from == to || to >= grid.Columns.Count) continue;
            grid.Columns.Move(from, to);
        }

        // Sorts, groups and filters replace the grid's current ones rather than merging with them.
        // An empty list in the state clears them.
        grid.SortDescriptors.Clear();
        foreach (var s in state.Sort)
        {
            grid.SortDescriptors.Add(new PropertySortDescriptor
            {
                PropertyName = s.PropertyName,
                SortOrder = ParseEnum(s.SortOrder, SortOrder.Ascending),
            });
        }

        grid.GroupDescriptors.Clear();
        foreach (var g in state.Group)
        {
            // Every saved group is rebuilt as a property group. A delegate group's display text is
            // therefore treated as a property name here.
            grid.GroupDescriptors.Add(new PropertyGroupDescriptor
            {
                PropertyName = g.PropertyName,
                SortOrder = ParseEnum(g.SortOrder, SortOrder.Ascending),
            });
        }

        grid.FilterDescriptors.Clear();
        foreach (var f in state.Filters)
        {
            var built = BuildFilter(f);
            if (built is not null) grid.FilterDescriptors.Add(built);
        }

        // Search behaviour changes only when a value was captured and the grid has search
        // settings.
        if (state.SearchApplyFilter is { } apply && grid.SearchSettings is { } searchSettings)
            searchSettings.ApplyFilter = apply;
    }

    /// <summary>
    /// Stable key for a column: the host-provided key (if assigned), the accessor
    /// property name, the header text, else the column type name as a last resort.
    /// </summary>
    public static string GetColumnKey(DataGridColumn col) // Determine the stable key for a DataGridColumn: uses ColumnKey if assigned, otherwise derives from PropertyName or HeaderText, with a fallback to the column type name if nothing else is available.
    {
        // The order of precedence is explicit key, then bound property, then header text, then
        // type name. Two columns that fall through to the same header or type name share a key,
        // and in Apply the last of them wins.
        var keyed = GridPersistence.GetColumnKey(col);
        if (!string.IsNullOrWhiteSpace(keyed)) return keyed!;

        if (col is DataGridTypedColumn typed && !string.IsNullOrWhiteSpace(typed.PropertyName))
            return typed.PropertyName;

        if (!string.IsNullOrWhiteSpace(col.HeaderText))
            return col.HeaderText!;

        return col.GetType().Name;
    }

    // ---- column width ----

    private static double? TryReadColumnWidth(DataGridColumn col) // Read the width of a DataGridColumn; returns null if width is not available or not a positive value.
    {
        try
        {
            double width = col.Width;
            // NaN and zero are treated as having no stored width, so Apply does not overwrite the
            // width later.
            if (!double.IsNaN(width) && width > 0) return width;
        }
        catch
        {
        }
        return null;
    }

    private static void TryWriteColumnWidth(DataGridColumn col, double width) // Set the width of a DataGridColumn, ignoring any failure.
    {
        try
        {
            col.Width = width;
        }
        catch
        {
        }
    }

    // ---- enum parsing ----

    private static T ParseEnum<T>(string? s, T fallback) where T : struct, Enum
        => Enum.TryParse<T>(s, ignoreCase: true, out var v) ? v : fallback;

    // ---- filter descriptor capture / apply (reflection-based, best-effort) ----

    private static FilterDescriptorState? CaptureFilter(FilterDescriptorBase? fd) // Capture a FilterDescriptorBase into a FilterDescriptorState, and recursively capture any child descriptors if present; returns null if fd is null or not a recognized filter descriptor type.
    {
        if (fd is null) return null;
        var type = fd.GetType();
        var state = new FilterDescriptorState { Kind = type.FullName ?? type.Name };

        // Composite: has Descriptors + LogicalOperator.
        var descriptorsProp = type.GetProperty("Descriptors");
        // A descriptor counts as composite when it exposes an enumerable Descriptors property. Its
        // children are captured recursively, and children that are not FilterDescriptorBase or
        // cannot be captured are dropped.
        if (descriptorsProp is not null && typeof(IEnumerable).IsAssignableFrom(descriptorsProp.PropertyType))
        {
            var children = new List<FilterDescriptorState>();
            if (descriptorsProp.GetValue(fd) is IEnumerable rawChildren)
            {
                foreach (var child in rawChildren)
                {
                    if (child is FilterDescriptorBase cfd)
                    {
                        var cs = CaptureFilter(cfd);
                        if (cs is not null) children.Add(cs);
                    }
                }
            }

            // Operator is tried before LogicalOperator. Apply uses the same order, so both sides
            // read and write the same property.
            var opProp = type.GetProperty("Operator") ?? type.GetProperty("LogicalOperator");
            var opVal = opProp?.GetValue(fd);
            return new FilterDescriptorState
            {
                Kind = state.Kind,
                LogicalOperator = opVal?.ToString(),
                Children = children,
            };
        }

        // Simple descriptor: PropertyName + Operator + Value + IsCaseSensitive.
        var propName = type.GetProperty("PropertyName")?.GetValue(fd) as string ?? string.Empty;
        var op = type.GetProperty("Operator")?.GetValue(fd);
        var value = type.GetProperty("Value")?.GetValue(fd);
        var caseSensitive = type.GetProperty("IsCaseSensitive")?.GetValue(fd);

        // A descriptor with no property name, operator or value has nothing to rebuild from and is
        // left out of the state entirely.
        if (string.IsNullOrEmpty(propName) && op is null && value is null)
            return null; // unknown shape

        state = new FilterDescriptorState
        {
            Kind = type.FullName ?? type.Name,
            PropertyName = propName,
            Operator = op?.ToString(),
            IsCaseSensitive = caseSensitive is bool b && b,
        };

        if (IsValueCollection(value, out var items))
        {
            // The element type comes from the first non-null item. For example, items {null, 5, 7}
            // record the Int32 type name. An empty or all-null list records no type, and the items
            // are then rebuilt as strings.
            state.ValueElementType = items.Count == 0 ? null : items.FirstOrDefault(i => i is not null)?.GetType().FullName;
            // Null items are stored as empty strings so that the Values list keeps the same count
            // and order as the captured items.
            state.Values = items.Select(i => SerializeValue(i) ?? string.Empty).ToList();
        }
        else
        {
            // A single value is stored with invariant formatting. It may be null, in which case
            // Apply leaves the target Value untouched.
            state.Value = SerializeValue(value);
        }
        return state;
    }

    private static bool IsValueCollection(object? value, out IReadOnlyList<object?> items)
    {
        if (value is IEnumerable e and not string)
        {
            var list = new List<object?>();
            foreach (var item in e) list.Add(item);
            items = list;
            return true;
        }
        items = Array.Empty<object?>();
        return false;
    }

    private static FilterDescriptorBase? BuildFilter(FilterDescriptorState s)
    {
        if (string.IsNullOrWhiteSpace(s.Kind)) return null;

        // Instantiate via the recorded type name.
        var type = ResolveTypeByFullName(s.Kind);
        if (type is null) return null;

        FilterDescriptorBase? fd;
        // Types without a public parameterless constructor, or types that are not filter
        // descriptors, yield null. The filter is then skipped instead of failing the whole apply.
        try { fd = Activator.CreateInstance(type) as FilterDescriptorBase; }
        catch { return null; }
        if (fd is null) return null;

        // A non-null Children list marks a composite state, even an empty one. In that case no
        // property, value or case settings are applied.
        if (s.Children is not null)
        {
            var opProp = type.GetProperty("Operator") ?? type.GetProperty("LogicalOperator");
            if (opProp is not null && !string.IsNullOrWhiteSpace(s.LogicalOperator)) TrySetEnum(opProp, fd, s.LogicalOperator);
            if (type.GetProperty("Descriptors")?.GetValue(fd) is IList list)
                foreach (var child in s.Children)
                {
                    var c = BuildFilter(child);
                    if (c is not null) list.Add(c);
                }
            return fd;
        }

        type.GetProperty("PropertyName")?.SetValue(fd, s.PropertyName);
        var op = type.GetProperty("Operator");
        if (op is not null && !string.IsNullOrWhiteSpace(s.Operator)) TrySetEnum(op, fd, s.Operator);

        var valueProp = type.GetProperty("Value");
        if (valueProp is not null)
        {
            // Parse failures from DeserializeValue or a rejected SetValue are swallowed here. The
            // descriptor is still added, keeping its default Value.
            try
            {
                if (s.Values is not null)
                {
                    var collection = BuildCollectionValue(s.Values, s.ValueElementType, valueProp.PropertyType);
                    if (collection is not null) valueProp.SetValue(fd, collection);
                }
                else if (s.Value is not null)
                {
                    valueProp.SetValue(fd, DeserializeValue(s.Value, valueProp.PropertyType));
                }
            }
            catch
            {
                // unsupported target type — skip rather than throw
            }
        }

        var cs = type.GetProperty("IsCaseSensitive");
        if (cs is not null && cs.PropertyType == typeof(bool)) cs.SetValue(fd, s.IsCaseSensitive);

        return fd;
    }

    // ---- serialization helpers ----

    private static string? SerializeValue(object? v) => v switch
    {
        null => null,
        DateTime dt => dt.ToString("o", CultureInfo.InvariantCulture),
        IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
        _ => v.ToString(),
    };

    private static object? DeserializeValue(string serialized, Type targetType)
    {
        var u = Nullable.GetUnderlyingType(targetType) ?? targetType;
        if (u == typeof(object) || u == typeof(string)) return serialized;
        // This matches the round-trip "o" format written by SerializeValue, and RoundtripKind
        // keeps UTC or local kind intact.
        if (u == typeof(DateTime)) return DateTime.Parse(serialized, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        if (u.IsEnum) return Enum.Parse(u, serialized, ignoreCase: true);
        // This uses invariant culture to match SerializeValue, so "1.5" parses the same way
        // regardless of the device locale. Text that does not fit the type throws.
        return Convert.ChangeType(serialized, u, CultureInfo.InvariantCulture);
    }

    private static object? BuildCollectionValue(List<string> serializedItems, string? elementTypeName, Type targetCollectionType)
    {
        var elementType = string.IsNullOrWhiteSpace(elementTypeName) ? typeof(string) : (ResolveTypeByFullName(elementTypeName!) ?? typeof(string));

        var items = new List<object?>(serializedItems.Count);
        foreach (var s in serializedItems)
        {
            // An item that fails to parse under the recorded type is kept as its raw string
            // instead of being dropped.
            try { items.Add(DeserializeValue(s, elementType)); }
            catch { items.Add(s); }
        }

        // Prefer a HashSet<object> when the property type accepts it.
        var hashSetType = typeof(HashSet<>).MakeGenericType(typeof(object));
        // A HashSet drops null items and collapses duplicates, so the rebuilt set can be smaller
        // than the saved list.
        if (targetCollectionType.IsAssignableFrom(hashSetType))
        {
            var hs = (HashSet<object>)Activator.CreateInstance(hashSetType)!;
            foreach (var item in items)
                if (item is not null) hs.Add(item);
            return hs;
        }

        // If the target accepts IList, fall back to a List<object>.
        if (typeof(System.Collections.IList).IsAssignableFrom(targetCollectionType))
            return new List<object?>(items);

        // Last resort: attempt to construct a collection of the target type via Add.
        try
        {
            var collection = Activator.CreateInstance(targetCollectionType);
            if (collection is System.Collections.IList il)
            {
                foreach (var item in items) il.Add(item);
                return collection;
            }
            var addMethod = targetCollectionType.GetMethod("Add", new[] { typeof(object) });
            if (addMethod is not null)
            {
                foreach (var item in items) addMethod.Invoke(collection, new[] { item });
                return collection;
            }
        }
        catch { }

        return null;
    }

    private static void TrySetEnum(PropertyInfo prop, object target, string serialized)
    {
        try
        {
            var underlying = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;
            if (!underlying.IsEnum) return;
            var val = Enum.Parse(underlying, serialized, ignoreCase: true);
            prop.SetValue(target, val);
        }
        catch
        {
            /* ignore unsupported enum values */
        }
    }

    // Cache fullName → type so repeated applies don't rescan assemblies every time.
    private static readonly Dictionary<string, Type?> _typeCache = new(StringComparer.Ordinal);

    private static Type? ResolveTypeByFullName(string fullName)
    {
        // Misses are cached too, so a name that was not found stays unresolved for the lifetime of
        // the process, even if an assembly defining it loads later.
        if (_typeCache.TryGetValue(fullName, out var cached)) return cached;
        foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
        {
            Type? t;
            // Some assemblies can throw while types are being enumerated or resolved. Those
            // assemblies are skipped and the search continues.
            try { t = asm.GetType(fullName, throwOnError: false); }
            catch { continue; }
            if (t is not null) { _typeCache[fullName] = t; return t; }
        }
        _typeCache[fullName] = null;
        return null;
    }
}
