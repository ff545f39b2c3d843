// Stand-in for Telerik UI for MAUI (not served here): theme-only types of Telerik.Maui.Controls.PdfViewer that the theme dictionaries style, bind and template; no behaviour.
using Telerik.Maui.Controls;
namespace Telerik.Maui.Controls.PdfViewer;

public enum PdfViewerSelectionMenuArrowPosition { Top, Bottom }

public class PdfViewerNavigateToNextSearchResultToolbarItem : ButtonToolbarItem
{
    protected override ToolbarItemView CreateViewCore() => new PdfViewerNavigateToNextSearchResultToolbarItemView();
}

public class PdfViewerNavigateToNextSearchResultToolbarItemView : ButtonToolbarItemView
{
}

public class PdfViewerNavigateToPreviousSearchResultToolbarItem : ButtonToolbarItem
{
    protected override ToolbarItemView CreateViewCore() => new PdfViewerNavigateToPreviousSearchResultToolbarItemView();
}

public class PdfViewerNavigateToPreviousSearchResultToolbarItemView : ButtonToolbarItemView
{
}

public class PdfViewerSearchBusyIndicatorToolbarItem : ToolbarItem
{
    public static readonly BindableProperty IsBusyProperty = Bp.Of<PdfViewerSearchBusyIndicatorToolbarItem, bool>(nameof(IsBusy));
    public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }
    protected override ToolbarItemView CreateViewCore() => new PdfViewerSearchBusyIndicatorToolbarItemView();
}

public class PdfViewerSearchBusyIndicatorToolbarItemView : BusyIndicatorToolbarItemView
{
    public static readonly BindableProperty BusyIndicatorStyleProperty = Bp.Of<PdfViewerSearchBusyIndicatorToolbarItemView, Style?>(nameof(BusyIndicatorStyle));
    public Style? BusyIndicatorStyle { get => (Style?)GetValue(BusyIndicatorStyleProperty); set => SetValue(BusyIndicatorStyleProperty, value); }
}

public class PdfViewerSearchContentView : ContentView
{
    public static readonly BindableProperty BusyIndicatorToolbarItemStyleProperty = Bp.Of<PdfViewerSearchContentView, Style?>(nameof(BusyIndicatorToolbarItemStyle));
    public Style? BusyIndicatorToolbarItemStyle { get => (Style?)GetValue(BusyIndicatorToolbarItemStyleProperty); set => SetValue(BusyIndicatorToolbarItemStyleProperty, value); }
    public static readonly BindableProperty CloseButtonToolbarItemStyleProperty = Bp.Of<PdfViewerSearchContentView, Style?>(nameof(CloseButtonToolbarItemStyle));
    public Style? CloseButtonToolbarItemStyle { get => (Style?)GetValue(CloseButtonToolbarItemStyleProperty); set => SetValue(CloseButtonToolbarItemStyleProperty, value); }
    public static readonly BindableProperty NextSearchResultToolbarItemStyleProperty = Bp.Of<PdfViewerSearchContentView, Style?>(nameof(NextSearchResultToolbarItemStyle));
    public Style? NextSearchResultToolbarItemStyle { get => (Style?)GetValue(NextSearchResultToolbarItemStyleProperty); set => SetValue(NextSearchResultToolbarItemStyleProperty, value); }
    public static readonly BindableProperty PreviousSearchResultToolbarItemStyleProperty = Bp.Of<PdfViewerSearchContentView, Style?>(nameof(PreviousSearchResultToolbarItemStyle));
    public Style? PreviousSearchResultToolbarItemStyle { get => (Style?)GetValue(PreviousSearchResultToolbarItemStyleProperty); set => SetValue(PreviousSearchResultToolbarItemStyleProperty, value); }
    public static readonly BindableProperty SearchEntryToolbarItemStyleProperty = Bp.Of<PdfViewerSearchContentView, Style?>(nameof(SearchEntryToolbarItemStyle));
    public Style? SearchEntryToolbarItemStyle { get => (Style?)GetValue(SearchEntryToolbarItemStyleProperty); set => SetValue(SearchEntryToolbarItemStyleProperty, value); }
    public static readonly BindableProperty SearchResultsLabelToolbarItemStyleProperty = Bp.Of<PdfViewerSearchContentView, Style?>(nameof(SearchResultsLabelToolbarItemStyle));
    public Style? SearchResultsLabelToolbarItemStyle { get => (Style?)GetValue(SearchResultsLabelToolbarItemStyleProperty); set => SetValue(SearchResultsLabelToolbarItemStyleProperty, value); }
}

