using System.Collections.Specialized;
using System.ComponentModel;
using VelriLio.Maui.DataGridKit.Models;
using VelriLio.Maui.DataGridKit.Stores;
using Telerik.Maui.Controls;
using Telerik.Maui.Controls.DataGrid;

namespace VelriLio.Maui.DataGridKit;

/// <summary>
/// Keeps one grid's layout in its store: restores the auto-saved layout once the grid has its
/// columns, auto-saves every change after a short pause, saves and applies named layouts of the
/// layout group, and resets to the layout the grid had before anything was restored.
/// </summary>
internal sealed class GridStateTracker : IDisposable
{
    private const int DebounceMs = 400;

    private readonly RadDataGrid _grid;
    private readonly IGridStateStore _store;
    private readonly Task _restore;
    private GridState? _factory;
    private CancellationTokenSource? _debounce;
    private bool _restored;
    private bool _applying;
    private bool _dirty;
    private bool _disposed;

    public GridStateTracker(RadDataGrid grid, string key, IGridStateStore store)
    {
        _grid = grid;
        _store = store;
        Key = key;
        LayoutGroupKey = key;

        grid.Columns.CollectionChanged += OnColumnsChanged;
        grid.SortDescriptors.CollectionChanged += OnDescriptorsChanged;
        grid.GroupDescriptors.CollectionChanged += OnDescriptorsChanged;
        grid.FilterDescriptors.CollectionChanged += OnDescriptorsChanged;
        foreach (var col in grid.Columns) col.PropertyChanged += OnColumnPropertyChanged;

        _restore = RestoreAsync();
    }

    /// <summary>The grid's own key; the auto-saved layout lives under it.</summary>
    public string Key { get; }

    /// <summary>Named layouts live under this key, shared by the grids of one group.</summary>
    public string LayoutGroupKey { get; set; }

    public Func<IReadOnlyDictionary<string, string>>? CaptureExtras { get; set; }

    public Action<IReadOnlyDictionary<string, string>>? ApplyExtras { get; set; }

    public async Task SaveProfileAsync(string profileName, CancellationToken ct)
    {
        await _restore;
        await _store.SaveAsync(LayoutGroupKey, profileName, CaptureState(), ct);
    }

    /// <summary>Applies a named layout (the auto slot when the name is the default profile) and
    /// auto-saves it as the grid's current layout.</summary>
    public async Task ApplyProfileAsync(string profileName, CancellationToken ct)
    {
        await _restore;
        var state = profileName == IGridStateStore.DefaultProfile
            ? await _store.LoadAsync(Key, profileName, ct)
            : await _store.LoadAsync(LayoutGroupKey, profileName, ct);
        if (state is null) return;
        Apply(state);
        _dirty = true;
        await FlushAsync(ct);
    }

    public async Task ResetToFactoryDefaultAsync(CancellationToken ct)
    {
        await _restore;
        _debounce?.Cancel();
        _dirty = false;
        if (_factory is not null) Apply(_factory);
        await _store.DeleteAsync(Key, IGridStateStore.DefaultProfile, ct);
    }

    /// <summary>Writes a pending auto-save now.</summary>
    public async Task FlushAsync(CancellationToken ct)
    {
        await _restore;
        _debounce?.Cancel();
        if (!_dirty) return;
        _dirty = false;
        await _store.SaveAsync(Key, IGridStateStore.DefaultProfile, CaptureState(), ct);
    }

    public void Dispose()
    {
        if (_disposed) return;
        _disposed = true;
        _debounce?.Cancel();
        _grid.Columns.CollectionChanged -= OnColumnsChanged;
        _grid.SortDescriptors.CollectionChanged -= OnDescriptorsChanged;
        _grid.GroupDescriptors.CollectionChanged -= OnDescriptorsChanged;
        _grid.FilterDescriptors.CollectionChanged -= OnDescriptorsChanged;
        foreach (var col in _grid.Columns) col.PropertyChanged -= OnColumnPropertyChanged;
    }

    private async Task RestoreAsync()
    {
        // Let the host finish its setup (columns, extras hooks) before the grid is read; the key
        // may be set before the columns are added.
        await Task.Yield();
        for (int i = 0; i < 40 && _grid.Columns.Count == 0; i++)
            await Task.Delay(25);
        _factory = CaptureState();
        try
        {
            var saved = await _store.LoadAsync(Key, IGridStateStore.DefaultProfile);
            if (saved is not null && !_disposed) Apply(saved);
        }
        catch
        {
            // An unreadable store leaves the grid as the host built it.
        }
        _restored = true;
    }

    private GridState CaptureState()
    {
        var state = TelerikStateMapper.Capture(_grid);
        if (CaptureExtras?.Invoke() is { } extras)
            foreach (var (k, v) in extras) state.Extras[k] = v;
        return state;
    }

    private void Apply(GridState state)
    {
        _applying = true;
        try
        {
            TelerikStateMapper.Apply(_grid, state);
            if (state.Extras.Count > 0) ApplyExtras?.Invoke(state.Extras);
        }
        finally
        {
            _applying = false;
        }
    }

    private void OnColumnsChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        if (e.OldItems is not null)
            foreach (DataGridColumn col in e.OldItems) col.PropertyChanged -= OnColumnPropertyChanged;
        if (e.NewItems is not null)
            foreach (DataGridColumn col in e.NewItems) col.PropertyChanged += OnColumnPropertyChanged;
        ScheduleSave();
    }

    private void OnDescriptorsChanged(object? sender, NotifyCollectionChangedEventArgs e) => ScheduleSave();

    private void OnColumnPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName is nameof(DataGridColumn.Width) or nameof(DataGridColumn.IsVisible) or nameof(DataGridColumn.IsFrozen))
            ScheduleSave();
    }

    private void ScheduleSave()
    {
        if (!_restored || _applying || _disposed) return;
        _dirty = true;
        _debounce?.Cancel();
        var cts = _debounce = new CancellationTokenSource();
        _ = SaveLaterAsync(cts.Token);
    }

    private async Task SaveLaterAsync(CancellationToken ct)
    {
        try
        {
            await Task.Delay(DebounceMs, ct);
            await FlushAsync(CancellationToken.None);
        }
        catch
        {
            // Superseded by a newer change, or the store failed; the next change saves again.
        }
    }
}
