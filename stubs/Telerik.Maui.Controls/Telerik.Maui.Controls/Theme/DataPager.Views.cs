// Stand-in for Telerik UI for MAUI (not served here): theme-only types of Telerik.Maui.Controls.DataPager that the theme dictionaries style, bind and template; no behaviour.
using Telerik.Maui.Controls;
namespace Telerik.Maui.Controls.DataPager;

public enum DataPagerItemType { FirstPage, LastPage, NavigationComboBox, NextPage, PreviousPage }

/// <summary>
/// This stub adds only TextColor on top of the base button, so it adds no paging behaviour of its
/// own.
/// </summary>
public class DataPagerButton : RadButtonBase
{
    public static readonly BindableProperty TextColorProperty = Bp.Of<DataPagerButton, Color?>(nameof(TextColor));
    public Color? TextColor { get => (Color?)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
}

public class DataPagerNavigationView : ContentView
{
    public static readonly BindableProperty ComboBoxStyleProperty = Bp.Of<DataPagerNavigationView, Style?>(nameof(ComboBoxStyle));
    public Style? ComboBoxStyle { get => (Style?)GetValue(ComboBoxStyleProperty); set => SetValue(ComboBoxStyleProperty, value); }
    public static readonly BindableProperty DataPagerProperty = Bp.Of<DataPagerNavigationView, object?>(nameof(DataPager));
    public object? DataPager { get => GetValue(DataPagerProperty); set => SetValue(DataPagerProperty, value); }
    public static readonly BindableProperty LabelsStyleProperty = Bp.Of<DataPagerNavigationView, Style?>(nameof(LabelsStyle));
    public Style? LabelsStyle { get => (Style?)GetValue(LabelsStyleProperty); set => SetValue(LabelsStyleProperty, value); }
}

/// <summary>
/// This stub draws no page buttons and nothing in it reads PageIndex, whereas the Telerik view
/// shows a numeric button for each visible page.
/// </summary>
public class DataPagerNumericButtonsView : ContentView
{
    public static readonly BindableProperty ItemSpacingProperty = Bp.Of<DataPagerNumericButtonsView, double>(nameof(ItemSpacing));
    public double ItemSpacing { get => (double)GetValue(ItemSpacingProperty); set => SetValue(ItemSpacingProperty, value); }
    public static readonly BindableProperty NumericButtonsStyleProperty = Bp.Of<DataPagerNumericButtonsView, Style?>("NumericButtonsStyle");
    public static readonly BindableProperty PageIndexProperty = Bp.Of<DataPagerNumericButtonsView, int>(nameof(PageIndex));
    public int PageIndex { get => (int)GetValue(PageIndexProperty); set => SetValue(PageIndexProperty, value); }
}

public class DataPagerPageSizesView : ContentView
{
    public static readonly BindableProperty ComboBoxStyleProperty = Bp.Of<DataPagerPageSizesView, Style?>(nameof(ComboBoxStyle));
    public Style? ComboBoxStyle { get => (Style?)GetValue(ComboBoxStyleProperty); set => SetValue(ComboBoxStyleProperty, value); }
    public static readonly BindableProperty DataPagerProperty = Bp.Of<DataPagerPageSizesView, object?>(nameof(DataPager));
    public object? DataPager { get => GetValue(DataPagerProperty); set => SetValue(DataPagerProperty, value); }
    public static readonly BindableProperty LabelStyleProperty = Bp.Of<DataPagerPageSizesView, Style?>(nameof(LabelStyle));
    public Style? LabelStyle { get => (Style?)GetValue(LabelStyleProperty); set => SetValue(LabelStyleProperty, value); }
}
