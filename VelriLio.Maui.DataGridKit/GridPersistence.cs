/*
 * Attaches state persistence to RadDataGrid instances through bindable attached properties.
 * Setting Key creates a GridStateTracker for the grid, gives the grid selection defaults and calls
 * GridClipboard.Attach on it. Trackers live in a weak table, so a tracker is kept only while its
 * grid is alive. Each tracker takes the store that Store returns when it is created, so UseStore
 * affects only trackers created after that call. LayoutGroupKey and the extras hooks change only a
 * grid that already has a tracker, but a group key set before Key is picked up when the tracker is
 * created.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Microsoft.Maui.Controls;
using VelriLio.Maui.DataGridKit.Behaviors;
using VelriLio.Maui.DataGridKit.Stores;
using Telerik.Maui.Controls;
using Telerik.Maui.Controls.DataGrid;

namespace VelriLio.Maui.DataGridKit;

/// <summary>
/// Attached-property surface for grid state persistence. Assign a stable key to any
/// <see cref="RadDataGrid"/> and the library automatically captures and restores
/// its layout state across app launches.
/// </summary>
public static class GridPersistence
{
    // Swap the implementation through UseStore early in application startup
    // (before any tracker has been created).
    private static IGridStateStore? _store;
    public static IGridStateStore Store
    {
        get
        {
            // Reads the field without the lock first, so the lock is taken only until a store
            // exists.
            if (_store is not null) return _store;
            lock (_storeGate)
            {
                // Inside the lock, ??= keeps the first store assigned, so two threads racing on
                // the first read share one default JSON file store.
                _store ??= new JsonFileGridStateStore(null);
                return _store;
            }
        }
    }

    private static readonly object _storeGate = new();

    public static void UseStore(IGridStateStore store)
    {
        // A null argument throws before the assignment, so the current store stays in place.
        lock (_storeGate) _store = store ?? throw new ArgumentNullException(nameof(store));
    }

    /// <summary>
    /// The table holds its grid keys weakly, so an entry and its tracker can be collected along
    /// with the grid.
    /// </summary>
    private static readonly ConditionalWeakTable<RadDataGrid, GridStateTracker> _trackers = new();

    internal static bool TryGetTracker(RadDataGrid grid, out GridStateTracker? tracker)
        => _trackers.TryGetValue(grid, out tracker);

    internal static GridStateTracker GetOrCreateTracker(RadDataGrid grid, string key)
    {
        // A grid that already has a tracker keeps it and its original key, and the key passed here
        // is ignored.
        if (_trackers.TryGetValue(grid, out var existing))
            return existing;
        var tracker = new GridStateTracker(grid, key, Store);
        var layoutGroup = GetLayoutGroupKey(grid);
        // A blank group key leaves the tracker's LayoutGroupKey at whatever the tracker sets by
        // default.
        if (!string.IsNullOrWhiteSpace(layoutGroup)) tracker.LayoutGroupKey = layoutGroup!;
        _trackers.Add(grid, tracker);
        return tracker;
    }

    private static void DetachTracker(RadDataGrid grid)
    {
        if (_trackers.TryGetValue(grid, out var tracker))
        {
            // The tracker is disposed before its entry is removed, so no disposed tracker stays
            // reachable through the table.
            tracker.Dispose();
            _trackers.Remove(grid);
        }
    }

    public static readonly BindableProperty KeyProperty =
        BindableProperty.CreateAttached(
            "Key", typeof(string), typeof(GridPersistence), default(string), propertyChanged: OnKeyChanged);

    public static string? GetKey(BindableObject bo) => (string?)bo.GetValue(KeyProperty);
    public static void SetKey(BindableObject bo, string value) => bo.SetValue(KeyProperty, value);

    private static void OnKeyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is not RadDataGrid grid) return;

        // Changing Key from "a" to "b" disposes the "a" tracker before creating a new one for "b".
        // Clearing Key, or setting it to whitespace, only disposes the tracker.
        if (oldValue is string && _trackers.TryGetValue(grid, out _))
        {
            DetachTracker(grid);
        }

        if (newValue is string key && !string.IsNullOrWhiteSpace(key))
        {
            GetOrCreateTracker(grid, key);
            ApplySelectionDefaults(grid);
            GridClipboard.Attach(grid);
        }
    }

    /// <summary>
    /// The grid's IsSet check lets an explicitly set SelectionMode or SelectionUnit win over these
    /// defaults. Before the grid loads, the check is put off until Loaded.
    /// </summary>
    private static void ApplySelectionDefaults(RadDataGrid grid)
    {
        // Only apply if consumer didn't already bind / set these explicitly.
        if (grid.IsLoaded)
            ApplyNow();
        else
            grid.Loaded += OnLoaded;

        void OnLoaded(object? sender, EventArgs e)
        {
            // The handler unsubscribes first, so the defaults are applied once per subscription.
            grid.Loaded -= OnLoaded;
            ApplyNow();
        }

        void ApplyNow()
        {
            if (!grid.IsSet(RadDataGrid.SelectionModeProperty))
                grid.SelectionMode = DataGridSelectionMode.Multiple;
            if (!grid.IsSet(RadDataGrid.SelectionUnitProperty))
                grid.SelectionUnit = DataGridSelectionUnit.Cell;
        }
    }

    public static readonly BindableProperty ColumnKeyProperty =
        BindableProperty.CreateAttached(
            "ColumnKey", typeof(string), typeof(GridPersistence), default(string));

    public static string? GetColumnKey(BindableObject bo) => (string?)bo.GetValue(ColumnKeyProperty);
    public static void SetColumnKey(BindableObject bo, string value) => bo.SetValue(ColumnKeyProperty, value);

    /// <summary>
    /// Grids sharing the same LayoutGroupKey show the same saved layouts.
    /// </summary>
    public static readonly BindableProperty LayoutGroupKeyProperty =
        BindableProperty.CreateAttached(
            "LayoutGroupKey", typeof(string), typeof(GridPersistence), default(string),
            propertyChanged: OnLayoutGroupKeyChanged);

    public static string? GetLayoutGroupKey(BindableObject bo) => (string?)bo.GetValue(LayoutGroupKeyProperty);
    public static void SetLayoutGroupKey(BindableObject bo, string value) => bo.SetValue(LayoutGroupKeyProperty, value);

    private static void OnLayoutGroupKeyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is not RadDataGrid grid) return;
        if (_trackers.TryGetValue(grid, out var tracker))
            tracker.LayoutGroupKey = newValue is string g && !string.IsNullOrWhiteSpace(g) ? g : tracker.Key;
    }

    /// <summary>
    /// Optional hooks that let the app capture and apply extra state of a registered grid.
    /// </summary>
    public static void SetExtrasHooks(
        RadDataGrid grid,
        Func<IReadOnlyDictionary<string, string>>? capture,
        Action<IReadOnlyDictionary<string, string>>? apply)
    {
        // If the grid has no tracker, the call does nothing, so Key must be set first. Passing
        // null for a hook clears that hook.
        if (_trackers.TryGetValue(grid, out var tracker))
        {
            tracker.CaptureExtras = capture;
            tracker.ApplyExtras = apply;
        }
    }
}