public class PdfViewerSearchEntryToolbarItem : LabelToolbarItem
{
    protected override ToolbarItemView CreateViewCore() => new PdfViewerSearchEntryToolbarItemView();
}

public class PdfViewerSearchEntryToolbarItemView : ToolbarItemView
{
    public static readonly BindableProperty EntryStyleProperty = Bp.Of<PdfViewerSearchEntryToolbarItemView, Style?>(nameof(EntryStyle));
    public Style? EntryStyle { get => (Style?)GetValue(EntryStyleProperty); set => SetValue(EntryStyleProperty, value); }
}

/// <summary>
/// Both fills are only stored in this stub and paint nothing. In Telerik's PDF viewer, they colour
/// the highlighted search matches, with the main fill marking the current match.
/// </summary>
public class PdfViewerSearchSettings : BindableObject
{
    public static readonly BindableProperty MainSearchResultFillProperty = Bp.Of<PdfViewerSearchSettings, Brush?>(nameof(MainSearchResultFill));
    public Brush? MainSearchResultFill { get => (Brush?)GetValue(MainSearchResultFillProperty); set => SetValue(MainSearchResultFillProperty, value); }
    public static readonly BindableProperty SearchResultsFillProperty = Bp.Of<PdfViewerSearchSettings, Brush?>(nameof(SearchResultsFill));
    public Brush? SearchResultsFill { get => (Brush?)GetValue(SearchResultsFillProperty); set => SetValue(SearchResultsFillProperty, value); }
}

public class PdfViewerSearchToast : ContentView
{
    public static readonly BindableProperty FillProperty = Bp.Of<PdfViewerSearchToast, Brush?>(nameof(Fill));
    public Brush? Fill { get => (Brush?)GetValue(FillProperty); set => SetValue(FillProperty, value); }
    public static readonly BindableProperty TextColorProperty = Bp.Of<PdfViewerSearchToast, Color?>(nameof(TextColor));
    public Color? TextColor { get => (Color?)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
}

public class PdfViewerSelectionMenuButtonToolbarItemView : ButtonToolbarItemView
{
    public static readonly BindableProperty HorizontalTextAlignmentProperty = Bp.Of<PdfViewerSelectionMenuButtonToolbarItemView, TextAlignment>(nameof(HorizontalTextAlignment));
    public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
}

public class PdfViewerSelectionMenuToolbar : RadToolbar
{
    public static readonly BindableProperty MenuItemsProperty = Bp.Of<PdfViewerSelectionMenuToolbar, System.Collections.IEnumerable?>(nameof(MenuItems));
    public System.Collections.IEnumerable? MenuItems { get => (System.Collections.IEnumerable?)GetValue(MenuItemsProperty); set => SetValue(MenuItemsProperty, value); }
    public static readonly BindableProperty OrientationProperty = Bp.Of<PdfViewerSelectionMenuToolbar, Telerik.Maui.Orientation>(nameof(Orientation));
    public Telerik.Maui.Orientation Orientation { get => (Telerik.Maui.Orientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
}

/// <summary>
/// PdfViewer is a plain object in this stub and nothing reads it, so the toolbar is not linked to
/// any viewer. In Telerik, this property points at the RadPdfViewer whose commands the toolbar
/// items run.
/// </summary>
public class RadPdfViewerToolbar : RadToolbar
{
    public static readonly BindableProperty PdfViewerProperty = Bp.Of<RadPdfViewerToolbar, object?>(nameof(PdfViewer));
    public object? PdfViewer { get => GetValue(PdfViewerProperty); set => SetValue(PdfViewerProperty, value); }
}
