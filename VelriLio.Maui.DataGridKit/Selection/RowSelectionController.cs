using System.Collections;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Telerik.Maui.Controls;
using Telerik.Maui.Controls.DataGrid;  // DataGridTemplateColumn, GroupHeaderContext

namespace VelriLio.Maui.DataGridKit.Selection;

/// <summary>
/// Owns the visual selection column and its selection set.
///
/// The selection set is synchronised with the SelectedItems list attached
/// to the grid, and every change is published through the SelectedCount and
/// HasSelection attached properties on the grid.
/// </summary>
internal sealed class RowSelectionController : IDisposable
{
    private readonly RadDataGrid _grid;
    private DataGridTemplateColumn? _column;
    private DataGridSelectionMode _priorSelectionMode;   // restored on Dispose
    private bool _installed;
    private bool _installing;
    private bool _disposed;
    private bool _repinning;

    // The bound SelectedItems collection we synchronise with.
    private IList? _bound;
    private bool _mutatingBound;

    // Cache of the visible items, refreshed on install and after each
    // data binding pass. Used for the header tri-state.
    private IReadOnlyList<object?> _visibleLeaves = Array.Empty<object?>();

    // Selection state. Backed by the _bound collection (which the host
    // binds to) plus this HashSet for O(1) per-row lookup.
    private readonly HashSet<object?> _selected = new();

    // Anchor for shift-range selection. The index of the last row the user
    // explicitly toggled with a checkbox tap, captured against the current
    // visible view. -1 means "no anchor" — the next toggle acts on a single row.
    private int _anchorIndex = -1;

    // Set by OnGroupDescriptorsChanged when ScrollToSelectionOnRegroup is on.
    // Cleared and acted on in OnDataBindingComplete after the regrouped view
    // has committed — running the scroll synchronously inside the descriptors
    // CollectionChanged would target a still-stale view.
    private bool _pendingScroll;

    public RowSelectionController(RadDataGrid grid)
    {
        _grid = grid ?? throw new ArgumentNullException(nameof(grid));

#pragma warning disable STIG0002  // SafeInvoke pattern; subscribers walk away with the grid
        _grid.Loaded += OnGridLoaded;
#pragma warning restore STIG0002

        // Loaded may already have fired when the grid is attached late, so install is started
        // directly; the _installed flag keeps a later Loaded from installing twice.
        if (IsAttachedToWindow(_grid))
            _ = TryInstallAsync();
    }

    /// <summary>Fires whenever the selection set changes or is resynchronised
    /// with the bound list. The selection checkboxes use this to refresh
    /// their checked state.</summary>
    internal event EventHandler? Changed;

    /// <summary>
    /// Selection-changed event raised with the grid as sender after every
    /// change of the selection set — bulk operations (Select All, Clear,
    /// Invert), checkbox toggles and resynchronisation with the bound list.
    ///
    /// The argument is <c>EventArgs.Empty</c>; callers read the current
    /// state through the attached properties on the grid.
    /// </summary>
    internal event EventHandler? SelectionChanged;

    private async void OnGridLoaded(object? sender, EventArgs e)
    {
        if (_installed)
            return;

        await TryInstallAsync().ConfigureAwait(false);
    }

    /// <summary>
    /// Polls up to 20 times at 25 ms, about half a second in all, for Columns to fill; if it never
    /// does, the column is still inserted into an empty collection.
    /// </summary>
    private async Task TryInstallAsync()
    {
        if (_installed || _installing || _disposed)
            return;
        _installing = true;

        // Tab/page restores can fire Loaded before Columns is populated.
        const int maxAttempts = 20;
        const int delayMs = 25;

        for (var attempt = 0; attempt < maxAttempts && _grid.Columns.Count == 0; attempt++)
            await Task.Delay(delayMs).ConfigureAwait(false);

        if (_disposed)
            return;

        // Set before the hop to the main thread so a Loaded arriving meanwhile sees it and returns
        // instead of starting a second install.
        _installed = true;
        await MainThread.InvokeOnMainThreadAsync(Install).ConfigureAwait(false);
    }

