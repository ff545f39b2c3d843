using System.Runtime.CompilerServices;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Telerik.Maui.Controls;
using Telerik.Maui.Controls.Data;
using Telerik.Maui.Data;

namespace VelriLio.Maui.DataGridKit.Behaviors;

/// <summary>
/// Remembers which groups were EXPANDED when the sort or filter descriptors change and
/// re-expands the ones that are still present once the new view is ready. The snapshot is
/// taken synchronously; the restore repeats on a short timer until the view has settled
/// (or gives up), because the groups are rebuilt progressively.
/// Uses only the documented model: SortDescriptors/FilterDescriptors events,
/// GetGroups→IDataGroup→GetIsExpanded→ExpandGroup.
/// Off by default and per grid.
/// </summary>
public static class GridGroupState
{
    public static readonly BindableProperty PreserveExpandedProperty =
        BindableProperty.CreateAttached(
            "PreserveExpanded",
            typeof(bool),
            typeof(GridGroupState),
            defaultValue: false,
            propertyChanged: OnChanged);

    public static bool GetPreserveExpanded(BindableObject o) => (bool)o.GetValue(PreserveExpandedProperty);
    public static void SetPreserveExpanded(BindableObject o, bool value) => o.SetValue(PreserveExpandedProperty, value);

    // Maximum passes over the groups within one restore.
    const int MaxRestorePasses = 8;

    // Polling for restoring expanded groups: each tick runs the restore; a number of
    // consecutive ticks without any expansion ends the polling, with a hard tick cap.
    const int PollIntervalMs = 30;   // one tick every 30 ms
    /// <summary>
    /// 60 ticks of 30 ms, so polling ends after about 1.8 s whatever happens.
    /// </summary>
    const int MaxPollTicks = 60;     // hard cap on the polling lifetime (~1.8 s)
    /// <summary>
    /// Counted only after a first expansion; 6 quiet ticks of 30 ms mean about 0.18 s without a
    /// rebuild.
    /// </summary>
    const int StableTicks = 6;       // consecutive ticks without an expansion ⇒ settled (0.18 s)

    // Unit separator: does not appear in the ToString() of ordinary key values, so two
    // different groups cannot produce the same path.
    const char PathSeparator = '\u001F';

    /// <summary>
    /// Hooks each grid once; like the other behaviors it is never unhooked when the property is set
    /// back to false.
    /// </summary>
    static readonly ConditionalWeakTable<RadDataGrid, object> _hooked = new();
    static readonly object _marker = new();

    // Active timer per grid (weak keys). Kept only to stop the previous one when a new
    // restore starts, so two timers never run at once on the same grid.
    static readonly ConditionalWeakTable<RadDataGrid, IDispatcherTimer> _timers = new();

    static void OnChanged(BindableObject bindable, object? oldValue, object? newValue)
    {
        if (bindable is not RadDataGrid grid || !(newValue is bool on && on)) return;
        if (_hooked.TryGetValue(grid, out _)) return;
        _hooked.Add(grid, _marker);

        // Runs while the descriptor change is being applied, so the capture still sees the old
        // groups and their expanded state.
        grid.SortDescriptors.CollectionChanged += (_, _) => Schedule(grid);
        grid.FilterDescriptors.CollectionChanged += (_, _) => Schedule(grid);
    }

    static void Schedule(RadDataGrid grid)
    {
        HashSet<string> expanded;
        try
        {
            expanded = Capture(grid);
        }
        catch
        {
            // A view that cannot be read yet simply means no restore is attempted.
            return;
        }

        if (expanded.Count == 0) return; // nothing was open: leave the grid untouched
        StartPolling(grid, expanded);
    }

    // Each tick runs the restore (idempotent — it only touches groups that are still
    // collapsed); polling stops when, after an expansion, StableTicks consecutive ticks
    // expanded nothing, or when MaxPollTicks run out. If a tick expands something again,
    // the stability counter starts over.
    static void StartPolling(RadDataGrid grid, HashSet<string> expanded)
    {
        var dispatcher = grid.Dispatcher;
        // A grid not attached to a dispatcher cannot host a timer.
        if (dispatcher is null) return;

        // A new polling replaces the previous one.
        if (_timers.TryGetValue(grid, out var prev))
        {
            prev.Stop();
            _timers.Remove(grid);
        }

        var timer = dispatcher.CreateTimer();
        timer.Interval = TimeSpan.FromMilliseconds(PollIntervalMs);
        // AddOrUpdate because the earlier entry may have been removed already or may still be
        // there.
        _timers.AddOrUpdate(grid, timer);

        int ticks = 0;
        int idleAfterExpand = 0;     // consecutive ticks without a restore => settled
        // Before the rebuilt groups exist every tick expands nothing; counting those as idle would
        // stop at once.
        bool expandedAny = false;    // without this, polling would stop before the groups appear

        timer.Tick += (_, _) =>
        {
            ticks++;

            int n = Restore(grid, expanded);
            if (n > 0)
            {
                expandedAny = true;
                idleAfterExpand = 0; // rebuilt again ⇒ not settled: start over
            }
            else if (expandedAny)
            {
                idleAfterExpand++;
            }
            // if nothing was expanded yet, keep ticking up to the cap: a later rebuild
            // may deliver the groups.

            // Stop on: cap reached, or settled = an expansion happened and then StableTicks
            // consecutive ticks without one.
            if (ticks >= MaxPollTicks || (expandedAny && idleAfterExpand >= StableTicks))
            {
                timer.Stop();
                // Removing the entry lets a later StartPolling see no stale timer to stop.
                _timers.Remove(grid);
            }
        };

        timer.Start();
    }

    static HashSet<string> Capture(RadDataGrid grid)
    {
        var paths = new HashSet<string>(StringComparer.Ordinal);
        var view = grid.GetDataView();
        if (view is null) return paths;

        // The predicate accepts every group, including nested ones.
        foreach (var g in view.GetGroups(_ => true))
        {
            if (g is not null && view.GetIsExpanded(g))
                paths.Add(PathOf(g));
        }
        return paths;
    }

    static int Restore(RadDataGrid grid, HashSet<string> expanded)
    {
        try
        {
            var view = grid.GetDataView();
            if (view is null) return 0;

            int total = 0;
            // Capped so a view that keeps reporting collapsed groups cannot loop forever.
            for (int pass = 0; pass < MaxRestorePasses; pass++)
            {
                bool any = false;
                // re-fetched at each pass: expanding may reveal nested groups
                foreach (var g in view.GetGroups(_ => true))
                {
                    if (g is null) continue;
                    if (!expanded.Contains(PathOf(g))) continue;
                    if (view.GetIsExpanded(g)) continue;

                    view.ExpandGroup(g);
                    any = true;
                    total++;
                }

                if (!any) break; // nothing new to restore
            }
            return total;
        }
        catch
        {
            // The view may be mid-rebuild; a failed tick counts as expanding nothing and the timer
            // tries again.
            return 0;
        }
    }

    /// <summary>Stable path from the hierarchy of key VALUES (not references).</summary>
    static string PathOf(IDataGroup group)
    {
        var parts = new List<string>();
        // Walks up to the root so identical child keys under different parents give different
        // paths; a null key becomes an empty part.
        for (IDataGroup? g = group; g is not null; g = g.ParentGroup)
            parts.Add(g.Key?.ToString() ?? string.Empty);

        parts.Reverse();
        // Parts go root first, e.g. keys "Europe" then "France" become Europe, separator, France.
        return string.Join(PathSeparator, parts);
    }
}
