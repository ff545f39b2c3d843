/*
 * Attaches two options, Minimum and SortBy, to a RadDataGrid: one hides rows whose group is too
 * small, the other rewrites group keys so they carry each group's size. Setting either option
 * hooks the grid's Loaded, PropertyChanged and descriptor-collection events and calls Refresh.
 * Refresh counts group sizes from ItemsSource through GroupSizeRules.Build. It then installs or
 * removes a DelegateFilterDescriptor, and either swaps each group descriptor for a size-keyed
 * DelegateGroupDescriptor or puts the originals back. Per-grid State, kept in a weak table,
 * records the kit's filter, its swaps and the counts. Its Applying flag keeps the kit's own
 * collection edits from starting another refresh.
 */
namespace VelriLio.Maui.DataGridKit.Grouping;

using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Microsoft.Maui.Controls;
using Telerik.Maui.Controls;
using Telerik.Maui.Controls.Data;

public static class GridGroupSize
{
    /// <summary>
    /// A value above 1 turns the size filter on (GroupSizeRules.IsFilterActive); 0, 1 or a negative
    /// value leaves every row visible.
    /// </summary>
    public static readonly BindableProperty MinimumProperty = BindableProperty.CreateAttached(
        "Minimum",
        typeof(int),
        typeof(RadDataGrid),
        defaultValue: 0,
        propertyChanged: OnOptionChanged);

    /// <summary>
    /// GroupSizeSort.None leaves the grid's group descriptors untouched; any other value swaps them
    /// for size-aware ones in InstallGroupSort.
    /// </summary>
    public static readonly BindableProperty SortByProperty = BindableProperty.CreateAttached(
        "SortBy",
        typeof(GroupSizeSort),
        typeof(RadDataGrid),
        defaultValue: GroupSizeSort.None,
        propertyChanged: OnOptionChanged);

    public static int GetMinimum(BindableObject o) => (int)o.GetValue(MinimumProperty);

    public static void SetMinimum(BindableObject o, int value) => o.SetValue(MinimumProperty, value);

    public static GroupSizeSort GetSortBy(BindableObject o) => (GroupSizeSort)o.GetValue(SortByProperty);

    public static void SetSortBy(BindableObject o, GroupSizeSort value) => o.SetValue(SortByProperty, value);

    /// <summary>
    /// Per-grid bookkeeping, created on first use by StateFor and kept alive only as long as its
    /// grid.
    /// </summary>
    private sealed class State
    {
        /// <summary>
        /// The filter descriptor the kit added, or null when none is installed; RemoveFilter
        /// removes exactly this instance.
        /// </summary>
        public DelegateFilterDescriptor? Filter;

        /// <summary>
        /// Re-entrancy guard raised while the kit edits the grid's collections, so its own edits
        /// don't trigger Refresh or re-add the filter.
        /// </summary>
        public bool Applying;

        /// <summary>
        /// Each replacement descriptor paired with the descriptor it displaced, used to map
        /// replacements back to originals and to restore them.
        /// </summary>
        public readonly List<(DelegateGroupDescriptor Descriptor, GroupDescriptorBase Original)> Swaps = [];

        /// <summary>
        /// The counts from the last Apply; filters and key lookups capture this instance when they
        /// are built, so a recount rebuilds both.
        /// </summary>
        public GroupSizeCounts Counts = GroupSizeCounts.Empty;
    }

    /// <summary>
    /// ConditionalWeakTable ties each State's lifetime to its grid without keeping the grid alive.
    /// </summary>
    private static readonly ConditionalWeakTable<RadDataGrid, State> _state = new();

    /// <summary>
    /// The event handlers receive only the descriptor collection as sender, so they scan this list
    /// to find the grid that owns it.
    /// </summary>
    private static readonly WeakGridList _trackedGrids = new();

    private static State StateFor(RadDataGrid grid)
        => _state.GetValue(grid, _ => new State());