    private void Install()
    {
        if (_disposed)
            return;

        // Synchronise with the host's SelectedItems list, creating one when
        // none is attached to the grid.
        var bound = GridRowSelection.GetSelectedItems(_grid);
        // A host that binds nothing still gets a live list, so SelectedItems is never null after
        // install.
        if (bound is null)
        {
            bound = new System.Collections.ObjectModel.ObservableCollection<object?>();
            GridRowSelection.SetSelectedItems(_grid, bound);
        }
        SetBoundList(bound);

        // Mute the grid's built-in row selection so the user never sees two
        // visuals fighting over the same rows, unless the host asked to keep it.
        _priorSelectionMode = _grid.SelectionMode;
        if (!GridRowSelection.GetKeepBuiltInSelection(_grid))
            _grid.SelectionMode = DataGridSelectionMode.None;

        _column = BuildColumn();
        // Guards the insert so OnColumnsChanged does not react to our own change.
        _repinning = true;
        try { _grid.Columns.Insert(0, _column); }
        finally { _repinning = false; }

        _grid.Columns.CollectionChanged += OnColumnsChanged;

        _grid.GroupDescriptors.CollectionChanged += OnGroupDescriptorsChanged;
        _grid.DataBindingComplete += OnDataBindingComplete;

        // Group-header injection is opt-in; an existing host template is
        // wrapped rather than replaced.
        if (GridRowSelection.GetShowGroupHeaderCheckBox(_grid))
        {
            _priorGroupHeaderTemplate = _grid.GroupHeaderTemplate;
            _grid.GroupHeaderTemplate = _priorGroupHeaderTemplate is null
                ? BuildGroupHeaderTemplate()
                : WrapWithSelectionCheckBox(_priorGroupHeaderTemplate);
            _weSetGroupHeaderTemplate = true;
        }

        RefreshVisibleCache();
        RaiseChanged();
    }

    // Set true once Install replaces _grid.GroupHeaderTemplate; Dispose
    // restores the prior template only in that case.
    private bool _weSetGroupHeaderTemplate;
    private DataTemplate? _priorGroupHeaderTemplate;

    private void OnGroupDescriptorsChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        if (_disposed)
            return;

