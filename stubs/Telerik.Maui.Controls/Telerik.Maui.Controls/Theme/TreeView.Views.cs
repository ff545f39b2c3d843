// Stand-in for Telerik UI for MAUI (not served here): theme-only types of Telerik.Maui.Controls.TreeView that the theme dictionaries style, bind and template; no behaviour.
using Telerik.Maui.Controls;
namespace Telerik.Maui.Controls.TreeView;

public class TreeViewItemBusyIndicator : ContentView
{
    public static readonly BindableProperty AnimationContentColorProperty = Bp.Of<TreeViewItemBusyIndicator, Color?>(nameof(AnimationContentColor));
    public Color? AnimationContentColor { get => (Color?)GetValue(AnimationContentColorProperty); set => SetValue(AnimationContentColorProperty, value); }
    public static readonly BindableProperty IsBusyProperty = Bp.Of<TreeViewItemBusyIndicator, bool>(nameof(IsBusy));
    public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }
}

public class TreeViewItemCheckBox : RadCheckBox
{
    public static readonly BindableProperty IsAnimatedProperty = Bp.Of<TreeViewItemCheckBox, bool>(nameof(IsAnimated));
    public bool IsAnimated { get => (bool)GetValue(IsAnimatedProperty); set => SetValue(IsAnimatedProperty, value); }
}

public class TreeViewItemExpandButton : ContentView
{
    public static readonly BindableProperty BorderColorProperty = Bp.Of<TreeViewItemExpandButton, Color?>(nameof(BorderColor));
    public Color? BorderColor { get => (Color?)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
    public static readonly BindableProperty BorderThicknessProperty = Bp.Of<TreeViewItemExpandButton, Thickness>(nameof(BorderThickness));
    public Thickness BorderThickness { get => (Thickness)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
    public static readonly BindableProperty BorderWidthProperty = Bp.Of<TreeViewItemExpandButton, double>(nameof(BorderWidth));
    public double BorderWidth { get => (double)GetValue(BorderWidthProperty); set => SetValue(BorderWidthProperty, value); }
    public static readonly BindableProperty CommandProperty = Bp.Of<TreeViewItemExpandButton, System.Windows.Input.ICommand?>(nameof(Command));
    public System.Windows.Input.ICommand? Command { get => (System.Windows.Input.ICommand?)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
    public static readonly BindableProperty CornerRadiusProperty = Bp.Of<TreeViewItemExpandButton, CornerRadius>(nameof(CornerRadius));
    public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    public static readonly BindableProperty FontFamilyProperty = Bp.Of<TreeViewItemExpandButton, string?>(nameof(FontFamily));
    public string? FontFamily { get => (string?)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
    public static readonly BindableProperty FontSizeProperty = Bp.Of<TreeViewItemExpandButton, double>(nameof(FontSize));
    public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
    public static readonly BindableProperty IsExpandedProperty = Bp.Of<TreeViewItemExpandButton, bool>(nameof(IsExpanded));
    public bool IsExpanded { get => (bool)GetValue(IsExpandedProperty); set => SetValue(IsExpandedProperty, value); }
    public static readonly BindableProperty IsLeafProperty = Bp.Of<TreeViewItemExpandButton, bool>(nameof(IsLeaf));
    public bool IsLeaf { get => (bool)GetValue(IsLeafProperty); set => SetValue(IsLeafProperty, value); }
    public static readonly BindableProperty TextProperty = Bp.Of<TreeViewItemExpandButton, string?>(nameof(Text));
    public string? Text { get => (string?)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    public static readonly BindableProperty TextColorProperty = Bp.Of<TreeViewItemExpandButton, Color?>(nameof(TextColor));
    public Color? TextColor { get => (Color?)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
}

public class TreeViewItemImage : ContentView
{
    public static readonly BindableProperty SourceProperty = Bp.Of<TreeViewItemImage, ImageSource?>(nameof(Source));
    public ImageSource? Source { get => (ImageSource?)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
}

public class TreeViewItemLayout : Grid
{
    public static readonly BindableProperty IndentationProperty = Bp.Of<TreeViewItemLayout, double>(nameof(Indentation));
    public double Indentation { get => (double)GetValue(IndentationProperty); set => SetValue(IndentationProperty, value); }
    public static readonly BindableProperty SpacingProperty = Bp.Of<TreeViewItemLayout, double>(nameof(Spacing));
    public double Spacing { get => (double)GetValue(SpacingProperty); set => SetValue(SpacingProperty, value); }
}

public class TreeViewItemView : ContentView
{
    public static readonly BindableProperty BorderColorProperty = Bp.Of<TreeViewItemView, Color?>(nameof(BorderColor));
    public Color? BorderColor { get => (Color?)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
    public static readonly BindableProperty BorderThicknessProperty = Bp.Of<TreeViewItemView, Thickness>(nameof(BorderThickness));
    public Thickness BorderThickness { get => (Thickness)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
    public static readonly BindableProperty BusyIndicatorStyleProperty = Bp.Of<TreeViewItemView, Style?>(nameof(BusyIndicatorStyle));
    public Style? BusyIndicatorStyle { get => (Style?)GetValue(BusyIndicatorStyleProperty); set => SetValue(BusyIndicatorStyleProperty, value); }
    public static readonly BindableProperty CheckBoxStyleProperty = Bp.Of<TreeViewItemView, Style?>(nameof(CheckBoxStyle));
    public Style? CheckBoxStyle { get => (Style?)GetValue(CheckBoxStyleProperty); set => SetValue(CheckBoxStyleProperty, value); }
    public static readonly BindableProperty ContentPaddingProperty = Bp.Of<TreeViewItemView, Thickness>(nameof(ContentPadding));
    public Thickness ContentPadding { get => (Thickness)GetValue(ContentPaddingProperty); set => SetValue(ContentPaddingProperty, value); }
    public static readonly BindableProperty CornerRadiusProperty = Bp.Of<TreeViewItemView, CornerRadius>(nameof(CornerRadius));
    public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    public static readonly BindableProperty ExpandButtonStyleProperty = Bp.Of<TreeViewItemView, Style?>(nameof(ExpandButtonStyle));
    public Style? ExpandButtonStyle { get => (Style?)GetValue(ExpandButtonStyleProperty); set => SetValue(ExpandButtonStyleProperty, value); }
    public static readonly BindableProperty SpacingProperty = Bp.Of<TreeViewItemView, double>(nameof(Spacing));
    public double Spacing { get => (double)GetValue(SpacingProperty); set => SetValue(SpacingProperty, value); }
    public static readonly BindableProperty TextColorProperty = Bp.Of<TreeViewItemView, Color?>(nameof(TextColor));
    public Color? TextColor { get => (Color?)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
}
