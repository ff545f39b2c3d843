namespace VelriLio.Maui.DataGridKit.Grouping;

using System.Collections;

/// <summary>
/// Pure counting and threshold rules, kept apart from the grid so they need no UI.
/// </summary>
public static class GroupSizeRules
{
    /// <summary>
    /// The minimum that keeps only groups with duplicates: two or more rows.
    /// </summary>
    public const int DuplicatesMinimum = 2;

    /// <summary>
    /// The sentinel a null or <see cref="DBNull"/> value groups under. It formats
    /// as an empty string.
    /// </summary>
    public static readonly object NullKey = new NullKeySentinel();

    // Both "is it null" forms: SQL NULL arrives as DBNull.
    public static object Normalize(object? key)
        => key is null || key is DBNull ? NullKey : key;

    /// <summary>
    /// Counts the rows of <paramref name="rows"/> under every path prefix. Level
    /// <c>0</c> is the first group level, each level after it one descriptor deeper.
    /// Rows whose path cannot be read are left out.
    /// </summary>
    public static GroupSizeCounts Build(IEnumerable? rows, IReadOnlyList<Func<object, object?>> keySelectors)
    {
        ArgumentNullException.ThrowIfNull(keySelectors);

        int depth = keySelectors.Count;

        // One dictionary per level, built with direct TryGetValue updates.
        var raw = new List<Dictionary<CompositeKey, int>>(depth);
        for (int level = 0; level < depth; level++)
        {
            raw.Add([]);
        }

        if (rows is not null && depth > 0)
        {
            foreach (object row in rows)
            {
                if (row is null)
                {
                    continue;
                }

                // A row with any throwing selector is left out of every level, not only the deeper
                // ones.
                var parts = TryReadParts(row, keySelectors);
                if (parts is null)
                {
                    continue;
                }

                // parts[i] is the value of keySelectors[i]; level i keys prefix i+1.
                for (int i = 0; i < depth; i++)
                {
                    // Every level increments the same row once, so raw[i] holds row counts per
                    // prefix.
                    var key = new CompositeKey(parts, i + 1);
                    raw[i][key] = raw[i].TryGetValue(key, out int n) ? n + 1 : 1;
                }
            }
        }

        // Each level counts its distinct subgroups one level down; the last level
        // counts its rows.
        var children = new List<Dictionary<CompositeKey, int>>(depth);
        for (int level = 0; level < depth; level++)
        {
            if (level == depth - 1)
            {
                children.Add(raw[level]);
                continue;
            }

            var rowsAt = new Dictionary<CompositeKey, int>();
            // Each distinct key one level deeper adds 1 to its parent. Rows (A,x),(A,x),(A,y) give
            // raw[0][A]=3 and children[0][A]=2.
            foreach (CompositeKey key in raw[level + 1].Keys)
            {
                var prefix = key.Prefix(level + 1);
                rowsAt[prefix] = rowsAt.TryGetValue(prefix, out int n) ? n + 1 : 1;
            }

            children.Add(rowsAt);
        }

        return new GroupSizeCounts(raw, children);
    }

    /// <summary>
    /// The full path of <paramref name="row"/> down to and including
    /// <paramref name="level"/>; null when any selector throws or it is out of range.
    /// </summary>
    public static CompositeKey? KeyFor(object row, IReadOnlyList<Func<object, object?>> keySelectors, int level)
    {
        ArgumentNullException.ThrowIfNull(keySelectors);

        // An out-of-range level yields null, and SizeAt turns that into 0.
        if (level < 0 || level >= keySelectors.Count)
        {
            return null;
        }

        // Reads only levels 0..level.
        var parts = TryReadParts(row, keySelectors, level + 1);
        return parts is null ? null : new CompositeKey(parts, level + 1);
    }

    public static int SizeAt(GroupSizeCounts? counts, int level, CompositeKey? key)
    {
        if (counts is null || key is null || level < 0 || level >= counts.Depth)
        {
            return 0;
        }

        // A path absent from the counts, such as a row added after Build, has size 0.
        return counts.Children[level].TryGetValue(key, out int size) ? size : 0;
    }

    public static int RowsAt(GroupSizeCounts? counts, int level, CompositeKey? key)
    {
        if (counts is null || key is null || level < 0 || level >= counts.Depth)
        {
            return 0;
        }

        return counts.Rows[level].TryGetValue(key, out int size) ? size : 0;
    }

    // Values are normalized, so the returned parts are ready to use as a key.
    // count limits the read to the first count selectors; a negative count reads
    // them all.
    private static object?[]? TryReadParts(object row, IReadOnlyList<Func<object, object?>> keySelectors, int count = -1)
    {
        // KeyFor passes level+1 so that deeper selectors are never called; Build passes nothing
        // and reads all of them.
        int n = count < 0 ? keySelectors.Count : count;
        var parts = new object?[n];
        for (int level = 0; level < n; level++)
        {
            try
            {
                parts[level] = Normalize(keySelectors[level](row));
            }
            catch
            {
                return null;
            }
        }

        return parts;
    }

    /// <summary>
    /// A minimum of 1 or less passes everything. Above that, an unknown group (size 0) fails:
    /// minimum 2 hides a group of 1 and keeps a group of 2.
    /// </summary>
    public static bool PassesMinimum(int groupCount, int minimum)
        => minimum <= 1 || groupCount >= minimum;

    // <=1 keeps every row; the grid does no filtering in that case.
    public static bool IsFilterActive(int minimum) => minimum > 1;

    private sealed class NullKeySentinel
    {
        public override string ToString() => string.Empty;

        public override bool Equals(object? obj) => obj is NullKeySentinel;

        /// <summary>
        /// All sentinel instances compare equal with a constant hash, so any of them matches
        /// NullKey in a dictionary.
        /// </summary>
        public override int GetHashCode() => 0;
    }
}