    private static void OnOptionChanged(BindableObject bindable, object? oldValue, object? newValue)
    {
        if (bindable is not RadDataGrid grid)
        {
            return;
        }

        // Removing before adding keeps exactly one subscription per grid, however often either
        // option changes.
        grid.Loaded -= OnGridLoaded;
        grid.Loaded += OnGridLoaded;

        grid.PropertyChanged -= OnGridPropertyChanged;
        grid.PropertyChanged += OnGridPropertyChanged;

        grid.GroupDescriptors.CollectionChanged -= OnGroupDescriptorsChanged;
        grid.GroupDescriptors.CollectionChanged += OnGroupDescriptorsChanged;

        grid.FilterDescriptors.CollectionChanged -= OnFilterDescriptorsChanged;
        grid.FilterDescriptors.CollectionChanged += OnFilterDescriptorsChanged;

        Refresh(grid);
    }

    /// <summary>
    /// Handles descriptors taken out of the filter collection by anything other than the kit, and
    /// schedules the kit's filter to be put back.
    /// </summary>
    private static void OnFilterDescriptorsChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // Only a removal or a reset can take the size filter away; it is put back
        // on the next dispatcher pass while the option is still active.
        if (e.Action is not (NotifyCollectionChangedAction.Remove or NotifyCollectionChangedAction.Reset))
        {
            return;
        }

