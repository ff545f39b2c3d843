// Stand-in for Telerik UI for MAUI (not served here): the processed data view of RadDataGrid and its groups.
using Telerik.Maui.Controls.Data;

namespace Telerik.Maui.Data
{
    /// <summary>A group of the data view: its key, its child items (rows or subgroups) and its parent.</summary>
    public interface IDataGroup
    {
        object? Key { get; }
        IReadOnlyList<object> ChildItems { get; }
        IDataGroup? ParentGroup { get; }
    }
}

namespace Telerik.Maui.Controls.Data
{
    using Telerik.Maui.Data;

    /// <summary>One group of the data view.</summary>
    public sealed class DataGroup : IDataGroup
    {
        internal DataGroup(object? key, IDataGroup? parent) { Key = key; ParentGroup = parent; }

        public object? Key { get; }
        public IReadOnlyList<object> ChildItems => Items;
        public IDataGroup? ParentGroup { get; }
        public bool IsExpanded { get; internal set; }
        public List<object> Items { get; } = new();

        public override string ToString() => $"{Key} ({Items.Count})";
    }

    /// <summary>
    /// The grid's items after its filters, sorts and groups: <see cref="Items"/> holds the rows, or the
    /// top-level groups when the grid is grouped. Groups remember whether they are expanded.
    /// </summary>
    public sealed class DataViewCollection
    {
        internal DataViewCollection(IEnumerable<object> source, IReadOnlyList<FilterDescriptorBase> filters, IReadOnlyList<SortDescriptorBase> sorts,
            IReadOnlyList<GroupDescriptorBase> groups, bool expandGroups)
        {
            var rows = source.Where(i => filters.All(f => f.PassesFilter(i))).ToList();
            if (sorts.Count > 0)
                rows = rows.Order(Comparer<object>.Create((x, y) =>
                {
                    foreach (var s in sorts)
                    {
                        var c = s.Compare(x, y);
                        if (c != 0) return s.SortOrder == SortOrder.Descending ? -c : c;
                    }
                    return 0;
                })).ToList();
            Items = Group(rows, groups, 0, null, expandGroups);
        }

        /// <summary>Rows, or top-level groups when grouped.</summary>
        public IReadOnlyList<object> Items { get; }

        IReadOnlyList<object> Group(List<object> rows, IReadOnlyList<GroupDescriptorBase> descriptors, int level, DataGroup? parent, bool expand)
        {
            if (level >= descriptors.Count) return rows;
            var descriptor = descriptors[level];
            var result = new List<DataGroup>();
            var byKey = new Dictionary<object, DataGroup>();
            DataGroup? nullGroup = null;
            foreach (var row in rows)
            {
                var key = descriptor.GetKey(row);
                DataGroup? group;
                if (key is null) group = nullGroup ??= Add(null);
                else if (!byKey.TryGetValue(key, out group)) byKey[key] = group = Add(key);
                group.Items.Add(row);
            }
            result.Sort((a, b) =>
            {
                var c = KeyComparer.Compare(a.Key, b.Key);
                return descriptor.SortOrder == SortOrder.Descending ? -c : c;
            });
            foreach (var g in result)
            {
                var children = Group(g.Items, descriptors, level + 1, g, expand);
                if (!ReferenceEquals(children, g.Items)) { g.Items.Clear(); g.Items.AddRange(children); }
            }
            return result;

            DataGroup Add(object? key)
            {
                var g = new DataGroup(key, parent) { IsExpanded = expand };
                result.Add(g);
                return g;
            }
        }

        /// <summary>The groups shown now (those whose parents are all expanded), depth first, that match the predicate.</summary>
        public IEnumerable<IDataGroup> GetGroups(Func<IDataGroup, bool> predicate)
        {
            var shown = new List<IDataGroup>();
            void Walk(IEnumerable<object> items)
            {
                foreach (var g in items.OfType<DataGroup>())
                {
                    if (predicate(g)) shown.Add(g);
                    if (g.IsExpanded) Walk(g.Items);
                }
            }
            Walk(Items);
            return shown;
        }

        public bool GetIsExpanded(IDataGroup group) => group is DataGroup g && g.IsExpanded;

        public void ExpandGroup(IDataGroup group) { if (group is DataGroup g) g.IsExpanded = true; }
    }
}
