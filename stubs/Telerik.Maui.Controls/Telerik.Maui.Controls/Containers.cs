// Stand-in for Telerik UI for MAUI (not served here): busy indicator, expander, tab view, segmented control, items control.
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Telerik.Maui.Controls;

/// <summary>Busy indicator: IsBusy is the state the host shows.</summary>
public class RadBusyIndicator : ContentView
{
    public static readonly BindableProperty IsBusyProperty = Bp.Of<RadBusyIndicator, bool>(nameof(IsBusy));
    public static readonly BindableProperty AnimationContentColorProperty = Bp.Of<RadBusyIndicator, Color?>(nameof(AnimationContentColor));

    /// <summary>
    /// IsBusy changes nothing on screen in this stub, unlike Telerik's indicator, which shows its
    /// busy animation while it is true.
    /// </summary>
    public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }
    public Color? AnimationContentColor { get => (Color?)GetValue(AnimationContentColorProperty); set => SetValue(AnimationContentColorProperty, value); }
    public double AnimationContentWidthRequest { get; set; }
    public double AnimationContentHeightRequest { get; set; }
    public string? AnimationType { get; set; }
}

/// <summary>Expander: a header over content that is shown while IsExpanded; a tap on the header toggles it.</summary>
public class RadExpander : ContentView
{
    public static readonly BindableProperty HeaderProperty = Bp.Of<RadExpander, View?>(nameof(Header));
    public static readonly BindableProperty IsExpandedProperty = Bp.Of<RadExpander, bool>(nameof(IsExpanded), false, BindingMode.TwoWay);
    public static readonly BindableProperty HeaderStyleProperty = Bp.Of<RadExpander, Style?>(nameof(HeaderStyle));

    public RadExpander() => ControlTemplate = new ControlTemplate(() =>
    {
        var header = new ContentView();
        header.SetBinding(ContentView.ContentProperty, new Binding(nameof(Header), source: this));
        header.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => IsExpanded = !IsExpanded) });
        var content = new ContentPresenter();
        content.SetBinding(IsVisibleProperty, new Binding(nameof(IsExpanded), source: this));
        return new VerticalStackLayout { Children = { header, content } };
    });

    public View? Header { get => (View?)GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
    public bool IsExpanded { get => (bool)GetValue(IsExpandedProperty); set => SetValue(IsExpandedProperty, value); }
    public Style? HeaderStyle { get => (Style?)GetValue(HeaderStyleProperty); set => SetValue(HeaderStyleProperty, value); }
}

public enum TabViewHeaderPosition { Top, Bottom, Left, Right }

/// <summary>One tab: its header text and content; IsSelected is set by the owning RadTabView.</summary>
public class TabViewItem : ContentView
{
    public static readonly BindableProperty HeaderTextProperty = Bp.Of<TabViewItem, string?>(nameof(HeaderText));
    public static readonly BindableProperty IsSelectedProperty = Bp.Of<TabViewItem, bool>(nameof(IsSelected));

    public string? HeaderText { get => (string?)GetValue(HeaderTextProperty); set => SetValue(HeaderTextProperty, value); }
    public bool IsSelected { get => (bool)GetValue(IsSelectedProperty); set => SetValue(IsSelectedProperty, value); }
}

/// <summary>
/// Tab host: a row of header buttons (or, with HeaderItemTemplate, templated TabViewHeaderItems) over the items;
/// a tap on a header selects its item; only the selected item is shown.
/// SelectedItem and SelectedIndex follow each other and raise SelectionChanged.
/// </summary>
[ContentProperty(nameof(Items))]
public class RadTabView : ContentView
{
    public static readonly BindableProperty SelectedItemProperty = Bp.Of<RadTabView, TabViewItem?>(nameof(SelectedItem), null, BindingMode.TwoWay,
        (b, o, n) => ((RadTabView)b).OnSelectedItemChanged());
    public static readonly BindableProperty SelectedIndexProperty = Bp.Of<RadTabView, int>(nameof(SelectedIndex), -1, BindingMode.TwoWay,
        (b, o, n) => ((RadTabView)b).OnSelectedIndexChanged((int)n));
    public static readonly BindableProperty ActualHeaderPositionProperty = Bp.Of<RadTabView, TabViewHeaderPosition>(nameof(ActualHeaderPosition));
    /// <summary>
    /// These styles and templates, apart from HeaderItemTemplate, are only stored in this stub, and
    /// IsHeaderOverlaid is too, unlike Telerik's tab view, which applies them to its header and
    /// content.
    /// </summary>
    public static readonly BindableProperty ContentStyleProperty = Bp.Of<RadTabView, Style?>(nameof(ContentStyle));
    public static readonly BindableProperty HeaderStyleProperty = Bp.Of<RadTabView, Style?>(nameof(HeaderStyle));
    public static readonly BindableProperty HeaderItemStyleProperty = Bp.Of<RadTabView, Style?>(nameof(HeaderItemStyle));
    public static readonly BindableProperty HeaderTemplateProperty = Bp.Of<RadTabView, ControlTemplate?>(nameof(HeaderTemplate));
    public static readonly BindableProperty HeaderItemTemplateProperty = Bp.Of<RadTabView, ControlTemplate?>(nameof(HeaderItemTemplate), null, BindingMode.OneWay,
        (b, o, n) => ((RadTabView)b).BuildHeaders());
    public static readonly BindableProperty ContentTemplateProperty = Bp.Of<RadTabView, ControlTemplate?>(nameof(ContentTemplate));
    public static readonly BindableProperty IsHeaderOverlaidProperty = Bp.Of<RadTabView, bool>(nameof(IsHeaderOverlaid));

