// Stand-in for Telerik UI for MAUI (not served here): the theme-only layouts and item hosts that place the views
// the theme code hands them.
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Telerik.Maui.Controls;

namespace Telerik.Maui.Controls.DataControls
{
    /// <summary>Shows one ItemTemplate view per item of ItemsSource (MAUI's BindableLayout over a vertical stack); the template may be a selector.</summary>
    public class NonVirtualizedItemsControl : VerticalStackLayout
    {
        public static readonly BindableProperty ItemsSourceProperty = Bp.Of<NonVirtualizedItemsControl, IEnumerable?>(nameof(ItemsSource),
            changed: (b, _, n) => BindableLayout.SetItemsSource(b, (IEnumerable?)n));
        public static readonly BindableProperty ItemTemplateProperty = Bp.Of<NonVirtualizedItemsControl, DataTemplate?>(nameof(ItemTemplate),
            changed: (b, _, n) => { if (n is DataTemplateSelector s) BindableLayout.SetItemTemplateSelector(b, s); else BindableLayout.SetItemTemplate(b, (DataTemplate?)n); });
        /// <summary>
        /// No tap handling exists in this stub, so the command is stored but never invoked, and
        /// SelectionMode is likewise never read.
        /// </summary>
        public static readonly BindableProperty ItemTappedCommandProperty = Bp.Of<NonVirtualizedItemsControl, ICommand?>("ItemTappedCommand");
        public static readonly BindableProperty SelectionModeProperty = Bp.Of<NonVirtualizedItemsControl, object?>(nameof(SelectionMode));

