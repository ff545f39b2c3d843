using System.Collections;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;
using Microsoft.Maui.Controls;
using Telerik.Maui.Controls;
using Telerik.Maui.Controls.Data;

namespace VelriLio.Maui.DataGridKit.Behaviors;

/// <summary>
/// Attached switch that fills in sort comparers and swaps group descriptors using the host-supplied
/// providers; both providers are process-wide, shared by every enabled grid.
/// </summary>
public static class GridCustomSort
{
    public static readonly BindableProperty EnabledProperty =
        BindableProperty.CreateAttached(
            "Enabled",
            typeof(bool),
            typeof(GridCustomSort),
            defaultValue: false,
            propertyChanged: OnEnabledChanged);

    public static bool GetEnabled(BindableObject o) => (bool)o.GetValue(EnabledProperty);
    public static void SetEnabled(BindableObject o, bool value) => o.SetValue(EnabledProperty, value);

    /// <summary>
    /// Called with a sort descriptor's PropertyName; returning null leaves the descriptor with its
    /// own comparison.
    /// </summary>
    public static Func<string?, IComparer?>? ComparerProvider { get; set; }

    /// <summary>
    /// Called with a group descriptor's PropertyName; returning null keeps the original
    /// PropertyGroupDescriptor.
    /// </summary>
    public static Func<string?, IKeyLookup?>? KeyLookupProvider { get; set; }

    /// <summary>
    /// Weak keys so a hooked grid can still be collected; the marker only records membership.
    /// </summary>
    private static readonly ConditionalWeakTable<RadDataGrid, object> _hooked = new();
    /// <summary>
    /// Present for a grid only while its deferred swap runs, so the swap's own Remove and Insert
    /// events are ignored.
    /// </summary>
    private static readonly ConditionalWeakTable<RadDataGrid, object> _groupBusy = new();
    private static readonly object _marker = new();

    private static void OnEnabledChanged(BindableObject bindable, object? oldValue, object? newValue)
    {
        // Only a switch to true hooks the grid; setting false later does not unhook it.
        if (bindable is not RadDataGrid grid || !(newValue is bool b && b)) return;
        // Hooks at most once per grid, so toggling Enabled off and on never doubles the handlers.
        if (_hooked.TryGetValue(grid, out _)) return;
        _hooked.Add(grid, _marker);

        grid.SortDescriptors.CollectionChanged += (_, e) => OnSortChanged(e);
        grid.GroupDescriptors.CollectionChanged += (_, e) => OnGroupChanged(grid, e);
    }

    // Only when a sort descriptor is ADDED without a comparer: ask the provider for one
    // for its PropertyName. Without a provider nothing changes.
    private static void OnSortChanged(NotifyCollectionChangedEventArgs e)
    {
        if (e.Action != NotifyCollectionChangedAction.Add || e.NewItems is null) return;
        foreach (var item in e.NewItems)
        {
            if (item is not PropertySortDescriptor psd) continue;
            // A comparer set by the caller always wins over the provider.
            if (psd.Comparer is not null) continue;            // already set
            if (string.IsNullOrEmpty(psd.PropertyName)) continue;

            var comparer = ComparerProvider?.Invoke(psd.PropertyName);
            if (comparer is not null) psd.Comparer = comparer;
        }
    }

    // An added PropertyGroupDescriptor for which the provider returns a key lookup is
    // replaced by a DelegateGroupDescriptor using that lookup, at the same position and
    // with the same sort order. The replacement is not a PropertyGroupDescriptor, so it
    // does not trigger another swap. Without a provider nothing changes.
    private static void OnGroupChanged(RadDataGrid grid, NotifyCollectionChangedEventArgs e)
    {
        // Events raised by our own Remove and Insert land here and must not start another round of
        // swaps.
        if (_groupBusy.TryGetValue(grid, out _)) return;
        if (e.Action != NotifyCollectionChangedAction.Add || e.NewItems is null) return;

        // collect first, before the collection is modified
        var swaps = new List<(PropertyGroupDescriptor Old, IKeyLookup Lookup)>();
        foreach (var item in e.NewItems)
        {
            if (item is not PropertyGroupDescriptor pgd) continue;
            if (string.IsNullOrEmpty(pgd.PropertyName)) continue;
            var lookup = KeyLookupProvider?.Invoke(pgd.PropertyName);
            if (lookup is null) continue;
            swaps.Add((pgd, lookup));
        }
        if (swaps.Count == 0) return;

        // Deferred so the collection is not modified inside its own change notification;
        // _groupBusy ignores the events raised by our own Remove/Insert.
        grid.Dispatcher.Dispatch(() =>
        {
            _groupBusy.Add(grid, _marker);
            try
            {
                foreach (var (old, lookup) in swaps)
                {
                    var idx = grid.GroupDescriptors.IndexOf(old);
                    // The descriptor may have been removed between the notification and this
                    // deferred run.
                    if (idx < 0) continue;                                     // already removed
                    var dir = old.SortOrder;

                    grid.GroupDescriptors.Remove(old);
                    // After Remove the count drops by one, so clamping keeps a former last index
                    // valid: with 3 items and idx 2, Count is 2 and Insert at 2 appends.
                    grid.GroupDescriptors.Insert(
                        Math.Clamp(idx, 0, grid.GroupDescriptors.Count), // same position after Remove
                        new DelegateGroupDescriptor
                        {
                            KeyLookup = lookup,
                            SortOrder = dir,
                            DisplayContent = old.PropertyName // same display text as before
                        });
                }
            }
            finally
            {
                // Cleared in finally so a throwing swap cannot leave the grid permanently ignoring
                // group changes.
                _groupBusy.Remove(grid);
            }
        });
    }
}