    readonly HorizontalStackLayout _headers = new();
    readonly Grid _body = new();

    public RadTabView()
    {
        Items.CollectionChanged += OnItemsChanged;
        Content = new VerticalStackLayout { Children = { _headers, _body } };
    }

    public ObservableCollection<TabViewItem> Items { get; } = new();
    public TabViewItem? SelectedItem { get => (TabViewItem?)GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
    public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
    /// <summary>
    /// Nothing here ever sets ActualHeaderPosition, so it stays Top and the headers always sit
    /// above the items, unlike Telerik's tab view, where it follows HeaderPosition.
    /// </summary>
    public TabViewHeaderPosition ActualHeaderPosition => (TabViewHeaderPosition)GetValue(ActualHeaderPositionProperty);
    public Style? ContentStyle { get => (Style?)GetValue(ContentStyleProperty); set => SetValue(ContentStyleProperty, value); }
    public Style? HeaderStyle { get => (Style?)GetValue(HeaderStyleProperty); set => SetValue(HeaderStyleProperty, value); }
    public Style? HeaderItemStyle { get => (Style?)GetValue(HeaderItemStyleProperty); set => SetValue(HeaderItemStyleProperty, value); }
    public ControlTemplate? HeaderTemplate { get => (ControlTemplate?)GetValue(HeaderTemplateProperty); set => SetValue(HeaderTemplateProperty, value); }
    public ControlTemplate? HeaderItemTemplate { get => (ControlTemplate?)GetValue(HeaderItemTemplateProperty); set => SetValue(HeaderItemTemplateProperty, value); }
    public ControlTemplate? ContentTemplate { get => (ControlTemplate?)GetValue(ContentTemplateProperty); set => SetValue(ContentTemplateProperty, value); }
    public bool IsHeaderOverlaid { get => (bool)GetValue(IsHeaderOverlaidProperty); set => SetValue(IsHeaderOverlaidProperty, value); }
    public double HeaderSpacing { get => _headers.Spacing; set => _headers.Spacing = value; }
    public Thickness BorderThickness { get; set; }

    public event EventHandler? SelectionChanged;

    void OnItemsChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        BuildHeaders();
        foreach (var wrapper in _body.Children.OfType<ContentView>()) wrapper.Content = null;
        _body.Children.Clear();
        // The wrapper hides unselected tabs, leaving the item's own IsVisible to its bindings.
        foreach (var item in Items) _body.Children.Add(new ContentView { Content = item, IsVisible = false });
        // A SelectedIndex set before its item arrived selects that item once it is there.
        if (SelectedItem is not null && Items.Contains(SelectedItem)) OnSelectedItemChanged();
        else if (SelectedIndex < Items.Count) SelectedItem = SelectedIndex >= 0 ? Items[SelectedIndex] : Items.FirstOrDefault();
    }

    void BuildHeaders()
    {
        _headers.Children.Clear();
        foreach (var item in Items)
        {
            View header;
            if (HeaderItemTemplate is null)
            {
                var button = new Button();
                button.SetBinding(Button.TextProperty, nameof(TabViewItem.HeaderText));
                button.Clicked += (_, _) => SelectedItem = item;
                header = button;
            }
            else
            {
                header = new TabViewHeaderItem { ControlTemplate = HeaderItemTemplate };
                header.SetBinding(TabViewHeaderItem.TextProperty, nameof(TabViewItem.HeaderText));
                header.SetBinding(TabViewHeaderItem.IsSelectedProperty, nameof(TabViewItem.IsSelected));
                header.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => SelectedItem = item) });
            }
            header.BindingContext = item;
            header.SetBinding(IsVisibleProperty, nameof(IsVisible));
            _headers.Children.Add(header);
        }
    }

    void OnSelectedItemChanged()
    {
        foreach (var item in Items)
        {
            item.IsSelected = ReferenceEquals(item, SelectedItem);
            if (item.Parent is ContentView wrapper) wrapper.IsVisible = item.IsSelected;
        }
        SelectedIndex = SelectedItem is null ? -1 : Items.IndexOf(SelectedItem);
        SelectionChanged?.Invoke(this, EventArgs.Empty);
    }

    void OnSelectedIndexChanged(int index)
    {
        if (index >= 0 && index < Items.Count) SelectedItem = Items[index];
    }
}