        // The regrouped view isn't committed yet, so flag here and act
        // after the new view commits in OnDataBindingComplete.
        if (GridRowSelection.GetScrollToSelectionOnRegroup(_grid) && _selected.Count > 0)
            _pendingScroll = true;
    }

    private void OnDataBindingComplete(object? sender, EventArgs e)
    {
        if (_disposed)
            return;

        // Drop selected rows that were deleted or detached during the rebind.
        PruneDetachedRows();

        // The visible view has changed, so the cached leaves and the shift anchor index no longer
        // match it; the anchor resets to "no anchor".
        RefreshVisibleCache();
        _anchorIndex = -1;
        RaiseChanged();

        // Pick any selected leaf that actually survived the rebind — the
        // first one is fine for a single-axis "bring it back" anchor.
        if (!_pendingScroll)
            return;
        _pendingScroll = false;

        object? anchor = null;
        foreach (var candidate in _visibleLeaves)
        {
            if (_selected.Contains(candidate))
            {
                anchor = candidate;
                break;
            }
        }
        // Falls back to any selected item when none is visible, for example when its group is
        // collapsed.
        anchor ??= _selected.FirstOrDefault();
        if (anchor is null)
            return;

        // Dispatch so the post-binding layout pass settles before the
        // scroll math runs; calling synchronously here would compute
        // against the previous frame's geometry on some platforms.
        _grid.Dispatcher.Dispatch(() =>
        {
#pragma warning disable CA1031, STIG0001  // defensive scroll
            // Defensive: anchor's group collapsed in this regroup, item
            // reference didn't survive rebind — logging would be noise.
            try { _grid.ScrollItemIntoView(anchor); }
            catch (Exception) { /* ignored */ }
#pragma warning restore CA1031, STIG0001
        });
    }

    private void RefreshVisibleCache()
    {
        _visibleLeaves = GridDataViewReader.GetVisibleItems(_grid);
    }

    private DataGridTemplateColumn BuildColumn()
    {
        var width = GridRowSelection.GetColumnWidth(_grid);

        var column = new DataGridTemplateColumn
        {
            Name = "__dgk_selection__",
            HeaderText = string.Empty,
            Width = width,
            SizeMode = DataGridColumnSizeMode.Fixed,
            CanUserReorder = false,
            CanUserSort = false,
            CanUserFilter = false,
            CanUserGroup = false,
            CanUserEdit = false,
            IsFrozen = GridRowSelection.GetFreezeColumn(_grid),
            CellContentTemplate = new DataTemplate(() => new RowSelectionCheckBox(this)),
        };

        if (GridRowSelection.GetShowHeaderCheckBox(_grid))
        {
            // The header checkbox selects or clears every visible row.
            column.HeaderContentTemplate = new DataTemplate(() => new HeaderSelectionCheckBox(this, width));
        }

        return column;
    }

    /// <summary>
    /// Group header used when the host has none: the selection checkbox,
    /// the group key in bold and the item count in parentheses.
    /// </summary>
    private DataTemplate BuildGroupHeaderTemplate()
    {
        return new DataTemplate(() =>
        {
            var row = new HorizontalStackLayout
            {
                Spacing = 4,
                Padding = new Thickness(8, 0),
                VerticalOptions = LayoutOptions.Center,
            };

            row.Children.Add(new GroupSelectionCheckBox(this));

            var keyLabel = new Label { VerticalOptions = LayoutOptions.Center, FontAttributes = FontAttributes.Bold };
            keyLabel.SetAppThemeColor(Label.TextColorProperty, Colors.Black, Colors.White);
            keyLabel.SetBinding(Label.TextProperty, new Binding("Group.Key"));
            row.Children.Add(keyLabel);

            var countLabel = new Label { VerticalOptions = LayoutOptions.Center };
            countLabel.SetAppThemeColor(Label.TextColorProperty, Colors.Black, Colors.White);
            // The count text comes from the converter and is shown as "(12)" for a group of
            // twelve.
            countLabel.SetBinding(Label.TextProperty, new Binding("Group", converter: new GroupHeaderCountConverter(), stringFormat: "({0})"));
            row.Children.Add(countLabel);

            return row;
        });
    }

    /// <summary>
    /// Preserves the host's existing header content and lays our checkbox
    /// in front of it; the prepended checkbox is the only visual change.
    /// </summary>
    private DataTemplate WrapWithSelectionCheckBox(DataTemplate inner)
    {
        return new DataTemplate(() =>
        {
            var stack = new HorizontalStackLayout
            {
                Spacing = 4,
                VerticalOptions = LayoutOptions.Center,
            };

            stack.Children.Add(new GroupSelectionCheckBox(this));

            // Content that is not a View is dropped, leaving only the checkbox.
            if (inner.CreateContent() is View content)
                stack.Children.Add(content);

            return stack;
        });
    }

    /// <summary>
    /// Keeps the selection column pinned at index 0; a host that moves or removes it gets it moved
    /// back or inserted again.
    /// </summary>
    private void OnColumnsChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        if (_repinning || _disposed || _column is null)
            return;

        var idx = _grid.Columns.IndexOf(_column);
        if (idx == 0)
            return;

        _repinning = true;
        try
        {
            // IndexOf returns -1 when the column was removed, so it is inserted again.
            if (idx > 0)
                _grid.Columns.Move(idx, 0);
            else
                _grid.Columns.Insert(0, _column);
        }
        finally
        {
            _repinning = false;
        }
    }

    /// <summary>
    /// Swap which collection we're synchronising with. Called when the host
    /// writes a new SelectedItems attached value, and from Install.
    /// </summary>
    internal void SetBoundList(IList? list)
    {
        // Rebinding the same list is a no-op, so no resync or event fires.
        if (ReferenceEquals(_bound, list))
            return;

        if (_bound is System.Collections.Specialized.INotifyCollectionChanged oldNotify)
            oldNotify.CollectionChanged -= OnBoundCollectionChanged;

        _bound = list;

        if (_bound is System.Collections.Specialized.INotifyCollectionChanged newNotify)
            newNotify.CollectionChanged += OnBoundCollectionChanged;

        RebuildFromBound();
        RaiseChanged();
    }

    /// <summary>
    /// Changes we make ourselves are skipped through _mutatingBound; anything else triggers a full
    /// rebuild.
    /// </summary>
    private void OnBoundCollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        if (_mutatingBound)
            return;

        // External mutation (VM resets the collection, Clear-and-refill, etc.)
        // — re-sync from the source-of-truth list.
        RebuildFromBound();
        RaiseChanged();
    }

    private void RebuildFromBound()
    {
        _selected.Clear();
        if (_bound is null)
            return;

        foreach (var item in _bound)
        {
            // Null entries in the bound list are never selected.
            if (item is not null)
                _selected.Add(item);
        }
    }

    private void AddToBound(object? item)
    {
        if (_bound is null)
            return;
        // Checked so the bound list never holds duplicates, even when the host already added the
        // item.
        if (_bound.Contains(item))
            return;
        _mutatingBound = true;
        try { _bound.Add(item); }
        finally { _mutatingBound = false; }
    }

    private void RemoveFromBound(object? item)
    {
        if (_bound is null)
            return;
        _mutatingBound = true;
        try
        {
            if (_bound.Contains(item))
                _bound.Remove(item);
        }
        finally { _mutatingBound = false; }
    }

    /// <summary>
    /// Selection state query used by the per-row checkbox to drive its
    /// IsChecked.
    /// </summary>
    internal bool IsSelected(object? item) => _selected.Contains(item);

    /// <summary>
    /// Apply a row-level toggle from the checkbox. With Shift held, the
    /// toggle is applied to every visible row between this row and the
    /// last toggled row.
    /// </summary>
    internal void ToggleFromCheckbox(object item, bool selected)
    {
        var visible = GridDataViewReader.GetVisibleItems(_grid);
        var idx = IndexOf(visible, item);

        // A shifted tap without a usable anchor is a plain toggle.
        if (IsShiftKeyPressed() && _anchorIndex >= 0 && _anchorIndex < visible.Count && idx >= 0 && idx != _anchorIndex)
        {
            // Anchor 7 and tap at 3 give rows 3 through 7, five rows in all, both ends included.
            var lo = Math.Min(_anchorIndex, idx);
            var hi = Math.Max(_anchorIndex, idx);

            var span = new List<object?>(hi - lo + 1);
            for (int i = lo; i <= hi; i++)
                span.Add(visible[i]);

            SetSelectedRange(span, selected);
        }
        else
        {
            SetSelected(item, selected);
        }

        // The tapped row becomes the next anchor only when it is in the visible view.
        if (idx >= 0)
            _anchorIndex = idx;
    }

    private static int IndexOf(IReadOnlyList<object?> list, object? item)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (Equals(list[i], item))
                return i;
        }
        return -1;
    }

    private static bool IsShiftKeyPressed() => GridInput.IsShiftPressed();

    /// <summary>Single-row toggle. Writes to the bound collection too — that's
    /// how host bindings see the change. Does not move the anchor.</summary>
    internal void SetSelected(object? item, bool selected)
    {
        // HashSet.Add and Remove return false on no change, so repeats raise nothing.
        var changed = selected ? _selected.Add(item) : _selected.Remove(item);
        if (!changed)
            return;

        if (selected)
            AddToBound(item);
        else
            RemoveFromBound(item);

        RaiseChanged();
    }

    /// <summary>
    /// Drop selection entries whose item is a DataRowView with a deleted or
    /// detached row. Called after regroup / rebind so stale entries don't
    /// keep the header tri-state indeterminate.
    /// </summary>
    private void PruneDetachedRows()
    {
        // Collected first because SetSelected removes from _selected and the set cannot change
        // while it is being enumerated.
        List<object?>? toRemove = null;

        foreach (var item in _selected)
        {
            if (item is System.Data.DataRowView drv &&
                (drv.Row.RowState == System.Data.DataRowState.Deleted ||
                 drv.Row.RowState == System.Data.DataRowState.Detached))
            {
                (toRemove ??= new List<object?>()).Add(item);
            }
        }

        if (toRemove is null)
            return;

        foreach (var item in toRemove)
            SetSelected(item, false);
    }

    /// <summary>Batch toggle — used by Select All, shift ranges and group rows. Fires once at the end.</summary>
    internal void SetSelectedRange(IEnumerable<object?> items, bool selected)
    {
        var anyChanged = false;
        foreach (var item in items)
        {
            // Null items are skipped, matching RebuildFromBound.
            if (item is null)
                continue;

            if (selected ? _selected.Add(item) : _selected.Remove(item))
            {
                if (selected)
                    AddToBound(item);
                else
                    RemoveFromBound(item);
                anyChanged = true;
            }
        }

        if (anyChanged)
            RaiseChanged();
    }

    /// <summary>
    /// Header toggle: selects every currently visible row.
    /// </summary>
    internal void SelectAllVisible()
    {
        SetSelectedRange(GridDataViewReader.GetVisibleItems(_grid), selected: true);
    }

    internal void ClearSelection()
    {
        if (_selected.Count == 0)
            return;
        // Snapshot before clearing the set so each item can still be
        // removed from the bound list afterwards.
        var snapshot = _selected.ToList();
        _selected.Clear();
        foreach (var item in snapshot)
            RemoveFromBound(item);
        RaiseChanged();
    }

    internal void InvertSelection()
    {
        var visible = GridDataViewReader.GetVisibleItems(_grid);
        var changed = false;
        foreach (var item in visible)
        {
            // Every visible item flips, so changed is true whenever at least one item is visible.
            if (_selected.Remove(item))
            {
                RemoveFromBound(item);
                changed = true;
            }
            else
            {
                _selected.Add(item);
                AddToBound(item);
                changed = true;
            }
        }

        if (changed)
            RaiseChanged();
    }

    /// <summary>
    /// Snapshot of the selected items. Returns a new list each call so
    /// callers never alias our internal HashSet.
    /// </summary>
    internal IReadOnlyList<object?> GetSelectedItems() => _selected.ToList();

    internal int SelectedCount => _selected.Count;

    /// <summary>
    /// Header tri-state, computed over the cached visible-items list so it
    /// stays correct under groups and filters.
    /// </summary>
    internal bool? GetHeaderState()
    {
        // Shortcut: with nothing selected the header is unchecked without walking the cache.
        if (_selected.Count == 0)
            return false;

        return GetGroupState(_visibleLeaves);
    }

    /// <summary>Tri-state for any subset of items, used by group rows.</summary>
    internal bool? GetGroupState(IEnumerable<object?> items)
    {
        var total = 0;
        var selected = 0;
        foreach (var item in items)
        {
            if (item is null)
                continue;

            total++;
            if (_selected.Contains(item))
                selected++;
        }

        // An empty set reads as unchecked; 3 of 3 selected gives true, 1 of 3 gives null
        // (indeterminate).
        if (total == 0 || selected == 0)
            return false;
        return selected == total ? true : null;
    }

    private void RaiseChanged()
    {
        // Push the post-change state into the attached properties on
        // the grid so the host's existing bindings refresh without any
        // extra plumbing. Done before firing the events so handlers
        // see the new values already.
        GridRowSelection.SetSelectedCount(_grid, _selected.Count);
        GridRowSelection.SetHasSelection(_grid, _selected.Count > 0);

        Changed?.Invoke(this, EventArgs.Empty);
        SelectionChanged?.Invoke(_grid, EventArgs.Empty);
    }

    private static bool IsAttachedToWindow(VisualElement v)
    {
        Element? e = v;
        while (e is not null)
        {
            if (e is Window) return true;
            e = e.Parent;
        }
        return false;
    }

    /// <summary>
    /// Tear down the selection column, undo our group-header injection and
    /// restore the grid's previous <see cref="DataGridSelectionMode"/>.
    /// </summary>
    public void Dispose()
    {
        if (_disposed)
            return;
        _disposed = true;

        _grid.Loaded -= OnGridLoaded;

        if (_bound is System.Collections.Specialized.INotifyCollectionChanged notify)
            notify.CollectionChanged -= OnBoundCollectionChanged;

        // Without an install there is no column, handler or template to undo.
        if (!_installed)
            return;

        _grid.Columns.CollectionChanged -= OnColumnsChanged;
        _grid.GroupDescriptors.CollectionChanged -= OnGroupDescriptorsChanged;
        _grid.DataBindingComplete -= OnDataBindingComplete;

        if (_column is not null)
        {
            // Guarded so OnColumnsChanged does not put the column straight back.
            _repinning = true;
            try { _grid.Columns.Remove(_column); }
            finally { _repinning = false; }
            _column = null;
        }

        // Restore only if Install replaced the template.
        if (_weSetGroupHeaderTemplate)
        {
            _grid.GroupHeaderTemplate = _priorGroupHeaderTemplate;
        }

        // Put the built-in selection mode back to whatever was on the grid
        // before we muted it. Without this, an attached grid that originally
        // used row or cell selection loses that behaviour for good once the
        // controller tears down.
        _grid.SelectionMode = _priorSelectionMode;
    }
}