        public IEnumerable? ItemsSource { get => (IEnumerable?)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate? ItemTemplate { get => (DataTemplate?)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public object? SelectionMode { get => GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public DataTemplate? ItemsLayoutTemplate { get; set; }
    }
}

namespace Telerik.Maui.Controls.NavigationView
{
    /// <summary>Header on top, pane on the left, content on the right; the overlay covers the whole layout.</summary>
    public class NavigationViewLayout : Grid
    {
        public static readonly BindableProperty HeaderProperty = Bp.Of<NavigationViewLayout, View?>(nameof(Header), changed: (b, o, n) => ((NavigationViewLayout)b).Place((View?)o, (View?)n, 0, 0, 2, 1));
        public static readonly BindableProperty PaneProperty = Bp.Of<NavigationViewLayout, View?>("Pane", changed: (b, o, n) => ((NavigationViewLayout)b).Place((View?)o, (View?)n, 1, 0, 1, 1));
        public static readonly BindableProperty ContentProperty = Bp.Of<NavigationViewLayout, View?>(nameof(Content), changed: (b, o, n) => ((NavigationViewLayout)b).Place((View?)o, (View?)n, 1, 1, 1, 1));
        public static readonly BindableProperty OverlayProperty = Bp.Of<NavigationViewLayout, View?>(nameof(Overlay), changed: (b, o, n) => ((NavigationViewLayout)b).Place((View?)o, (View?)n, 0, 0, 2, 2));
        /// <summary>
        /// Nothing in this stub reads DisplayMode or CompactPaneWidth, so the pane column is always
        /// Auto and takes the width of whatever pane view is placed there. In Telerik's navigation
        /// view, the display mode decides whether the pane is shown expanded, compact or hidden.
        /// </summary>
        public static readonly BindableProperty CompactPaneWidthProperty = Bp.Of<NavigationViewLayout, double>(nameof(CompactPaneWidth));
        public static readonly BindableProperty DisplayModeProperty = Bp.Of<NavigationViewLayout, object?>(nameof(DisplayMode));

        public NavigationViewLayout()
        {
            RowDefinitions = [new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Star)];
            ColumnDefinitions = [new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star)];
        }

        public View? Header { get => (View?)GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public View? Content { get => (View?)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public View? Overlay { get => (View?)GetValue(OverlayProperty); set => SetValue(OverlayProperty, value); }
        public double CompactPaneWidth { get => (double)GetValue(CompactPaneWidthProperty); set => SetValue(CompactPaneWidthProperty, value); }
        public object? DisplayMode { get => GetValue(DisplayModeProperty); set => SetValue(DisplayModeProperty, value); }

        void Place(View? old, View? view, int row, int column, int columnSpan, int rowSpan)
        {
            if (old is not null) Children.Remove(old);
            if (view is null) return;
            BindableObject b = view;
            SetRow(b, row); SetColumn(b, column); SetColumnSpan(b, columnSpan); SetRowSpan(b, rowSpan);
            Children.Add(view);
        }
    }
}

namespace Telerik.Maui.Controls.DataPager
{
    /// <summary>The pager's row of parts (buttons, numeric buttons, combo box, page sizes), shown side by side.</summary>
    public class DataPagerContent : ContentView
    {
        /// <summary>
        /// None of AdaptiveDisplayModes, DisplayMode, EllipsisMode, ItemType or the numeric button
        /// counts is read in this stub, so every view in Items is shown side by side. In Telerik's
        /// data pager, these values choose which parts appear and how many page buttons show.
        /// </summary>
        public static readonly BindableProperty AdaptiveDisplayModesProperty = Bp.Of<DataPagerContent, object?>(nameof(AdaptiveDisplayModes));
        public static readonly BindableProperty DisplayModeProperty = Bp.Of<DataPagerContent, object?>(nameof(DisplayMode));
        public static readonly BindableProperty EllipsisModeProperty = Bp.Of<DataPagerContent, object?>(nameof(EllipsisMode));
        public static readonly BindableProperty ItemSpacingProperty = Bp.Of<DataPagerContent, double>(nameof(ItemSpacing),
            changed: (b, _, n) => ((DataPagerContent)b)._row.Spacing = (double)n);
        public static readonly BindableProperty ItemTypeProperty = Bp.Of<DataPagerContent, DataPagerItemType>(nameof(ItemType));
        public static readonly BindableProperty MaxNumericButtonsCountProperty = Bp.Of<DataPagerContent, int>(nameof(MaxNumericButtonsCount));
        public static readonly BindableProperty MinNumericButtonsCountProperty = Bp.Of<DataPagerContent, int>(nameof(MinNumericButtonsCount));
        public static readonly BindableProperty PageCountProperty = Bp.Of<DataPagerContent, int>(nameof(PageCount));
        public static readonly BindableProperty PageIndexProperty = Bp.Of<DataPagerContent, int>(nameof(PageIndex));

        readonly HorizontalStackLayout _row = new();

        public DataPagerContent()
        {
            var items = new ObservableCollection<View>();
            items.CollectionChanged += (_, _) => { _row.Clear(); foreach (var v in items) _row.Add(v); };
            Items = items;
            Content = _row;
        }

        public IList<View> Items { get; }
        public object? AdaptiveDisplayModes { get => GetValue(AdaptiveDisplayModesProperty); set => SetValue(AdaptiveDisplayModesProperty, value); }
        public object? DisplayMode { get => GetValue(DisplayModeProperty); set => SetValue(DisplayModeProperty, value); }
        public object? EllipsisMode { get => GetValue(EllipsisModeProperty); set => SetValue(EllipsisModeProperty, value); }
        public double ItemSpacing { get => (double)GetValue(ItemSpacingProperty); set => SetValue(ItemSpacingProperty, value); }
        public DataPagerItemType ItemType { get => (DataPagerItemType)GetValue(ItemTypeProperty); set => SetValue(ItemTypeProperty, value); }
        public int MaxNumericButtonsCount { get => (int)GetValue(MaxNumericButtonsCountProperty); set => SetValue(MaxNumericButtonsCountProperty, value); }
        public int MinNumericButtonsCount { get => (int)GetValue(MinNumericButtonsCountProperty); set => SetValue(MinNumericButtonsCountProperty, value); }
        public int PageCount { get => (int)GetValue(PageCountProperty); set => SetValue(PageCountProperty, value); }
        public int PageIndex { get => (int)GetValue(PageIndexProperty); set => SetValue(PageIndexProperty, value); }
    }
}

namespace Telerik.Maui.Controls.RichTextEditor
{
    /// <summary>Marks the rich text editor namespace, which the theme code imports; nothing in it is used.</summary>
    internal static class RichTextEditorNamespace { }
}