/// <summary>Row of mutually exclusive segments over ItemsSource; SelectedIndex/SelectedItem raise SelectionChanged.</summary>
public class RadSegmentedControl : ContentView
{
    public static readonly BindableProperty ItemsSourceProperty = Bp.Of<RadSegmentedControl, IEnumerable?>(nameof(ItemsSource), null, BindingMode.OneWay,
        (b, o, n) => ((RadSegmentedControl)b).OnSelectedIndexChanged());
    public static readonly BindableProperty SelectedIndexProperty = Bp.Of<RadSegmentedControl, int>(nameof(SelectedIndex), -1, BindingMode.TwoWay,
        (b, o, n) => ((RadSegmentedControl)b).OnSelectedIndexChanged());
    public static readonly BindableProperty SelectedItemProperty = Bp.Of<RadSegmentedControl, object?>(nameof(SelectedItem), null, BindingMode.TwoWay,
        (b, o, n) => ((RadSegmentedControl)b).OnSelectedItemChanged());
    public static readonly BindableProperty BorderColorProperty = Bp.Of<RadSegmentedControl, Color?>(nameof(BorderColor));
    public static readonly BindableProperty CornerRadiusProperty = Bp.Of<RadSegmentedControl, CornerRadius>(nameof(CornerRadius));
    public static readonly BindableProperty SelectionIndicatorStyleProperty = Bp.Of<RadSegmentedControl, Style?>(nameof(SelectionIndicatorStyle));
    public static readonly BindableProperty SeparatorStyleProperty = Bp.Of<RadSegmentedControl, Style?>(nameof(SeparatorStyle));

    /// <summary>
    /// No segments are drawn and a tap selects nothing in this stub, unlike Telerik's control,
    /// which shows one segment per item; the selection changes only through SelectedIndex or
    /// SelectedItem.
    /// </summary>
    public IEnumerable? ItemsSource { get => (IEnumerable?)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
    public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
    public object? SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
    public Color? BorderColor { get => (Color?)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
    public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    public Style? SelectionIndicatorStyle { get => (Style?)GetValue(SelectionIndicatorStyleProperty); set => SetValue(SelectionIndicatorStyleProperty, value); }
    public Style? SeparatorStyle { get => (Style?)GetValue(SeparatorStyleProperty); set => SetValue(SeparatorStyleProperty, value); }

    public event EventHandler? SelectionChanged;

    /// <summary>The segments of ItemsSource as a list.</summary>
    public List<object?> Items => ItemsSource?.Cast<object?>().ToList() ?? new List<object?>();

    bool _syncing;

    void OnSelectedIndexChanged()
    {
        if (_syncing) return;
        var items = Items;
        _syncing = true;
        try { SelectedItem = SelectedIndex >= 0 && SelectedIndex < items.Count ? items[SelectedIndex] : null; }
        finally { _syncing = false; }
        SelectionChanged?.Invoke(this, EventArgs.Empty);
    }

    void OnSelectedItemChanged()
    {
        if (_syncing) return;
        _syncing = true;
        try { SelectedIndex = SelectedItem is null ? -1 : Items.IndexOf(SelectedItem); }
        finally { _syncing = false; }
        SelectionChanged?.Invoke(this, EventArgs.Empty);
    }
}

/// <summary>Items host: one view per item of ItemsSource, made from ItemTemplate, kept in step with the source.</summary>
public class RadItemsControl : ContentView
{
    public static readonly BindableProperty ItemsSourceProperty = Bp.Of<RadItemsControl, IEnumerable?>(nameof(ItemsSource), null, BindingMode.OneWay,
        (b, o, n) => ((RadItemsControl)b).OnItemsSourceChanged(o as INotifyCollectionChanged, n as INotifyCollectionChanged));
    public static readonly BindableProperty ItemTemplateProperty = Bp.Of<RadItemsControl, DataTemplate?>(nameof(ItemTemplate), null, BindingMode.OneWay,
        (b, o, n) => ((RadItemsControl)b).Rebuild());

    readonly VerticalStackLayout _panel = new();

    public RadItemsControl() => Content = _panel;

    public IEnumerable? ItemsSource { get => (IEnumerable?)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
    public DataTemplate? ItemTemplate { get => (DataTemplate?)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }

    void OnItemsSourceChanged(INotifyCollectionChanged? oldSource, INotifyCollectionChanged? newSource)
    {
        if (oldSource is not null) oldSource.CollectionChanged -= OnSourceCollectionChanged;
        if (newSource is not null) newSource.CollectionChanged += OnSourceCollectionChanged;
        Rebuild();
    }

    void OnSourceCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e) => Rebuild();

    void Rebuild()
    {
        _panel.Children.Clear();
        if (ItemsSource is null) return;
        foreach (var item in ItemsSource)
        {
            var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
            var view = template?.CreateContent() as View ?? new Label { Text = item?.ToString() };
            var container = new DataControls.NonVirtualizedItemsControlItemContainer { Content = view, BindingContext = item };
            _panel.Children.Add(container);
        }
    }
}