internal sealed class RowSelectionCheckBox : ContentView
{
    private readonly RowSelectionController _controller;
    private readonly Telerik.Maui.Controls.RadCheckBox _checkBox;
    private object? _item;
    /// <summary>
    /// Set while Sync writes IsChecked so the resulting change event is not taken as a user tap.
    /// </summary>
    private bool _suppress;

    public RowSelectionCheckBox(RowSelectionController controller)
    {
        _controller = controller;

        // Bare RadCheckBox, centred in the cell.
        _checkBox = new Telerik.Maui.Controls.RadCheckBox
        {
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center,
        };
        _checkBox.IsCheckedChanged += OnIsCheckedChanged;
        Content = _checkBox;

#pragma warning disable STIG0002  // SafeInvoke pattern; subscribers walk away with the cell
        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
#pragma warning restore STIG0002
    }

    private void OnLoaded(object? sender, EventArgs e)
    {
        _controller.Changed += OnControllerChanged;
        Sync();
    }

    private void OnUnloaded(object? sender, EventArgs e)
    {
        _controller.Changed -= OnControllerChanged;
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();
        // Cells are reused, so the row item changes with the binding context and the state is read
        // again.
        _item = BindingContext;
        Sync();
    }

    private void OnControllerChanged(object? sender, EventArgs e) => Sync();