        foreach (RadDataGrid grid in _trackedGrids.Keys())
        {
            if (grid.FilterDescriptors == sender)
            {
                var state = StateFor(grid);
                // Removals made by RemoveFilter happen while Applying is set, so the kit's own
                // removals are never undone here.
                if (state.Applying || state.Filter is null)
                {
                    return;
                }

                if (grid.FilterDescriptors.Contains(state.Filter))
                {
                    return;
                }

                // The re-add is deferred, so the collection is not changed from inside its own
                // CollectionChanged callback.
                grid.Dispatcher.Dispatch(() =>
                {
                    // Conditions are checked again because by the time this runs, Refresh may have
                    // cleared the filter or Minimum may have dropped to 1.
                    if (state.Applying || state.Filter is null)
                    {
                        return;
                    }

                    if (!GroupSizeRules.IsFilterActive(GetMinimum(grid)))
                    {
                        return;
                    }

                    if (grid.FilterDescriptors.Contains(state.Filter))
                    {
                        return;
                    }

                    // Raising the flag around the Add makes any Refresh triggered by this edit
                    // return at once.
                    state.Applying = true;
                    try
                    {
                        grid.FilterDescriptors.Add(state.Filter);
                    }
                    finally
                    {
                        state.Applying = false;
                    }
                });
                return;
            }
        }
    }

    private static void OnGridLoaded(object? sender, EventArgs e)
    {
        if (sender is RadDataGrid grid)
        {
            Refresh(grid);
        }
    }

    private static void OnGridPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // A new ItemsSource makes the old counts stale, so they are rebuilt.
        if (sender is RadDataGrid grid && e.PropertyName == RadDataGrid.ItemsSourceProperty.PropertyName)
        {
            Refresh(grid);
        }
    }

    /// <summary>
    /// Changes made by the kit's own swaps are skipped through Applying; any other change schedules
    /// a full Refresh on the dispatcher.
    /// </summary>
    private static void OnGroupDescriptorsChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        foreach (RadDataGrid grid in _trackedGrids.Keys())
        {
            if (grid.GroupDescriptors == sender)
            {
                if (StateFor(grid).Applying)
                {
                    return;
                }

                grid.Dispatcher.Dispatch(() => Refresh(grid));
                return;
            }
        }
    }

    /// <summary>
    /// Public entry point for recounting, for example after the items in ItemsSource change. A null
    /// grid is ignored, and a call made while the grid is already applying returns without work.
    /// </summary>
    public static void Refresh(RadDataGrid? grid)
    {
        if (grid is null)
        {
            return;
        }

        // Tracking happens here, so the collection handlers can only find grids that have been
        // refreshed at least once.
        _trackedGrids.Add(grid);

        var state = StateFor(grid);
        if (state.Applying)
        {
            return;
        }

        state.Applying = true;
        try
        {
            Apply(grid, state);
        }
        catch (Exception)
        {
            // The bindings are non-breaking; never fail the grid over them.
        }
        finally
        {
            state.Applying = false;
        }
    }

    /// <summary>
    /// With no group descriptors, or with both options off, everything the kit added is taken out;
    /// otherwise counts are rebuilt and the filter and sort are each installed or removed on their
    /// own.
    /// </summary>
    private static void Apply(RadDataGrid grid, State state)
    {
        int minimum = GetMinimum(grid);
        GroupSizeSort sortBy = GetSortBy(grid);

        bool filterActive = GroupSizeRules.IsFilterActive(minimum);
        bool sortActive = sortBy != GroupSizeSort.None;

        var descriptors = grid.GroupDescriptors.ToList();
        if (descriptors.Count == 0 || (!filterActive && !sortActive))
        {
            RemoveFilter(grid, state);
            RestoreGroups(grid, state);
            return;
        }

        // Selectors must read the user's original keys; taking one from a replacement would read
        // the size-wrapped GroupSizeKey instead of the row's value.
        var originals = descriptors.Select(d => OriginalFor(state, d)).ToList();

        var selectors = new List<Func<object, object?>>(originals.Count);
        foreach (GroupDescriptorBase descriptor in originals)
        {
            var selector = ResolveKeySelector(descriptor);
            if (selector is null)
            {
                // A delegate we cannot replicate: give up cleanly rather than
                // corrupt the descriptor.
                RemoveFilter(grid, state);
                RestoreGroups(grid, state);
                return;
            }

            selectors.Add(selector);
        }

        // A non-enumerable or null ItemsSource yields counts with no entries, so every size lookup
        // gives 0.
        state.Counts = GroupSizeRules.Build(grid.ItemsSource as System.Collections.IEnumerable, selectors);

        if (filterActive)
        {
            InstallFilter(grid, state, selectors, minimum);
        }
        else
        {
            RemoveFilter(grid, state);
        }

        if (sortActive)
        {
            InstallGroupSort(grid, state, descriptors, selectors, sortBy);
        }
        else
        {
            RestoreGroups(grid, state);
        }
    }

    /// <summary>
    /// Returns the original for a replacement the kit made, or the descriptor itself when it is not
    /// one of the kit's swaps.
    /// </summary>
    private static GroupDescriptorBase OriginalFor(State state, GroupDescriptorBase descriptor)
    {
        foreach (var (swap, original) in state.Swaps)
        {
            if (ReferenceEquals(swap, descriptor))
            {
                return original;
            }
        }

        return descriptor;
    }

    private static void InstallFilter(
        RadDataGrid grid,
        State state,
        IReadOnlyList<Func<object, object?>> selectors,
        int minimum)
    {
        // Removing the previous filter first keeps at most one kit filter in the collection.
        RemoveFilter(grid, state);

        var filter = new DelegateFilterDescriptor
        {
            Filter = new GroupSizeFilter(state.Counts, selectors, minimum),
        };

        state.Filter = filter;
        grid.FilterDescriptors.Add(filter);
    }

    private static void RemoveFilter(RadDataGrid grid, State state)
    {
        if (state.Filter is null)
        {
            return;
        }

        grid.FilterDescriptors.Remove(state.Filter);
        state.Filter = null;
    }

    private static void InstallGroupSort(
        RadDataGrid grid,
        State state,
        IReadOnlyList<GroupDescriptorBase> descriptors,
        IReadOnlyList<Func<object, object?>> selectors,
        GroupSizeSort sortBy)
    {
        // Level n uses selectors 0 to n, so a descriptor at level 1 is keyed by the size of its
        // path under its level-0 group.
        for (int level = 0; level < descriptors.Count; level++)
        {
            var descriptor = descriptors[level];
            var lookup = new GroupSizeKeyLookup(state.Counts, selectors, level, sortBy);

            // Reusing the existing replacement avoids a remove and insert that would fire more
            // collection events.
            if (descriptor is DelegateGroupDescriptor mine && IsOurs(state, mine))
            {
                // Already replaced in an earlier pass; only refresh the count lookup.
                mine.KeyLookup = lookup;
                continue;
            }

            // A descriptor no longer in the collection is skipped and gets no swap entry.
            var index = grid.GroupDescriptors.IndexOf(descriptor);
            if (index < 0)
            {
                continue;
            }

            var replacement = new DelegateGroupDescriptor
            {
                KeyLookup = lookup,
                SortOrder = SortOrder.Ascending,
                DisplayContent = DisplayNameOf(descriptor),
            };

            // Remove the descriptor being replaced first, then insert the
            // replacement at its former index.
            grid.GroupDescriptors.Remove(descriptor);
            // After the removal the count is one lower; the clamp keeps the insert index within
            // range, so a descriptor that was last goes back to the end.
            grid.GroupDescriptors.Insert(Math.Clamp(index, 0, grid.GroupDescriptors.Count), replacement);
            state.Swaps.Add((replacement, descriptor));
        }
    }

    private static bool IsOurs(State state, DelegateGroupDescriptor descriptor)
    {
        foreach (var (swap, _) in state.Swaps)
        {
            if (ReferenceEquals(swap, descriptor))
            {
                return true;
            }
        }

        return false;
    }

    private static string? DisplayNameOf(GroupDescriptorBase descriptor)
        => descriptor switch
        {
            PropertyGroupDescriptor property => property.PropertyName,
            DelegateGroupDescriptor delegateDescriptor => delegateDescriptor.DisplayContent?.ToString(),
            _ => null,
        };

    /// <summary>
    /// Puts each original back where its replacement stood, then forgets all swaps, including those
    /// already removed from the grid.
    /// </summary>
    private static void RestoreGroups(RadDataGrid grid, State state)
    {
        if (state.Swaps.Count == 0)
        {
            return;
        }

        foreach (var (swap, original) in state.Swaps)
        {
            // A swap the user has already removed gives -1, and its original then stays out of
            // the grid.
            int index = grid.GroupDescriptors.IndexOf(swap);
            if (index < 0)
            {
                continue;
            }

            grid.GroupDescriptors.RemoveAt(index);

            // This check stops an original that is already present, for example one added again by
            // the user, from appearing twice.
            if (!grid.GroupDescriptors.Contains(original))
            {
                grid.GroupDescriptors.Insert(Math.Clamp(index < 0 ? grid.GroupDescriptors.Count : index, 0, grid.GroupDescriptors.Count), original);
            }
        }

        state.Swaps.Clear();
    }

    /// <summary>
    /// Only a DelegateGroupDescriptor with a lookup or a PropertyGroupDescriptor with a non-empty
    /// name can be replicated; any other descriptor gives null and makes Apply undo everything.
    /// </summary>
    private static Func<object, object?>? ResolveKeySelector(GroupDescriptorBase descriptor) => descriptor switch
    {
        DelegateGroupDescriptor { KeyLookup: { } lookup } => lookup.GetKey,
        PropertyGroupDescriptor { PropertyName: { Length: > 0 } name } => row => ReadMember(row, name),
        _ => null,
    };

    private static object? ReadMember(object row, string name)
    {
        // DataRowView must be checked first: it is a dynamic view, and reflection
        // would read the properties of DataRowView itself.
        if (row is System.Data.DataRowView view)
        {
            return view.Row.Table.Columns.Contains(name) ? view[name] : null;
        }

        if (row is System.Data.DataRow dataRow)
        {
            return dataRow.Table.Columns.Contains(name) ? dataRow[name] : null;
        }

        // Only public instance properties are found; a missing property or column gives null,
        // which GroupSizeRules normalizes to NullKey, so such rows group together.
        return row.GetType().GetProperty(name)?.GetValue(row);
    }

    /// <summary>
    /// Checks each row against the level-0 sizes built from the whole ItemsSource, not from the
    /// rows already shown.
    /// </summary>
    private sealed class GroupSizeFilter : IFilter
    {
        private readonly GroupSizeCounts _counts;
        private readonly IReadOnlyList<Func<object, object?>> _selectors;
        private readonly int _minimum;

        public GroupSizeFilter(GroupSizeCounts counts, IReadOnlyList<Func<object, object?>> selectors, int minimum)
        {
            _counts = counts;
            _selectors = selectors;
            _minimum = minimum;
        }

        // A row passes when its first-level group holds at least the minimum.
        public bool PassesFilter(object item)
        {
            if (item is null)
            {
                return false;
            }

            if (_selectors.Count == 0)
            {
                return true;
            }

            var key = GroupSizeRules.KeyFor(item, _selectors, 0);

            // A row whose key cannot be read is left alone: never hide user data over
            // an unexpected shape.
            if (key is null)
            {
                return true;
            }

            // SizeAt reads the Children counts: with one group level that is the row count, so
            // keys A, A, B with minimum 2 keep both A rows and hide B. With deeper levels it is
            // the number of distinct level-1 keys under the row's level-0 group.
            return GroupSizeRules.PassesMinimum(GroupSizeRules.SizeAt(_counts, 0, key), _minimum);
        }
    }

    private sealed class GroupSizeKeyLookup : IKeyLookup
    {
        private readonly GroupSizeCounts _counts;
        private readonly IReadOnlyList<Func<object, object?>> _selectors;
        private readonly int _level;
        private readonly GroupSizeSort _direction;

        public GroupSizeKeyLookup(
            GroupSizeCounts counts,
            IReadOnlyList<Func<object, object?>> selectors,
            int level,
            GroupSizeSort direction)
        {
            _counts = counts;
            _selectors = selectors;
            _level = level;
            _direction = direction;
        }

        /// <summary>
        /// Both reads catch failures: a throwing selector gives a null value here, and KeyFor
        /// returns null, so the size becomes 0.
        /// </summary>
        public object GetKey(object instance)
        {
            // A selector that throws keys the group by null.
            object? value;
            try
            {
                value = _selectors[_level](instance);
            }
            catch
            {
                value = null;
            }

            // 0 for an unknown path.
            int size = GroupSizeRules.SizeAt(_counts, _level, GroupSizeRules.KeyFor(instance, _selectors, _level));

            // The raw, unnormalized value is kept beside the size and the SortBy direction, so the
            // key still carries the user's value.
            return new GroupSizeKey(value, size, _direction);
        }
    }

    // Weak references so tracked grids can still be collected.
    private sealed class WeakGridList
    {
        private readonly List<WeakReference<RadDataGrid>> _items = [];

        public void Add(RadDataGrid grid)
        {
            lock (_items)
            {
                // Dead references and any existing entry for the same grid are dropped first, so
                // each live grid appears once.
                _items.RemoveAll(w => !w.TryGetTarget(out var g) || g == grid);
                _items.Add(new WeakReference<RadDataGrid>(grid));
            }
        }

        /// <summary>
        /// Returns a snapshot, so handlers can iterate it without holding the lock while the grid
        /// raises events.
        /// </summary>
        public List<RadDataGrid> Keys()
        {
            lock (_items)
            {
                var list = new List<RadDataGrid>(_items.Count);
                foreach (var weak in _items)
                {
                    if (weak.TryGetTarget(out var grid))
                    {
                        list.Add(grid);
                    }
                }

                return list;
            }
        }
    }
}
