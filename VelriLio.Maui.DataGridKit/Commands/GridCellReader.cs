using System.ComponentModel;
using System.Data;
using System.Reflection;
using Telerik.Maui.Controls;
using Telerik.Maui.Controls.DataGrid;

namespace VelriLio.Maui.DataGridKit.Commands;

/// <summary>
/// Internal helper for reading cell values from arbitrary items managed by a <see cref="RadDataGrid"/>.
/// Supports POCOs, <see cref="DataRowView"/> (item is not generic), and <see cref="ICustomTypeDescriptor"/>.
/// </summary>
internal static class GridCellReader
{
    // Cache (Type, name) → PropertyInfo? to avoid repeated reflection in hot loops.
    private static readonly Dictionary<(Type, string), PropertyInfo?> _propCache = new();
    /// <summary>
    /// The lock guards the dictionary because exports build on thread-pool threads and may overlap.
    /// </summary>
    private static readonly object _propCacheGate = new();

    // ----- Public helper used by export classes --------------------------

    /// <summary>
    /// Returns the property name that a given <see cref="DataGridColumn"/> is bound to,
    /// or <see langword="null"/> when the column has no discoverable property binding.
    /// </summary>
    internal static string? GetPropertyName(DataGridColumn col)
    {
        // DataGridTypedColumn<TSource> exposes PropertyName (e.g. "PrinterName").
        if (col is DataGridTypedColumn typedCol && !string.IsNullOrWhiteSpace(typedCol.PropertyName))
            return typedCol.PropertyName;

        // Columns that are not typed columns, or that have a blank property name, count as
        // unbound.
        return null;
    }

    /// <summary>
    /// Gets the value of <paramref name="propName"/> on <paramref name="item"/>.
    /// Handles POCO items via reflection, <see cref="DataRowView"/> via indexer,
    /// and <see cref="ICustomTypeDescriptor"/> via property descriptor lookup.
    /// </summary>
    internal static object? GetCellValue(object item, Type itemType, string propName)
    {
        // DataRowView is not generic so it cannot be a DataGridTypedColumn binding source,
        // but handle it defensively anyway using PropertyName as a DataColumn lookup.
        if (item is DataRowView rowView)
        {
            // A missing column gives null rather than the exception the indexer would throw.
            if (!rowView.Row.Table.Columns.Contains(propName)) return null;
            return rowView[propName];
        }

        // Both hits and misses are cached, so a missing property is only looked up once per type
        // and name.
        var prop = GetCachedProperty(itemType, propName);
        if (prop is not null)
        {
            // A getter that throws blanks that cell instead of failing the whole export.
            try { return prop.GetValue(item); }
            catch { return null; }
        }

        // ICustomTypeDescriptor (less common for typed POCO columns).
        if (item is ICustomTypeDescriptor ctd)
        {
            // The descriptor lookup ignores case, unlike the reflection path, which is
            // case-sensitive.
            var pd = ctd.GetProperties().Find(propName, ignoreCase: true);
            if (pd is not null)
            {
                try { return pd.GetValue(item); }
                catch { return null; }
            }
        }

        // Anything unresolved becomes null, which the exporters write as an empty cell.
        return null;
    }

    // ----- Private helpers -----------------------------------------------

    private static PropertyInfo? GetCachedProperty(Type type, string name)
    {
        // The key holds the runtime type, so two item types with the same property name get
        // separate entries.
        var key = (type, name);
        // One lock covers both the lookup and the insert, so concurrent misses cannot race on the
        // dictionary.
        lock (_propCacheGate)
        {
            if (_propCache.TryGetValue(key, out var cached)) return cached;
            // Only public instance properties are matched, using the exact name.
            var prop = type.GetProperty(name,
                BindingFlags.Public | BindingFlags.Instance);
            // A null result is stored on purpose so later misses skip reflection.
            _propCache[key] = prop;
            return prop;
        }
    }
}