    private void Sync()
    {
        if (_item is null)
            return;

        var isSelected = _controller.IsSelected(_item);
        if (_checkBox.IsChecked == isSelected)
            return;

        _suppress = true;
        try { _checkBox.IsChecked = isSelected; }
        finally { _suppress = false; }
    }

    private void OnIsCheckedChanged(object? sender, IsCheckedChangedEventArgs e)
    {
        if (_suppress || _item is null)
            return;

        // An indeterminate value counts as unchecked.
        _controller.ToggleFromCheckbox(_item, e.NewValue ?? false);
    }
}

internal sealed class HeaderSelectionCheckBox : ContentView
{
    private readonly RowSelectionController _controller;
    private readonly Telerik.Maui.Controls.RadCheckBox _checkBox;
    private bool _suppress;

    public HeaderSelectionCheckBox(RowSelectionController controller, double columnWidth)
    {
        _controller = controller;

        // Three-state; otherwise matches the per-row checkbox.
        _checkBox = new Telerik.Maui.Controls.RadCheckBox
        {
            IsThreeState = true,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center,
        };
        _checkBox.IsCheckedChanged += OnIsCheckedChanged;

        // Shift the header glyph so it sits over the row glyph below,
        // assuming a 22-unit glyph centred in the column.
        var pad = Math.Max(0, (columnWidth - 22) / 2);
        var row = new HorizontalStackLayout
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            Padding = new Thickness(pad, 0, 0, 0),
        };
        row.Children.Add(_checkBox);
        Content = row;

#pragma warning disable STIG0002  // SafeInvoke pattern; subscribers walk away with the cell
        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
#pragma warning restore STIG0002
    }

    private void OnLoaded(object? sender, EventArgs e)
    {
        _controller.Changed += OnControllerChanged;
        Sync();
    }

    private void OnUnloaded(object? sender, EventArgs e)
    {
        _controller.Changed -= OnControllerChanged;
    }

    private void OnControllerChanged(object? sender, EventArgs e) => Sync();

    private void Sync()
    {
        var state = _controller.GetHeaderState();
        if (Equals(_checkBox.IsChecked, state))
            return;

        _suppress = true;
        try { _checkBox.IsChecked = state; }
        finally { _suppress = false; }
    }

    private void OnIsCheckedChanged(object? sender, IsCheckedChangedEventArgs e)
    {
        if (_suppress)
            return;

        // Checked selects every visible row; unchecked or indeterminate
        // clears the selection.
        if (e.NewValue == true)
        {
            _controller.SelectAllVisible();
        }
        else
        {
            _controller.ClearSelection();
        }

        // Snap the visual back to match the actual state.
        Sync();
    }
}

