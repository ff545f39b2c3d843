/*
 * Builds grid grouping keys: composite keys for each hierarchy depth, and keys that order groups
 * by size. CompositeKey hashes and compares only the first Length values of an array, so each
 * depth can be keyed by a prefix of one row's group values. GroupSizeCounts holds row and child
 * counts keyed by those prefixes. GroupSizeKey orders groups by a count and breaks ties by value.
 */
namespace VelriLio.Maui.DataGridKit.Grouping;

/// <summary>
/// Holds the group size counts: per hierarchy depth, a map from a group key
/// to its count of rows and of children.
/// </summary>
public sealed record GroupSizeCounts(
    IReadOnlyList<Dictionary<CompositeKey, int>> Rows,
    IReadOnlyList<Dictionary<CompositeKey, int>> Children)
{
    public static GroupSizeCounts Empty { get; } = new(Array.Empty<Dictionary<CompositeKey, int>>(), Array.Empty<Dictionary<CompositeKey, int>>());

    public int Depth => Rows.Count;
}

/// <summary>
/// A prefix of values forming the hash/equality key for one hierarchy level.
/// </summary>
public sealed class CompositeKey : IEquatable<CompositeKey>
{
    /// <summary>
    /// The array is kept as passed, not copied, and prefixes share it, while the hash below is
    /// computed once.
    /// </summary>
    private readonly object?[] _parts;
    private readonly int _length;
    private readonly int _hash;

    public CompositeKey(object?[] parts, int length)
    {
        ArgumentNullException.ThrowIfNull(parts);
        _parts = parts;
        // For a three-element array, length 5 is clamped to 3 and -1 is clamped to 0.
        _length = Math.Clamp(length, 0, parts.Length);

        var hc = new HashCode();
        for (int i = 0; i < _length; i++)
            hc.Add(_parts[i]);
        _hash = hc.ToHashCode();
    }

    public int Length => _length;

    public CompositeKey Prefix(int length)
    {
        // A shorter length gives a new key over the same array, so Prefix(2) of ["A","B","C"] keys
        // on "A","B". An equal or longer length returns this instance.
        return length < _length ? new CompositeKey(_parts, length) : this;
    }

    public bool Equals(CompositeKey? other)
    {
        // Length and the cached hash are checked first, so most unequal keys are rejected without
        // comparing parts.
        if (other == null || other._length != _length || other._hash != _hash)
            return false;

        for (int i = 0; i < _length; i++)
        {
            if (!Equals(_parts[i], other._parts[i]))
                return false;
        }

        return true;
    }

    public override bool Equals(object? obj)
    {
        return Equals(obj as CompositeKey);
    }

    public override int GetHashCode()
    {
        return _hash;
    }

    public override string ToString()
    {
        return string.Join(" / ", _parts.Take(_length));
    }
}

/// <summary>
/// A group key that sorts by its count in the given direction, then by its value.
/// </summary>
public sealed class GroupSizeKey : IComparable
{
    public GroupSizeKey(object? value, int count, GroupSizeSort direction)
    {
        Value = value;
        Count = count;
        Direction = direction;
    }

    public object? Value { get; }

    public int Count { get; }

    public GroupSizeSort Direction { get; }

    public int CompareTo(object? obj)
    {
        if (obj is not GroupSizeKey other)
            return 0;

        if (Equals(Value, other.Value))
            return 0;

        // With Largest the result is negated, so counts 5 and 3 give -1 and the larger group sorts
        // first.
        int c = Count.CompareTo(other.Count);
        if (Direction == GroupSizeSort.Largest)
            c = -c;

        if (c == 0)
            return CompareValues(Value, other.Value);

        return c;
    }

    private static int CompareValues(object? left, object? right)
    {
        if (left is null && right is null)
            return 0;

        if (left is null)
            return -1;

        if (right is null)
            return 1;

        // A null sorts before a non-null value. Direct comparison is tried only for values of the
        // same runtime type, and a throwing CompareTo falls through to the case-insensitive text
        // comparison.
        if (left is IComparable comparable && left.GetType() == right.GetType())
        {
            try
            {
                return comparable.CompareTo(right);
            }
            catch
            {
                // fall back to string comparison below
            }
        }

        return string.Compare(left.ToString(), right.ToString(), StringComparison.CurrentCultureIgnoreCase);
    }

    /// <summary>
    /// Only Value counts here, so keys with different counts or directions are equal.
    /// </summary>
    public override bool Equals(object? obj)
    {
        return obj is GroupSizeKey other && Equals(Value, other.Value);
    }

    public override int GetHashCode()
    {
        return Value?.GetHashCode() ?? 0;
    }

    public override string ToString()
    {
        return Value?.ToString() ?? string.Empty;
    }
}