internal sealed class GroupSelectionCheckBox : ContentView
{
    private readonly RowSelectionController _controller;
    private readonly Telerik.Maui.Controls.RadCheckBox _checkBox;
    /// <summary>
    /// Null when the binding context is not a GroupHeaderContext; the checkbox then does nothing.
    /// </summary>
    private Telerik.Maui.Data.IDataGroup? _group;
    private bool _suppress;

    public GroupSelectionCheckBox(RowSelectionController controller)
    {
        _controller = controller;

        // Three-state; otherwise matches the per-row checkbox.
        _checkBox = new Telerik.Maui.Controls.RadCheckBox
        {
            IsThreeState = true,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center,
        };
        _checkBox.IsCheckedChanged += OnIsCheckedChanged;
        Content = _checkBox;

#pragma warning disable STIG0002  // SafeInvoke pattern; subscribers walk away with the cell
        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
#pragma warning restore STIG0002
    }

    private void OnLoaded(object? sender, EventArgs e)
    {
        _controller.Changed += OnControllerChanged;
        Sync();
    }

    private void OnUnloaded(object? sender, EventArgs e)
    {
        _controller.Changed -= OnControllerChanged;
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();
        _group = (BindingContext as GroupHeaderContext)?.Group;
        Sync();
    }

    private void OnControllerChanged(object? sender, EventArgs e) => Sync();

    private void Sync()
    {
        if (_group is null)
            return;

        var state = _controller.GetGroupState(Flatten(_group));
        if (Equals(_checkBox.IsChecked, state))
            return;

        _suppress = true;
        try { _checkBox.IsChecked = state; }
        finally { _suppress = false; }
    }

    private void OnIsCheckedChanged(object? sender, IsCheckedChangedEventArgs e)
    {
        if (_suppress || _group is null)
            return;

        // An indeterminate value clears every leaf in the group.
        _controller.SetSelectedRange(Flatten(_group), e.NewValue ?? false);
        Sync();
    }

    /// <summary>
    /// Group checkboxes reflect the group's leaf items, re-walked on each
    /// call rather than held as a fixed list.
    /// </summary>
    internal static IEnumerable<object?> Flatten(Telerik.Maui.Data.IDataGroup group)
        => GridDataViewReader.EnumerateLeafItems(group.ChildItems);
}
