// Stand-in for Telerik UI for MAUI (not served here): theme-only types of Telerik.Maui.Controls that the theme dictionaries style, bind and template; no behaviour.
namespace Telerik.Maui.Controls;

public enum PromptInputDisplayMode { Automatic, Expanded }

public class AccordionItemHeader : ExpandableViewHeader
{
    public static readonly BindableProperty BorderColorProperty = Bp.Of<AccordionItemHeader, Color?>(nameof(BorderColor));
    public Color? BorderColor { get => (Color?)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
    public static readonly BindableProperty ContentPaddingProperty = Bp.Of<AccordionItemHeader, Thickness>(nameof(ContentPadding));
    public Thickness ContentPadding { get => (Thickness)GetValue(ContentPaddingProperty); set => SetValue(ContentPaddingProperty, value); }
    public static readonly BindableProperty IndicatorFontSizeProperty = Bp.Of<AccordionItemHeader, double>(nameof(IndicatorFontSize));
    public double IndicatorFontSize { get => (double)GetValue(IndicatorFontSizeProperty); set => SetValue(IndicatorFontSizeProperty, value); }
    public static readonly BindableProperty IndicatorMarginProperty = Bp.Of<AccordionItemHeader, Thickness>(nameof(IndicatorMargin));
    public Thickness IndicatorMargin { get => (Thickness)GetValue(IndicatorMarginProperty); set => SetValue(IndicatorMarginProperty, value); }
    public static readonly BindableProperty TextStyleProperty = Bp.Of<AccordionItemHeader, Style?>(nameof(TextStyle));
    public Style? TextStyle { get => (Style?)GetValue(TextStyleProperty); set => SetValue(TextStyleProperty, value); }
}

public class BackNavigationButtonToolbarItemView : ButtonToolbarItemView
{
}

public class BusyIndicatorToolbarItemView : ToolbarItemView
{
}

public class DataFormEditor : ContentView
{
    public static readonly BindableProperty ErrorImageSourceProperty = Bp.Of<DataFormEditor, ImageSource?>(nameof(ErrorImageSource));
    public ImageSource? ErrorImageSource { get => (ImageSource?)GetValue(ErrorImageSourceProperty); set => SetValue(ErrorImageSourceProperty, value); }
    public static readonly BindableProperty ErrorImageStyleProperty = Bp.Of<DataFormEditor, Style?>(nameof(ErrorImageStyle));
    public Style? ErrorImageStyle { get => (Style?)GetValue(ErrorImageStyleProperty); set => SetValue(ErrorImageStyleProperty, value); }
    public static readonly BindableProperty ErrorLabelStyleProperty = Bp.Of<DataFormEditor, Style?>(nameof(ErrorLabelStyle));
    public Style? ErrorLabelStyle { get => (Style?)GetValue(ErrorLabelStyleProperty); set => SetValue(ErrorLabelStyleProperty, value); }
    public static readonly BindableProperty HeaderImageStyleProperty = Bp.Of<DataFormEditor, Style?>(nameof(HeaderImageStyle));
    public Style? HeaderImageStyle { get => (Style?)GetValue(HeaderImageStyleProperty); set => SetValue(HeaderImageStyleProperty, value); }
    public static readonly BindableProperty HeaderLabelStyleProperty = Bp.Of<DataFormEditor, Style?>(nameof(HeaderLabelStyle));
    public Style? HeaderLabelStyle { get => (Style?)GetValue(HeaderLabelStyleProperty); set => SetValue(HeaderLabelStyleProperty, value); }
}

public class DataFormEditorPresenter : ContentView
{
    public static readonly BindableProperty BorderColorProperty = Bp.Of<DataFormEditorPresenter, Color?>(nameof(BorderColor));
    public Color? BorderColor { get => (Color?)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
    public static readonly BindableProperty BorderThicknessProperty = Bp.Of<DataFormEditorPresenter, Thickness>(nameof(BorderThickness));
    public Thickness BorderThickness { get => (Thickness)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
    public static readonly BindableProperty ColumnSpacingProperty = Bp.Of<DataFormEditorPresenter, double>(nameof(ColumnSpacing));
    public double ColumnSpacing { get => (double)GetValue(ColumnSpacingProperty); set => SetValue(ColumnSpacingProperty, value); }
    public static readonly BindableProperty CornerRadiusProperty = Bp.Of<DataFormEditorPresenter, CornerRadius>(nameof(CornerRadius));
    public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    public static readonly BindableProperty EditorContentProperty = Bp.Of<DataFormEditorPresenter, View?>(nameof(EditorContent));
    public View? EditorContent { get => (View?)GetValue(EditorContentProperty); set => SetValue(EditorContentProperty, value); }
    public static readonly BindableProperty ErrorContentProperty = Bp.Of<DataFormEditorPresenter, object?>(nameof(ErrorContent));
    public object? ErrorContent { get => GetValue(ErrorContentProperty); set => SetValue(ErrorContentProperty, value); }
    public static readonly BindableProperty ErrorLengthProperty = Bp.Of<DataFormEditorPresenter, double>(nameof(ErrorLength));
    public double ErrorLength { get => (double)GetValue(ErrorLengthProperty); set => SetValue(ErrorLengthProperty, value); }
    public static readonly BindableProperty ErrorPositionProperty = Bp.Of<DataFormEditorPresenter, object?>(nameof(ErrorPosition));
    public object? ErrorPosition { get => GetValue(ErrorPositionProperty); set => SetValue(ErrorPositionProperty, value); }
    public static readonly BindableProperty HeaderContentProperty = Bp.Of<DataFormEditorPresenter, object?>(nameof(HeaderContent));
    public object? HeaderContent { get => GetValue(HeaderContentProperty); set => SetValue(HeaderContentProperty, value); }
    public static readonly BindableProperty HeaderLengthProperty = Bp.Of<DataFormEditorPresenter, double>(nameof(HeaderLength));
    public double HeaderLength { get => (double)GetValue(HeaderLengthProperty); set => SetValue(HeaderLengthProperty, value); }
    public static readonly BindableProperty HeaderPositionProperty = Bp.Of<DataFormEditorPresenter, object?>(nameof(HeaderPosition));
    public object? HeaderPosition { get => GetValue(HeaderPositionProperty); set => SetValue(HeaderPositionProperty, value); }
    public static readonly BindableProperty RowSpacingProperty = Bp.Of<DataFormEditorPresenter, double>(nameof(RowSpacing));
    public double RowSpacing { get => (double)GetValue(RowSpacingProperty); set => SetValue(RowSpacingProperty, value); }
}

public class DataFormEditorValidationView : ContentView
{
    public static readonly BindableProperty ItemStyleProperty = Bp.Of<DataFormEditorValidationView, Style?>(nameof(ItemStyle));
    public Style? ItemStyle { get => (Style?)GetValue(ItemStyleProperty); set => SetValue(ItemStyleProperty, value); }
    public static readonly BindableProperty ItemsSourceProperty = Bp.Of<DataFormEditorValidationView, System.Collections.IEnumerable?>(nameof(ItemsSource));
    public System.Collections.IEnumerable? ItemsSource { get => (System.Collections.IEnumerable?)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
}

public class DataFormGroup : ContentView
{
    public static readonly BindableProperty ContentStyleProperty = Bp.Of<DataFormGroup, Style?>(nameof(ContentStyle));
    public Style? ContentStyle { get => (Style?)GetValue(ContentStyleProperty); set => SetValue(ContentStyleProperty, value); }
    public static readonly BindableProperty HeaderImageStyleProperty = Bp.Of<DataFormGroup, Style?>(nameof(HeaderImageStyle));
    public Style? HeaderImageStyle { get => (Style?)GetValue(HeaderImageStyleProperty); set => SetValue(HeaderImageStyleProperty, value); }
    public static readonly BindableProperty HeaderLabelStyleProperty = Bp.Of<DataFormGroup, Style?>(nameof(HeaderLabelStyle));
    public Style? HeaderLabelStyle { get => (Style?)GetValue(HeaderLabelStyleProperty); set => SetValue(HeaderLabelStyleProperty, value); }
    public static readonly BindableProperty HeaderStyleProperty = Bp.Of<DataFormGroup, Style?>(nameof(HeaderStyle));
    public Style? HeaderStyle { get => (Style?)GetValue(HeaderStyleProperty); set => SetValue(HeaderStyleProperty, value); }
}

public class DataFormGroupContentView : ContentView
{
    public static readonly BindableProperty ContentPaddingProperty = Bp.Of<DataFormGroupContentView, Thickness>(nameof(ContentPadding));
    public Thickness ContentPadding { get => (Thickness)GetValue(ContentPaddingProperty); set => SetValue(ContentPaddingProperty, value); }
}

public class DataFormGroupHeaderView : ContentView
{
    public static readonly BindableProperty BorderColorProperty = Bp.Of<DataFormGroupHeaderView, Color?>(nameof(BorderColor));
    public Color? BorderColor { get => (Color?)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
    public static readonly BindableProperty BorderThicknessProperty = Bp.Of<DataFormGroupHeaderView, Thickness>(nameof(BorderThickness));
    public Thickness BorderThickness { get => (Thickness)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
    public static readonly BindableProperty ContentPaddingProperty = Bp.Of<DataFormGroupHeaderView, Thickness>(nameof(ContentPadding));
    public Thickness ContentPadding { get => (Thickness)GetValue(ContentPaddingProperty); set => SetValue(ContentPaddingProperty, value); }
    public static readonly BindableProperty HeaderDisplayOptionsProperty = Bp.Of<DataFormGroupHeaderView, object?>(nameof(HeaderDisplayOptions));
    public object? HeaderDisplayOptions { get => GetValue(HeaderDisplayOptionsProperty); set => SetValue(HeaderDisplayOptionsProperty, value); }
    public static readonly BindableProperty HeaderImageSourceProperty = Bp.Of<DataFormGroupHeaderView, ImageSource?>(nameof(HeaderImageSource));
    public ImageSource? HeaderImageSource { get => (ImageSource?)GetValue(HeaderImageSourceProperty); set => SetValue(HeaderImageSourceProperty, value); }
    public static readonly BindableProperty HeaderImageStyleProperty = Bp.Of<DataFormGroupHeaderView, Style?>(nameof(HeaderImageStyle));
    public Style? HeaderImageStyle { get => (Style?)GetValue(HeaderImageStyleProperty); set => SetValue(HeaderImageStyleProperty, value); }
    public static readonly BindableProperty HeaderLabelStyleProperty = Bp.Of<DataFormGroupHeaderView, Style?>(nameof(HeaderLabelStyle));
    public Style? HeaderLabelStyle { get => (Style?)GetValue(HeaderLabelStyleProperty); set => SetValue(HeaderLabelStyleProperty, value); }
    public static readonly BindableProperty HeaderTextProperty = Bp.Of<DataFormGroupHeaderView, string?>(nameof(HeaderText));
    public string? HeaderText { get => (string?)GetValue(HeaderTextProperty); set => SetValue(HeaderTextProperty, value); }
}

public class DataFormMultiLineEditor : ContentView
{
    public static readonly BindableProperty EditorStyleProperty = Bp.Of<DataFormMultiLineEditor, Style?>(nameof(EditorStyle));
    public Style? EditorStyle { get => (Style?)GetValue(EditorStyleProperty); set => SetValue(EditorStyleProperty, value); }
}

public class DataFormRadCheckBoxEditor : ContentView
{
    public static readonly BindableProperty EditorStyleProperty = Bp.Of<DataFormRadCheckBoxEditor, Style?>(nameof(EditorStyle));
    public Style? EditorStyle { get => (Style?)GetValue(EditorStyleProperty); set => SetValue(EditorStyleProperty, value); }
}

public class DataFormRadEntryEditor : ContentView
{
}

public class DataFormRadMultiLineEditor : ContentView
{
    public static readonly BindableProperty EditorStyleProperty = Bp.Of<DataFormRadMultiLineEditor, Style?>(nameof(EditorStyle));
    public Style? EditorStyle { get => (Style?)GetValue(EditorStyleProperty); set => SetValue(EditorStyleProperty, value); }
}

public class DataFormValidationSummaryView : ContentView
{
    public static readonly BindableProperty BorderColorProperty = Bp.Of<DataFormValidationSummaryView, Color?>(nameof(BorderColor));
    public Color? BorderColor { get => (Color?)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
    public static readonly BindableProperty BorderThicknessProperty = Bp.Of<DataFormValidationSummaryView, Thickness>(nameof(BorderThickness));
    public Thickness BorderThickness { get => (Thickness)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
    public static readonly BindableProperty ContentPaddingProperty = Bp.Of<DataFormValidationSummaryView, Thickness>(nameof(ContentPadding));
    public Thickness ContentPadding { get => (Thickness)GetValue(ContentPaddingProperty); set => SetValue(ContentPaddingProperty, value); }
    public static readonly BindableProperty CornerRadiusProperty = Bp.Of<DataFormValidationSummaryView, CornerRadius>(nameof(CornerRadius));
    public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    public static readonly BindableProperty ImageSourceProperty = Bp.Of<DataFormValidationSummaryView, ImageSource?>(nameof(ImageSource));
    public ImageSource? ImageSource { get => (ImageSource?)GetValue(ImageSourceProperty); set => SetValue(ImageSourceProperty, value); }
    public static readonly BindableProperty ImageStyleProperty = Bp.Of<DataFormValidationSummaryView, Style?>(nameof(ImageStyle));
    public Style? ImageStyle { get => (Style?)GetValue(ImageStyleProperty); set => SetValue(ImageStyleProperty, value); }
    public static readonly BindableProperty ItemStyleProperty = Bp.Of<DataFormValidationSummaryView, Style?>(nameof(ItemStyle));
    public Style? ItemStyle { get => (Style?)GetValue(ItemStyleProperty); set => SetValue(ItemStyleProperty, value); }
    public static readonly BindableProperty ItemsSourceProperty = Bp.Of<DataFormValidationSummaryView, System.Collections.IEnumerable?>(nameof(ItemsSource));
    public System.Collections.IEnumerable? ItemsSource { get => (System.Collections.IEnumerable?)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
}

public class DataFormValidationView : ContentView
{
}

public class DropDownButtonToolbarItemViewContent : ContentView
{
    public static readonly BindableProperty BorderBrushProperty = Bp.Of<DropDownButtonToolbarItemViewContent, Brush?>(nameof(BorderBrush));
    public Brush? BorderBrush { get => (Brush?)GetValue(BorderBrushProperty); set => SetValue(BorderBrushProperty, value); }
    public static readonly BindableProperty CornerRadiusProperty = Bp.Of<DropDownButtonToolbarItemViewContent, CornerRadius>(nameof(CornerRadius));
    public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
}

public class DropDownButtonToolbarItemViewIndicator : ButtonToolbarItemView
{
}

public class DropDownMenuButtonToolbarItemViewContent : DropDownButtonToolbarItemViewContent
{
}

public class EntryToolbarItemView : ToolbarItemView
{
    public static readonly BindableProperty EntryStyleProperty = Bp.Of<EntryToolbarItemView, Style?>(nameof(EntryStyle));
    public Style? EntryStyle { get => (Style?)GetValue(EntryStyleProperty); set => SetValue(EntryStyleProperty, value); }
}

public class ExpandableViewHeader : ContentView
{
    public static readonly BindableProperty IndicatorColorProperty = Bp.Of<ExpandableViewHeader, Color?>(nameof(IndicatorColor));
    public Color? IndicatorColor { get => (Color?)GetValue(IndicatorColorProperty); set => SetValue(IndicatorColorProperty, value); }
}

public class ExpanderHeader : ExpandableViewHeader
{
    public static readonly BindableProperty BorderColorProperty = Bp.Of<ExpanderHeader, Color?>(nameof(BorderColor));
    public Color? BorderColor { get => (Color?)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
    public static readonly BindableProperty ContentPaddingProperty = Bp.Of<ExpanderHeader, Thickness>(nameof(ContentPadding));
    public Thickness ContentPadding { get => (Thickness)GetValue(ContentPaddingProperty); set => SetValue(ContentPaddingProperty, value); }
    public static readonly BindableProperty IndicatorFontSizeProperty = Bp.Of<ExpanderHeader, double>(nameof(IndicatorFontSize));
    public double IndicatorFontSize { get => (double)GetValue(IndicatorFontSizeProperty); set => SetValue(IndicatorFontSizeProperty, value); }
    public static readonly BindableProperty IndicatorMarginProperty = Bp.Of<ExpanderHeader, Thickness>(nameof(IndicatorMargin));
    public Thickness IndicatorMargin { get => (Thickness)GetValue(IndicatorMarginProperty); set => SetValue(IndicatorMarginProperty, value); }
    public static readonly BindableProperty TextStyleProperty = Bp.Of<ExpanderHeader, Style?>(nameof(TextStyle));
    public Style? TextStyle { get => (Style?)GetValue(TextStyleProperty); set => SetValue(TextStyleProperty, value); }
}

public class ImageEditorCropOptionsToolbarItemView : ButtonToolbarItemView
{
}

public class ImageEditorCropOptionsToolbarItemViewContent : ImageEditorOptionsToolbarItemViewContent
{
}

public class ImageEditorFilterOptionsToolbarItemView : ButtonToolbarItemView
{
}

public class ImageEditorFilterOptionsToolbarItemViewContent : ImageEditorOptionsToolbarItemViewContent
{
}

public class ImageEditorOptionsToolbarItemViewContent : ContentView
{
    public static readonly BindableProperty ApplyButtonStyleProperty = Bp.Of<ImageEditorOptionsToolbarItemViewContent, Style?>(nameof(ApplyButtonStyle));
    public Style? ApplyButtonStyle { get => (Style?)GetValue(ApplyButtonStyleProperty); set => SetValue(ApplyButtonStyleProperty, value); }
    public static readonly BindableProperty CancelButtonStyleProperty = Bp.Of<ImageEditorOptionsToolbarItemViewContent, Style?>(nameof(CancelButtonStyle));
    public Style? CancelButtonStyle { get => (Style?)GetValue(CancelButtonStyleProperty); set => SetValue(CancelButtonStyleProperty, value); }
    public static readonly BindableProperty CaptionLabelStyleProperty = Bp.Of<ImageEditorOptionsToolbarItemViewContent, Style?>(nameof(CaptionLabelStyle));
    public Style? CaptionLabelStyle { get => (Style?)GetValue(CaptionLabelStyleProperty); set => SetValue(CaptionLabelStyleProperty, value); }
    public static readonly BindableProperty HeaderLabelStyleProperty = Bp.Of<ImageEditorOptionsToolbarItemViewContent, Style?>(nameof(HeaderLabelStyle));
    public Style? HeaderLabelStyle { get => (Style?)GetValue(HeaderLabelStyleProperty); set => SetValue(HeaderLabelStyleProperty, value); }
}

public class ImageEditorResizeOptionsToolbarItemView : ButtonToolbarItemView
{
}

public class ImageEditorResizeOptionsToolbarItemViewContent : ImageEditorOptionsToolbarItemViewContent
{
}

public class ImageEditorZoomToolbarItemView : SplitButtonToolbarItemView
{
}

public class ListPickerButtonToolbarItemView : DropDownButtonToolbarItemView
{
    public static readonly BindableProperty HorizontalTextAlignmentProperty = Bp.Of<ListPickerButtonToolbarItemView, TextAlignment>(nameof(HorizontalTextAlignment));
    public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
    public static readonly BindableProperty IsDropDownIndicatorVisibleProperty = Bp.Of<ListPickerButtonToolbarItemView, bool>(nameof(IsDropDownIndicatorVisible));
    public bool IsDropDownIndicatorVisible { get => (bool)GetValue(IsDropDownIndicatorVisibleProperty); set => SetValue(IsDropDownIndicatorVisibleProperty, value); }
}

public class ListPickerButtonToolbarItemViewContent : DropDownButtonToolbarItemViewContent
{
}

public class NavigationButtonToolbarItemView : ButtonToolbarItemView
{
}

public class NumericInputTextInput : RadTextInput
{
}

public class OptionsButtonToolbarItemView : ButtonToolbarItemView
{
}

public class OverflowMenuButtonToolbarItemView : DropDownButtonToolbarItemView
{
    public static readonly BindableProperty DropDownContentStyleProperty = Bp.Of<OverflowMenuButtonToolbarItemView, Style?>(nameof(DropDownContentStyle));
    public Style? DropDownContentStyle { get => (Style?)GetValue(DropDownContentStyleProperty); set => SetValue(DropDownContentStyleProperty, value); }
}

public class RadAIPrompt : ContentView
{
    public static readonly BindableProperty CommandGroupStyleProperty = Bp.Of<RadAIPrompt, Style?>("CommandGroupStyle");
    public static readonly BindableProperty CommandStyleProperty = Bp.Of<RadAIPrompt, Style?>("CommandStyle");
    public static readonly BindableProperty InputButtonStyleProperty = Bp.Of<RadAIPrompt, Style?>("InputButtonStyle");
    public static readonly BindableProperty InputEditorStyleProperty = Bp.Of<RadAIPrompt, Style?>("InputEditorStyle");
    public static readonly BindableProperty OutputItemStyleProperty = Bp.Of<RadAIPrompt, Style?>("OutputItemStyle");
    public static readonly BindableProperty SuggestionStyleProperty = Bp.Of<RadAIPrompt, Style?>("SuggestionStyle");
    public static readonly BindableProperty SuggestionsExpanderStyleProperty = Bp.Of<RadAIPrompt, Style?>("SuggestionsExpanderStyle");
    public static readonly BindableProperty TabViewStyleProperty = Bp.Of<RadAIPrompt, Style?>("TabViewStyle");
}

public class RadAIPromptButton : RadButton
{
    public static readonly BindableProperty PopupContentViewStyleProperty = Bp.Of<RadAIPromptButton, Style?>("PopupContentViewStyle");
}

/// <summary>
/// This stub adds nothing to ContentView, so it neither expands nor collapses anything, unlike the
/// library's RadAccordion, which expands and collapses the accordion items it holds.
/// </summary>
public class RadAccordion : ContentView
{
}

public class RadAutoComplete : ContentView
{
    public static readonly BindableProperty BorderBrushProperty = Bp.Of<RadAutoComplete, Brush?>(nameof(BorderBrush));
    public Brush? BorderBrush { get => (Brush?)GetValue(BorderBrushProperty); set => SetValue(BorderBrushProperty, value); }
    public static readonly BindableProperty BorderThicknessProperty = Bp.Of<RadAutoComplete, Thickness>(nameof(BorderThickness));
    public Thickness BorderThickness { get => (Thickness)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
    public static readonly BindableProperty ClearButtonStyleProperty = Bp.Of<RadAutoComplete, Style?>(nameof(ClearButtonStyle));
    public Style? ClearButtonStyle { get => (Style?)GetValue(ClearButtonStyleProperty); set => SetValue(ClearButtonStyleProperty, value); }
    public static readonly BindableProperty CornerRadiusProperty = Bp.Of<RadAutoComplete, CornerRadius>(nameof(CornerRadius));
    public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    public static readonly BindableProperty FontSizeProperty = Bp.Of<RadAutoComplete, double>(nameof(FontSize));
    public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
    public static readonly BindableProperty NoResultsTemplateProperty = Bp.Of<RadAutoComplete, DataTemplate?>(nameof(NoResultsTemplate));
    public DataTemplate? NoResultsTemplate { get => (DataTemplate?)GetValue(NoResultsTemplateProperty); set => SetValue(NoResultsTemplateProperty, value); }
    public static readonly BindableProperty PlaceholderColorProperty = Bp.Of<RadAutoComplete, Color?>(nameof(PlaceholderColor));
    public Color? PlaceholderColor { get => (Color?)GetValue(PlaceholderColorProperty); set => SetValue(PlaceholderColorProperty, value); }
    public static readonly BindableProperty ShowMoreTemplateProperty = Bp.Of<RadAutoComplete, DataTemplate?>(nameof(ShowMoreTemplate));
    public DataTemplate? ShowMoreTemplate { get => (DataTemplate?)GetValue(ShowMoreTemplateProperty); set => SetValue(ShowMoreTemplateProperty, value); }
    public static readonly BindableProperty SuggestionItemHighlightTextColorProperty = Bp.Of<RadAutoComplete, Color?>(nameof(SuggestionItemHighlightTextColor));
    public Color? SuggestionItemHighlightTextColor { get => (Color?)GetValue(SuggestionItemHighlightTextColorProperty); set => SetValue(SuggestionItemHighlightTextColorProperty, value); }
    public static readonly BindableProperty SuggestionItemTemplateProperty = Bp.Of<RadAutoComplete, DataTemplate?>(nameof(SuggestionItemTemplate));
    public DataTemplate? SuggestionItemTemplate { get => (DataTemplate?)GetValue(SuggestionItemTemplateProperty); set => SetValue(SuggestionItemTemplateProperty, value); }
    public static readonly BindableProperty SuggestionViewBackgroundColorProperty = Bp.Of<RadAutoComplete, Color?>(nameof(SuggestionViewBackgroundColor));
    public Color? SuggestionViewBackgroundColor { get => (Color?)GetValue(SuggestionViewBackgroundColorProperty); set => SetValue(SuggestionViewBackgroundColorProperty, value); }
    public static readonly BindableProperty SuggestionViewBorderColorProperty = Bp.Of<RadAutoComplete, Color?>(nameof(SuggestionViewBorderColor));
    public Color? SuggestionViewBorderColor { get => (Color?)GetValue(SuggestionViewBorderColorProperty); set => SetValue(SuggestionViewBorderColorProperty, value); }
    public static readonly BindableProperty SuggestionViewBorderThicknessProperty = Bp.Of<RadAutoComplete, Thickness>(nameof(SuggestionViewBorderThickness));
    public Thickness SuggestionViewBorderThickness { get => (Thickness)GetValue(SuggestionViewBorderThicknessProperty); set => SetValue(SuggestionViewBorderThicknessProperty, value); }
    public static readonly BindableProperty SuggestionViewCornerRadiusProperty = Bp.Of<RadAutoComplete, CornerRadius>(nameof(SuggestionViewCornerRadius));
    public CornerRadius SuggestionViewCornerRadius { get => (CornerRadius)GetValue(SuggestionViewCornerRadiusProperty); set => SetValue(SuggestionViewCornerRadiusProperty, value); }
    public static readonly BindableProperty TextColorProperty = Bp.Of<RadAutoComplete, Color?>(nameof(TextColor));
    public Color? TextColor { get => (Color?)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
    public static readonly BindableProperty TextInputStyleProperty = Bp.Of<RadAutoComplete, Style?>(nameof(TextInputStyle));
    public Style? TextInputStyle { get => (Style?)GetValue(TextInputStyleProperty); set => SetValue(TextInputStyleProperty, value); }
    public static readonly BindableProperty TokenTemplateProperty = Bp.Of<RadAutoComplete, DataTemplate?>(nameof(TokenTemplate));
    public DataTemplate? TokenTemplate { get => (DataTemplate?)GetValue(TokenTemplateProperty); set => SetValue(TokenTemplateProperty, value); }
}

public class RadBadgeView : ContentView
{
    public static readonly BindableProperty BadgeBackgroundColorProperty = Bp.Of<RadBadgeView, Color?>(nameof(BadgeBackgroundColor));
    public Color? BadgeBackgroundColor { get => (Color?)GetValue(BadgeBackgroundColorProperty); set => SetValue(BadgeBackgroundColorProperty, value); }
    public static readonly BindableProperty BadgeBorderColorProperty = Bp.Of<RadBadgeView, Color?>(nameof(BadgeBorderColor));
    public Color? BadgeBorderColor { get => (Color?)GetValue(BadgeBorderColorProperty); set => SetValue(BadgeBorderColorProperty, value); }
    public static readonly BindableProperty BadgeBorderThicknessProperty = Bp.Of<RadBadgeView, Thickness>(nameof(BadgeBorderThickness));
    public Thickness BadgeBorderThickness { get => (Thickness)GetValue(BadgeBorderThicknessProperty); set => SetValue(BadgeBorderThicknessProperty, value); }
    public static readonly BindableProperty BadgeCornerRadiusProperty = Bp.Of<RadBadgeView, CornerRadius>(nameof(BadgeCornerRadius));
    public CornerRadius BadgeCornerRadius { get => (CornerRadius)GetValue(BadgeCornerRadiusProperty); set => SetValue(BadgeCornerRadiusProperty, value); }
    public static readonly BindableProperty BadgeMinimumHeightProperty = Bp.Of<RadBadgeView, double>(nameof(BadgeMinimumHeight));
    public double BadgeMinimumHeight { get => (double)GetValue(BadgeMinimumHeightProperty); set => SetValue(BadgeMinimumHeightProperty, value); }
    public static readonly BindableProperty BadgeMinimumWidthProperty = Bp.Of<RadBadgeView, double>(nameof(BadgeMinimumWidth));
    public double BadgeMinimumWidth { get => (double)GetValue(BadgeMinimumWidthProperty); set => SetValue(BadgeMinimumWidthProperty, value); }
    public static readonly BindableProperty BadgeTextColorProperty = Bp.Of<RadBadgeView, Color?>(nameof(BadgeTextColor));
    public Color? BadgeTextColor { get => (Color?)GetValue(BadgeTextColorProperty); set => SetValue(BadgeTextColorProperty, value); }
}

public class RadCalendar : ContentView
{
    public static readonly BindableProperty BorderBrushProperty = Bp.Of<RadCalendar, Brush?>(nameof(BorderBrush));
    public Brush? BorderBrush { get => (Brush?)GetValue(BorderBrushProperty); set => SetValue(BorderBrushProperty, value); }
    public static readonly BindableProperty BorderThicknessProperty = Bp.Of<RadCalendar, Thickness>(nameof(BorderThickness));
    public Thickness BorderThickness { get => (Thickness)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
    public static readonly BindableProperty CornerRadiusProperty = Bp.Of<RadCalendar, CornerRadius>(nameof(CornerRadius));
    public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    public static readonly BindableProperty DayNameLabelStyleProperty = Bp.Of<RadCalendar, Style?>(nameof(DayNameLabelStyle));
    public Style? DayNameLabelStyle { get => (Style?)GetValue(DayNameLabelStyleProperty); set => SetValue(DayNameLabelStyleProperty, value); }
    public static readonly BindableProperty DayStyleSelectorProperty = Bp.Of<RadCalendar, object?>(nameof(DayStyleSelector));
    public object? DayStyleSelector { get => GetValue(DayStyleSelectorProperty); set => SetValue(DayStyleSelectorProperty, value); }
    public static readonly BindableProperty DecadeStyleSelectorProperty = Bp.Of<RadCalendar, object?>(nameof(DecadeStyleSelector));
    public object? DecadeStyleSelector { get => GetValue(DecadeStyleSelectorProperty); set => SetValue(DecadeStyleSelectorProperty, value); }
    public static readonly BindableProperty HeaderBorderStyleProperty = Bp.Of<RadCalendar, Style?>(nameof(HeaderBorderStyle));
    public Style? HeaderBorderStyle { get => (Style?)GetValue(HeaderBorderStyleProperty); set => SetValue(HeaderBorderStyleProperty, value); }
    public static readonly BindableProperty HeaderLabelStyleProperty = Bp.Of<RadCalendar, Style?>(nameof(HeaderLabelStyle));
    public Style? HeaderLabelStyle { get => (Style?)GetValue(HeaderLabelStyleProperty); set => SetValue(HeaderLabelStyleProperty, value); }
    public static readonly BindableProperty MonthStyleSelectorProperty = Bp.Of<RadCalendar, object?>(nameof(MonthStyleSelector));
    public object? MonthStyleSelector { get => GetValue(MonthStyleSelectorProperty); set => SetValue(MonthStyleSelectorProperty, value); }
    public static readonly BindableProperty NavigateToNextViewButtonStyleProperty = Bp.Of<RadCalendar, Style?>(nameof(NavigateToNextViewButtonStyle));
    public Style? NavigateToNextViewButtonStyle { get => (Style?)GetValue(NavigateToNextViewButtonStyleProperty); set => SetValue(NavigateToNextViewButtonStyleProperty, value); }
    public static readonly BindableProperty NavigateToPreviousViewButtonStyleProperty = Bp.Of<RadCalendar, Style?>(nameof(NavigateToPreviousViewButtonStyle));
    public Style? NavigateToPreviousViewButtonStyle { get => (Style?)GetValue(NavigateToPreviousViewButtonStyleProperty); set => SetValue(NavigateToPreviousViewButtonStyleProperty, value); }
    public static readonly BindableProperty NavigationDirectionProperty = Bp.Of<RadCalendar, object?>(nameof(NavigationDirection));
    public object? NavigationDirection { get => GetValue(NavigationDirectionProperty); set => SetValue(NavigationDirectionProperty, value); }
    public static readonly BindableProperty YearStyleSelectorProperty = Bp.Of<RadCalendar, object?>(nameof(YearStyleSelector));
    public object? YearStyleSelector { get => GetValue(YearStyleSelectorProperty); set => SetValue(YearStyleSelectorProperty, value); }
}

public class RadCalendarContent : ContentView
{
}

public class RadCircularSlider : RadSlider
{
}

public class RadCollectionView : ContentView
{
    public static readonly BindableProperty AutomaticLoadOnDemandTemplateProperty = Bp.Of<RadCollectionView, DataTemplate?>(nameof(AutomaticLoadOnDemandTemplate));
    public DataTemplate? AutomaticLoadOnDemandTemplate { get => (DataTemplate?)GetValue(AutomaticLoadOnDemandTemplateProperty); set => SetValue(AutomaticLoadOnDemandTemplateProperty, value); }
    public static readonly BindableProperty DropIndicatorTemplateProperty = Bp.Of<RadCollectionView, DataTemplate?>(nameof(DropIndicatorTemplate));
    public DataTemplate? DropIndicatorTemplate { get => (DataTemplate?)GetValue(DropIndicatorTemplateProperty); set => SetValue(DropIndicatorTemplateProperty, value); }
    public static readonly BindableProperty GroupHeaderTemplateProperty = Bp.Of<RadCollectionView, DataTemplate?>(nameof(GroupHeaderTemplate));
    public DataTemplate? GroupHeaderTemplate { get => (DataTemplate?)GetValue(GroupHeaderTemplateProperty); set => SetValue(GroupHeaderTemplateProperty, value); }
    public static readonly BindableProperty GroupViewStyleProperty = Bp.Of<RadCollectionView, Style?>(nameof(GroupViewStyle));
    public Style? GroupViewStyle { get => (Style?)GetValue(GroupViewStyleProperty); set => SetValue(GroupViewStyleProperty, value); }
    public static readonly BindableProperty ItemTemplateProperty = Bp.Of<RadCollectionView, DataTemplate?>(nameof(ItemTemplate));
    public DataTemplate? ItemTemplate { get => (DataTemplate?)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
    public static readonly BindableProperty ItemViewStyleProperty = Bp.Of<RadCollectionView, Style?>(nameof(ItemViewStyle));
    public Style? ItemViewStyle { get => (Style?)GetValue(ItemViewStyleProperty); set => SetValue(ItemViewStyleProperty, value); }
    public static readonly BindableProperty ItemsLayoutProperty = Bp.Of<RadCollectionView, object?>("ItemsLayout");
    public static readonly BindableProperty ItemsSourceProperty = Bp.Of<RadCollectionView, System.Collections.IEnumerable?>(nameof(ItemsSource));
    public System.Collections.IEnumerable? ItemsSource { get => (System.Collections.IEnumerable?)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
    public static readonly BindableProperty ManualLoadOnDemandTemplateProperty = Bp.Of<RadCollectionView, DataTemplate?>(nameof(ManualLoadOnDemandTemplate));
    public DataTemplate? ManualLoadOnDemandTemplate { get => (DataTemplate?)GetValue(ManualLoadOnDemandTemplateProperty); set => SetValue(ManualLoadOnDemandTemplateProperty, value); }
    public static readonly BindableProperty SelectionModeProperty = Bp.Of<RadCollectionView, object?>(nameof(SelectionMode));
    public object? SelectionMode { get => GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
}

public class RadCollectionViewGroupView : ContentView
{
    public static readonly BindableProperty BorderColorProperty = Bp.Of<RadCollectionViewGroupView, Color?>(nameof(BorderColor));
    public Color? BorderColor { get => (Color?)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
    public static readonly BindableProperty BorderThicknessProperty = Bp.Of<RadCollectionViewGroupView, Thickness>(nameof(BorderThickness));
    public Thickness BorderThickness { get => (Thickness)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
    public static readonly BindableProperty ExpandCollapseIndicatorStyleProperty = Bp.Of<RadCollectionViewGroupView, Style?>(nameof(ExpandCollapseIndicatorStyle));
    public Style? ExpandCollapseIndicatorStyle { get => (Style?)GetValue(ExpandCollapseIndicatorStyleProperty); set => SetValue(ExpandCollapseIndicatorStyleProperty, value); }
}

public class RadCollectionViewItemView : ContentView
{
    public static readonly BindableProperty BorderColorProperty = Bp.Of<RadCollectionViewItemView, Color?>(nameof(BorderColor));
    public Color? BorderColor { get => (Color?)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
    public static readonly BindableProperty BorderThicknessProperty = Bp.Of<RadCollectionViewItemView, Thickness>(nameof(BorderThickness));
    public Thickness BorderThickness { get => (Thickness)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
    public static readonly BindableProperty CornerRadiusProperty = Bp.Of<RadCollectionViewItemView, CornerRadius>(nameof(CornerRadius));
    public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
}

public class RadComboBoxItem : ContentView
{
    public static readonly BindableProperty BorderColorProperty = Bp.Of<RadComboBoxItem, Color?>(nameof(BorderColor));
    public Color? BorderColor { get => (Color?)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
    public static readonly BindableProperty BorderThicknessProperty = Bp.Of<RadComboBoxItem, Thickness>(nameof(BorderThickness));
    public Thickness BorderThickness { get => (Thickness)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
    public static readonly BindableProperty CornerRadiusProperty = Bp.Of<RadComboBoxItem, CornerRadius>(nameof(CornerRadius));
    public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
}

public class RadDataForm : ContentView
{
    public static readonly BindableProperty ErrorLabelStyleProperty = Bp.Of<RadDataForm, Style?>(nameof(ErrorLabelStyle));
    public Style? ErrorLabelStyle { get => (Style?)GetValue(ErrorLabelStyleProperty); set => SetValue(ErrorLabelStyleProperty, value); }
    public static readonly BindableProperty ValidationSummaryImageSourceProperty = Bp.Of<RadDataForm, ImageSource?>(nameof(ValidationSummaryImageSource));
    public ImageSource? ValidationSummaryImageSource { get => (ImageSource?)GetValue(ValidationSummaryImageSourceProperty); set => SetValue(ValidationSummaryImageSourceProperty, value); }
    public static readonly BindableProperty ValidationSummaryImageStyleProperty = Bp.Of<RadDataForm, Style?>(nameof(ValidationSummaryImageStyle));
    public Style? ValidationSummaryImageStyle { get => (Style?)GetValue(ValidationSummaryImageStyleProperty); set => SetValue(ValidationSummaryImageStyleProperty, value); }
    public static readonly BindableProperty ValidationSummaryLabelStyleProperty = Bp.Of<RadDataForm, Style?>(nameof(ValidationSummaryLabelStyle));
    public Style? ValidationSummaryLabelStyle { get => (Style?)GetValue(ValidationSummaryLabelStyleProperty); set => SetValue(ValidationSummaryLabelStyleProperty, value); }
    public static readonly BindableProperty ValidationSummaryStyleProperty = Bp.Of<RadDataForm, Style?>(nameof(ValidationSummaryStyle));
    public Style? ValidationSummaryStyle { get => (Style?)GetValue(ValidationSummaryStyleProperty); set => SetValue(ValidationSummaryStyleProperty, value); }
}

public class RadDataPager : ContentView
{
    public static readonly BindableProperty BorderBrushProperty = Bp.Of<RadDataPager, Brush?>(nameof(BorderBrush));
    public Brush? BorderBrush { get => (Brush?)GetValue(BorderBrushProperty); set => SetValue(BorderBrushProperty, value); }
    public static readonly BindableProperty BorderThicknessProperty = Bp.Of<RadDataPager, Thickness>(nameof(BorderThickness));
    public Thickness BorderThickness { get => (Thickness)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
    public static readonly BindableProperty ContentPaddingProperty = Bp.Of<RadDataPager, Thickness>(nameof(ContentPadding));
    public Thickness ContentPadding { get => (Thickness)GetValue(ContentPaddingProperty); set => SetValue(ContentPaddingProperty, value); }
    public static readonly BindableProperty ItemSpacingProperty = Bp.Of<RadDataPager, double>(nameof(ItemSpacing));
    public double ItemSpacing { get => (double)GetValue(ItemSpacingProperty); set => SetValue(ItemSpacingProperty, value); }
    public static readonly BindableProperty NavigateToFirstPageButtonStyleProperty = Bp.Of<RadDataPager, Style?>(nameof(NavigateToFirstPageButtonStyle));
    public Style? NavigateToFirstPageButtonStyle { get => (Style?)GetValue(NavigateToFirstPageButtonStyleProperty); set => SetValue(NavigateToFirstPageButtonStyleProperty, value); }
    public static readonly BindableProperty NavigateToLastPageButtonStyleProperty = Bp.Of<RadDataPager, Style?>(nameof(NavigateToLastPageButtonStyle));
    public Style? NavigateToLastPageButtonStyle { get => (Style?)GetValue(NavigateToLastPageButtonStyleProperty); set => SetValue(NavigateToLastPageButtonStyleProperty, value); }
    public static readonly BindableProperty NavigateToNextPageButtonStyleProperty = Bp.Of<RadDataPager, Style?>(nameof(NavigateToNextPageButtonStyle));
    public Style? NavigateToNextPageButtonStyle { get => (Style?)GetValue(NavigateToNextPageButtonStyleProperty); set => SetValue(NavigateToNextPageButtonStyleProperty, value); }
    public static readonly BindableProperty NavigateToPreviousPageButtonStyleProperty = Bp.Of<RadDataPager, Style?>(nameof(NavigateToPreviousPageButtonStyle));
    public Style? NavigateToPreviousPageButtonStyle { get => (Style?)GetValue(NavigateToPreviousPageButtonStyleProperty); set => SetValue(NavigateToPreviousPageButtonStyleProperty, value); }
    public static readonly BindableProperty NavigationComboBoxStyleProperty = Bp.Of<RadDataPager, Style?>(nameof(NavigationComboBoxStyle));
    public Style? NavigationComboBoxStyle { get => (Style?)GetValue(NavigationComboBoxStyleProperty); set => SetValue(NavigationComboBoxStyleProperty, value); }
    public static readonly BindableProperty NavigationViewStyleProperty = Bp.Of<RadDataPager, Style?>(nameof(NavigationViewStyle));
    public Style? NavigationViewStyle { get => (Style?)GetValue(NavigationViewStyleProperty); set => SetValue(NavigationViewStyleProperty, value); }
    public static readonly BindableProperty NumericButtonStyleProperty = Bp.Of<RadDataPager, Style?>(nameof(NumericButtonStyle));
    public Style? NumericButtonStyle { get => (Style?)GetValue(NumericButtonStyleProperty); set => SetValue(NumericButtonStyleProperty, value); }
    public static readonly BindableProperty PageSizesViewStyleProperty = Bp.Of<RadDataPager, Style?>(nameof(PageSizesViewStyle));
    public Style? PageSizesViewStyle { get => (Style?)GetValue(PageSizesViewStyleProperty); set => SetValue(PageSizesViewStyleProperty, value); }
}

public class RadDropDownButton : RadTemplatedButton
{
    public static readonly BindableProperty DropDownAnimationProperty = Bp.Of<RadDropDownButton, object?>("DropDownAnimation");
    public static readonly BindableProperty DropDownBackgroundColorProperty = Bp.Of<RadDropDownButton, Color?>(nameof(DropDownBackgroundColor));
    public Color? DropDownBackgroundColor { get => (Color?)GetValue(DropDownBackgroundColorProperty); set => SetValue(DropDownBackgroundColorProperty, value); }
    public static readonly BindableProperty DropDownBorderThicknessProperty = Bp.Of<RadDropDownButton, Thickness>(nameof(DropDownBorderThickness));
    public Thickness DropDownBorderThickness { get => (Thickness)GetValue(DropDownBorderThicknessProperty); set => SetValue(DropDownBorderThicknessProperty, value); }
    public static readonly BindableProperty DropDownContentPaddingProperty = Bp.Of<RadDropDownButton, Thickness>("DropDownContentPadding");
    public static readonly BindableProperty DropDownCornerRadiusProperty = Bp.Of<RadDropDownButton, CornerRadius>(nameof(DropDownCornerRadius));
    public CornerRadius DropDownCornerRadius { get => (CornerRadius)GetValue(DropDownCornerRadiusProperty); set => SetValue(DropDownCornerRadiusProperty, value); }
    public static readonly BindableProperty DropDownPlacementProperty = Bp.Of<RadDropDownButton, object?>("DropDownPlacement");
    public static readonly BindableProperty DropDownVerticalOffsetProperty = Bp.Of<RadDropDownButton, double>("DropDownVerticalOffset");
    public static readonly BindableProperty IsDropDownIndicatorVisibleProperty = Bp.Of<RadDropDownButton, bool>(nameof(IsDropDownIndicatorVisible));
    public bool IsDropDownIndicatorVisible { get => (bool)GetValue(IsDropDownIndicatorVisibleProperty); set => SetValue(IsDropDownIndicatorVisibleProperty, value); }
}

public class RadEmailMaskedEntry : RadMaskedEntryBase
{
}

public class RadGridSplitter : ContentView
{
    public static readonly BindableProperty BorderColorProperty = Bp.Of<RadGridSplitter, Color?>(nameof(BorderColor));
    public Color? BorderColor { get => (Color?)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
    public static readonly BindableProperty GripperColorProperty = Bp.Of<RadGridSplitter, Color?>(nameof(GripperColor));
    public Color? GripperColor { get => (Color?)GetValue(GripperColorProperty); set => SetValue(GripperColorProperty, value); }
}

/// <summary>
/// Here HighlightText and HighlightTextColor are only stored and the text draws as a plain Label,
/// unlike the library's RadHighlightLabel, which colours the parts of its text that match
/// HighlightText.
/// </summary>
public class RadHighlightLabel : Label
{
    public static readonly BindableProperty HighlightTextProperty = Bp.Of<RadHighlightLabel, string?>(nameof(HighlightText));
    public string? HighlightText { get => (string?)GetValue(HighlightTextProperty); set => SetValue(HighlightTextProperty, value); }
    public static readonly BindableProperty HighlightTextColorProperty = Bp.Of<RadHighlightLabel, Color?>(nameof(HighlightTextColor));
    public Color? HighlightTextColor { get => (Color?)GetValue(HighlightTextColorProperty); set => SetValue(HighlightTextColorProperty, value); }
    public static readonly BindableProperty ProviderProperty = Bp.Of<RadHighlightLabel, object?>(nameof(Provider));
    public object? Provider { get => GetValue(ProviderProperty); set => SetValue(ProviderProperty, value); }
}

public class RadIPMaskedEntry : RadMaskedEntryBase
{
}

public class RadImageEditorToolbar : RadToolbar
{
}

public class RadLayout : Grid
{
}

public class RadLinearProgressBar : ContentView
{
    public static readonly BindableProperty AlternateTextColorProperty = Bp.Of<RadLinearProgressBar, Color?>(nameof(AlternateTextColor));
    public Color? AlternateTextColor { get => (Color?)GetValue(AlternateTextColorProperty); set => SetValue(AlternateTextColorProperty, value); }
    public static readonly BindableProperty ProgressCornerRadiusProperty = Bp.Of<RadLinearProgressBar, CornerRadius>(nameof(ProgressCornerRadius));
    public CornerRadius ProgressCornerRadius { get => (CornerRadius)GetValue(ProgressCornerRadiusProperty); set => SetValue(ProgressCornerRadiusProperty, value); }
    public static readonly BindableProperty ProgressFillProperty = Bp.Of<RadLinearProgressBar, Brush?>(nameof(ProgressFill));
    public Brush? ProgressFill { get => (Brush?)GetValue(ProgressFillProperty); set => SetValue(ProgressFillProperty, value); }
    public static readonly BindableProperty SegmentSeparatorFillProperty = Bp.Of<RadLinearProgressBar, Brush?>(nameof(SegmentSeparatorFill));
    public Brush? SegmentSeparatorFill { get => (Brush?)GetValue(SegmentSeparatorFillProperty); set => SetValue(SegmentSeparatorFillProperty, value); }
    public static readonly BindableProperty SegmentSeparatorThicknessProperty = Bp.Of<RadLinearProgressBar, double>(nameof(SegmentSeparatorThickness));
    public double SegmentSeparatorThickness { get => (double)GetValue(SegmentSeparatorThicknessProperty); set => SetValue(SegmentSeparatorThicknessProperty, value); }
    public static readonly BindableProperty TextColorProperty = Bp.Of<RadLinearProgressBar, Color?>(nameof(TextColor));
    public Color? TextColor { get => (Color?)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
    public static readonly BindableProperty TrackCornerRadiusProperty = Bp.Of<RadLinearProgressBar, CornerRadius>(nameof(TrackCornerRadius));
    public CornerRadius TrackCornerRadius { get => (CornerRadius)GetValue(TrackCornerRadiusProperty); set => SetValue(TrackCornerRadiusProperty, value); }
    public static readonly BindableProperty TrackFillProperty = Bp.Of<RadLinearProgressBar, Brush?>(nameof(TrackFill));
    public Brush? TrackFill { get => (Brush?)GetValue(TrackFillProperty); set => SetValue(TrackFillProperty, value); }
}

public class RadMaskedEntryBase : RadEntry
{
    public static readonly BindableProperty EntryBackgroundColorProperty = Bp.Of<RadMaskedEntryBase, Color?>(nameof(EntryBackgroundColor));
    public Color? EntryBackgroundColor { get => (Color?)GetValue(EntryBackgroundColorProperty); set => SetValue(EntryBackgroundColorProperty, value); }
    public static readonly BindableProperty EntryCornerRadiusProperty = Bp.Of<RadMaskedEntryBase, CornerRadius>(nameof(EntryCornerRadius));
    public CornerRadius EntryCornerRadius { get => (CornerRadius)GetValue(EntryCornerRadiusProperty); set => SetValue(EntryCornerRadiusProperty, value); }
}

public class RadMultilineTextInput : Editor
{
    public static readonly BindableProperty MaxLinesProperty = Bp.Of<RadMultilineTextInput, int>(nameof(MaxLines));
    public int MaxLines { get => (int)GetValue(MaxLinesProperty); set => SetValue(MaxLinesProperty, value); }
    public static readonly BindableProperty SelectionOnFocusProperty = Bp.Of<RadMultilineTextInput, object?>(nameof(SelectionOnFocus));
    public object? SelectionOnFocus { get => GetValue(SelectionOnFocusProperty); set => SetValue(SelectionOnFocusProperty, value); }
    public static readonly BindableProperty PaddingProperty = Bp.Of<RadMultilineTextInput, Thickness>(nameof(Padding));
    public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
}

public class RadNavigationView : ContentView
{
    public static readonly BindableProperty BorderColorProperty = Bp.Of<RadNavigationView, Color?>(nameof(BorderColor));
    public Color? BorderColor { get => (Color?)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
    public static readonly BindableProperty CompactPaneWidthProperty = Bp.Of<RadNavigationView, double>(nameof(CompactPaneWidth));
    public double CompactPaneWidth { get => (double)GetValue(CompactPaneWidthProperty); set => SetValue(CompactPaneWidthProperty, value); }
    public static readonly BindableProperty HeaderStyleProperty = Bp.Of<RadNavigationView, Style?>(nameof(HeaderStyle));
    public Style? HeaderStyle { get => (Style?)GetValue(HeaderStyleProperty); set => SetValue(HeaderStyleProperty, value); }
    public static readonly BindableProperty PaneStyleProperty = Bp.Of<RadNavigationView, Style?>(nameof(PaneStyle));
    public Style? PaneStyle { get => (Style?)GetValue(PaneStyleProperty); set => SetValue(PaneStyleProperty, value); }
}

public class RadNumericMaskedEntry : RadMaskedEntryBase
{
}

/// <summary>
/// This stub adds nothing to ContentView, so no document is ever loaded or drawn, unlike the
/// library's RadPdfViewer, which displays the PDF document it is given.
/// </summary>
public class RadPdfViewer : ContentView
{
}

public class RadPromptInput : RadBorderContentView
{
    public static readonly BindableProperty DisplayModeProperty = Bp.Of<RadPromptInput, PromptInputDisplayMode>(nameof(DisplayMode));
    public PromptInputDisplayMode DisplayMode { get => (PromptInputDisplayMode)GetValue(DisplayModeProperty); set => SetValue(DisplayModeProperty, value); }
    public static readonly BindableProperty IsMoreButtonVisibleProperty = Bp.Of<RadPromptInput, bool>("IsMoreButtonVisible");
    public static readonly BindableProperty IsSpeechToTextButtonVisibleProperty = Bp.Of<RadPromptInput, bool>(nameof(IsSpeechToTextButtonVisible));
    public bool IsSpeechToTextButtonVisible { get => (bool)GetValue(IsSpeechToTextButtonVisibleProperty); set => SetValue(IsSpeechToTextButtonVisibleProperty, value); }
    public static readonly BindableProperty MoreButtonActionItemViewStyleProperty = Bp.Of<RadPromptInput, Style?>("MoreButtonActionItemViewStyle");
    public static readonly BindableProperty MoreButtonStyleProperty = Bp.Of<RadPromptInput, Style?>("MoreButtonStyle");
    public static readonly BindableProperty PlaceholderColorProperty = Bp.Of<RadPromptInput, Color?>(nameof(PlaceholderColor));
    public Color? PlaceholderColor { get => (Color?)GetValue(PlaceholderColorProperty); set => SetValue(PlaceholderColorProperty, value); }
    public static readonly BindableProperty SendButtonStyleProperty = Bp.Of<RadPromptInput, Style?>("SendButtonStyle");
    public static readonly BindableProperty SendMessageButtonImageProperty = Bp.Of<RadPromptInput, ImageSource?>("SendMessageButtonImage");
    public static readonly BindableProperty SpeechToTextButtonStyleProperty = Bp.Of<RadPromptInput, Style?>("SpeechToTextButtonStyle");
    public static readonly BindableProperty TextColorProperty = Bp.Of<RadPromptInput, Color?>(nameof(TextColor));
    public Color? TextColor { get => (Color?)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
}

public class RadRangeSlider : RadSliderBase
{
    public static readonly BindableProperty BackTrackThicknessProperty = Bp.Of<RadRangeSlider, double>(nameof(BackTrackThickness));
    public double BackTrackThickness { get => (double)GetValue(BackTrackThicknessProperty); set => SetValue(BackTrackThicknessProperty, value); }
    public static readonly BindableProperty EndThumbFillProperty = Bp.Of<RadRangeSlider, Brush?>(nameof(EndThumbFill));
    public Brush? EndThumbFill { get => (Brush?)GetValue(EndThumbFillProperty); set => SetValue(EndThumbFillProperty, value); }
    public static readonly BindableProperty EndThumbStyleProperty = Bp.Of<RadRangeSlider, Style?>(nameof(EndThumbStyle));
    public Style? EndThumbStyle { get => (Style?)GetValue(EndThumbStyleProperty); set => SetValue(EndThumbStyleProperty, value); }
    public static readonly BindableProperty InRangeTickColorProperty = Bp.Of<RadRangeSlider, Color?>(nameof(InRangeTickColor));
    public Color? InRangeTickColor { get => (Color?)GetValue(InRangeTickColorProperty); set => SetValue(InRangeTickColorProperty, value); }
    public static readonly BindableProperty OutOfRangeTickColorProperty = Bp.Of<RadRangeSlider, Color?>(nameof(OutOfRangeTickColor));
    public Color? OutOfRangeTickColor { get => (Color?)GetValue(OutOfRangeTickColorProperty); set => SetValue(OutOfRangeTickColorProperty, value); }
    public static readonly BindableProperty StartThumbFillProperty = Bp.Of<RadRangeSlider, Brush?>(nameof(StartThumbFill));
    public Brush? StartThumbFill { get => (Brush?)GetValue(StartThumbFillProperty); set => SetValue(StartThumbFillProperty, value); }
    public static readonly BindableProperty StartThumbStyleProperty = Bp.Of<RadRangeSlider, Style?>(nameof(StartThumbStyle));
    public Style? StartThumbStyle { get => (Style?)GetValue(StartThumbStyleProperty); set => SetValue(StartThumbStyleProperty, value); }
    public static readonly BindableProperty TickLengthProperty = Bp.Of<RadRangeSlider, double>(nameof(TickLength));
    public double TickLength { get => (double)GetValue(TickLengthProperty); set => SetValue(TickLengthProperty, value); }
    public static readonly BindableProperty TickThicknessProperty = Bp.Of<RadRangeSlider, double>(nameof(TickThickness));
    public double TickThickness { get => (double)GetValue(TickThicknessProperty); set => SetValue(TickThicknessProperty, value); }
}

public class RadRegexMaskedEntry : RadMaskedEntryBase
{
}

public class RadRichTextEditor : ContentView
{
    public static readonly BindableProperty BorderColorProperty = Bp.Of<RadRichTextEditor, Color?>(nameof(BorderColor));
    public Color? BorderColor { get => (Color?)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
    public static readonly BindableProperty BorderThicknessProperty = Bp.Of<RadRichTextEditor, Thickness>(nameof(BorderThickness));
    public Thickness BorderThickness { get => (Thickness)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
    public static readonly BindableProperty DefaultHyperlinkTextColorProperty = Bp.Of<RadRichTextEditor, Color?>(nameof(DefaultHyperlinkTextColor));
    public Color? DefaultHyperlinkTextColor { get => (Color?)GetValue(DefaultHyperlinkTextColorProperty); set => SetValue(DefaultHyperlinkTextColorProperty, value); }
    public static readonly BindableProperty DefaultHyperlinkVisitedTextColorProperty = Bp.Of<RadRichTextEditor, Color?>(nameof(DefaultHyperlinkVisitedTextColor));
    public Color? DefaultHyperlinkVisitedTextColor { get => (Color?)GetValue(DefaultHyperlinkVisitedTextColorProperty); set => SetValue(DefaultHyperlinkVisitedTextColorProperty, value); }
    public static readonly BindableProperty DefaultTextColorProperty = Bp.Of<RadRichTextEditor, Color?>(nameof(DefaultTextColor));
    public Color? DefaultTextColor { get => (Color?)GetValue(DefaultTextColorProperty); set => SetValue(DefaultTextColorProperty, value); }
}

public class RadRichTextEditorToolbar : RadToolbar
{
}

public class RadShapeRating : ContentView
{
    public static readonly BindableProperty ItemFillProperty = Bp.Of<RadShapeRating, Brush?>(nameof(ItemFill));
    public Brush? ItemFill { get => (Brush?)GetValue(ItemFillProperty); set => SetValue(ItemFillProperty, value); }
    public static readonly BindableProperty ItemStrokeProperty = Bp.Of<RadShapeRating, Brush?>(nameof(ItemStroke));
    public Brush? ItemStroke { get => (Brush?)GetValue(ItemStrokeProperty); set => SetValue(ItemStrokeProperty, value); }
    public static readonly BindableProperty ItemStrokeThicknessProperty = Bp.Of<RadShapeRating, double>(nameof(ItemStrokeThickness));
    public double ItemStrokeThickness { get => (double)GetValue(ItemStrokeThicknessProperty); set => SetValue(ItemStrokeThicknessProperty, value); }
    public static readonly BindableProperty SelectedItemFillProperty = Bp.Of<RadShapeRating, Brush?>(nameof(SelectedItemFill));
    public Brush? SelectedItemFill { get => (Brush?)GetValue(SelectedItemFillProperty); set => SetValue(SelectedItemFillProperty, value); }
    public static readonly BindableProperty SelectedItemStrokeProperty = Bp.Of<RadShapeRating, Brush?>(nameof(SelectedItemStroke));
    public Brush? SelectedItemStroke { get => (Brush?)GetValue(SelectedItemStrokeProperty); set => SetValue(SelectedItemStrokeProperty, value); }
    public static readonly BindableProperty SelectedItemStrokeThicknessProperty = Bp.Of<RadShapeRating, double>(nameof(SelectedItemStrokeThickness));
    public double SelectedItemStrokeThickness { get => (double)GetValue(SelectedItemStrokeThicknessProperty); set => SetValue(SelectedItemStrokeThicknessProperty, value); }
}

public class RadSignaturePad : ContentView
{
    public static readonly BindableProperty BorderBrushProperty = Bp.Of<RadSignaturePad, Brush?>(nameof(BorderBrush));
    public Brush? BorderBrush { get => (Brush?)GetValue(BorderBrushProperty); set => SetValue(BorderBrushProperty, value); }
    public static readonly BindableProperty BorderThicknessProperty = Bp.Of<RadSignaturePad, Thickness>(nameof(BorderThickness));
    public Thickness BorderThickness { get => (Thickness)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
    public static readonly BindableProperty CornerRadiusProperty = Bp.Of<RadSignaturePad, CornerRadius>(nameof(CornerRadius));
    public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    public static readonly BindableProperty StrokeColorProperty = Bp.Of<RadSignaturePad, Color?>(nameof(StrokeColor));
    public Color? StrokeColor { get => (Color?)GetValue(StrokeColorProperty); set => SetValue(StrokeColorProperty, value); }
    public static readonly BindableProperty StrokeThicknessProperty = Bp.Of<RadSignaturePad, double>(nameof(StrokeThickness));
    public double StrokeThickness { get => (double)GetValue(StrokeThicknessProperty); set => SetValue(StrokeThicknessProperty, value); }
}

public class RadSlideView : ContentView
{
    public static readonly BindableProperty NavigateToNextItemButtonStyleProperty = Bp.Of<RadSlideView, Style?>(nameof(NavigateToNextItemButtonStyle));
    public Style? NavigateToNextItemButtonStyle { get => (Style?)GetValue(NavigateToNextItemButtonStyleProperty); set => SetValue(NavigateToNextItemButtonStyleProperty, value); }
    public static readonly BindableProperty NavigateToPreviousItemButtonStyleProperty = Bp.Of<RadSlideView, Style?>(nameof(NavigateToPreviousItemButtonStyle));
    public Style? NavigateToPreviousItemButtonStyle { get => (Style?)GetValue(NavigateToPreviousItemButtonStyleProperty); set => SetValue(NavigateToPreviousItemButtonStyleProperty, value); }
    public static readonly BindableProperty OrientationProperty = Bp.Of<RadSlideView, Telerik.Maui.Orientation>(nameof(Orientation));
    public Telerik.Maui.Orientation Orientation { get => (Telerik.Maui.Orientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
}

public class RadSlider : RadSliderBase
{
    public static readonly BindableProperty BackTrackThicknessProperty = Bp.Of<RadSlider, double>(nameof(BackTrackThickness));
    public double BackTrackThickness { get => (double)GetValue(BackTrackThicknessProperty); set => SetValue(BackTrackThicknessProperty, value); }
    public static readonly BindableProperty InRangeTickColorProperty = Bp.Of<RadSlider, Color?>(nameof(InRangeTickColor));
    public Color? InRangeTickColor { get => (Color?)GetValue(InRangeTickColorProperty); set => SetValue(InRangeTickColorProperty, value); }
    public static readonly BindableProperty MaximumProperty = Bp.Of<RadSlider, double>(nameof(Maximum));
    public double Maximum { get => (double)GetValue(MaximumProperty); set => SetValue(MaximumProperty, value); }
    public static readonly BindableProperty MinimumProperty = Bp.Of<RadSlider, double>(nameof(Minimum));
    public double Minimum { get => (double)GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }
    public static readonly BindableProperty OutOfRangeTickColorProperty = Bp.Of<RadSlider, Color?>(nameof(OutOfRangeTickColor));
    public Color? OutOfRangeTickColor { get => (Color?)GetValue(OutOfRangeTickColorProperty); set => SetValue(OutOfRangeTickColorProperty, value); }
    public static readonly BindableProperty ThumbFillProperty = Bp.Of<RadSlider, Brush?>(nameof(ThumbFill));
    public Brush? ThumbFill { get => (Brush?)GetValue(ThumbFillProperty); set => SetValue(ThumbFillProperty, value); }
    public static readonly BindableProperty ThumbStyleProperty = Bp.Of<RadSlider, Style?>(nameof(ThumbStyle));
    public Style? ThumbStyle { get => (Style?)GetValue(ThumbStyleProperty); set => SetValue(ThumbStyleProperty, value); }
    public static readonly BindableProperty TickLengthProperty = Bp.Of<RadSlider, double>(nameof(TickLength));
    public double TickLength { get => (double)GetValue(TickLengthProperty); set => SetValue(TickLengthProperty, value); }
    public static readonly BindableProperty TickThicknessProperty = Bp.Of<RadSlider, double>(nameof(TickThickness));
    public double TickThickness { get => (double)GetValue(TickThicknessProperty); set => SetValue(TickThicknessProperty, value); }
    public static readonly BindableProperty ValueProperty = Bp.Of<RadSlider, double>(nameof(Value));
    public double Value { get => (double)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
}

public class RadSliderBase : ContentView
{
    public static readonly BindableProperty BackTrackStyleProperty = Bp.Of<RadSliderBase, Style?>(nameof(BackTrackStyle));
    public Style? BackTrackStyle { get => (Style?)GetValue(BackTrackStyleProperty); set => SetValue(BackTrackStyleProperty, value); }
    public static readonly BindableProperty InRangeTickStyleProperty = Bp.Of<RadSliderBase, Style?>("InRangeTickStyle");
    public static readonly BindableProperty LabelStyleProperty = Bp.Of<RadSliderBase, Style?>(nameof(LabelStyle));
    public Style? LabelStyle { get => (Style?)GetValue(LabelStyleProperty); set => SetValue(LabelStyleProperty, value); }
    public static readonly BindableProperty OutOfRangeTickStyleProperty = Bp.Of<RadSliderBase, Style?>("OutOfRangeTickStyle");
    public static readonly BindableProperty RangeTrackStyleProperty = Bp.Of<RadSliderBase, Style?>(nameof(RangeTrackStyle));
    public Style? RangeTrackStyle { get => (Style?)GetValue(RangeTrackStyleProperty); set => SetValue(RangeTrackStyleProperty, value); }
    public static readonly BindableProperty TextColorProperty = Bp.Of<RadSliderBase, Color?>(nameof(TextColor));
    public Color? TextColor { get => (Color?)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
    public static readonly BindableProperty TicksPlacementProperty = Bp.Of<RadSliderBase, Telerik.Maui.Controls.RangeSlider.SliderTicksPlacement>(nameof(TicksPlacement));
    public Telerik.Maui.Controls.RangeSlider.SliderTicksPlacement TicksPlacement { get => (Telerik.Maui.Controls.RangeSlider.SliderTicksPlacement)GetValue(TicksPlacementProperty); set => SetValue(TicksPlacementProperty, value); }
    public static readonly BindableProperty TooltipContentTemplateProperty = Bp.Of<RadSliderBase, DataTemplate?>(nameof(TooltipContentTemplate));
    public DataTemplate? TooltipContentTemplate { get => (DataTemplate?)GetValue(TooltipContentTemplateProperty); set => SetValue(TooltipContentTemplateProperty, value); }
    public static readonly BindableProperty TooltipControlTemplateProperty = Bp.Of<RadSliderBase, ControlTemplate?>(nameof(TooltipControlTemplate));
    public ControlTemplate? TooltipControlTemplate { get => (ControlTemplate?)GetValue(TooltipControlTemplateProperty); set => SetValue(TooltipControlTemplateProperty, value); }
}

public class RadSpeechToTextButton : RadButton
{
    public static readonly BindableProperty SpeechRecognizedCommandProperty = Bp.Of<RadSpeechToTextButton, System.Windows.Input.ICommand?>(nameof(SpeechRecognizedCommand));
    public System.Windows.Input.ICommand? SpeechRecognizedCommand { get => (System.Windows.Input.ICommand?)GetValue(SpeechRecognizedCommandProperty); set => SetValue(SpeechRecognizedCommandProperty, value); }
}

public class RadTextInput : Entry
{
    public static readonly BindableProperty SelectionOnFocusProperty = Bp.Of<RadTextInput, object?>(nameof(SelectionOnFocus));
    public object? SelectionOnFocus { get => GetValue(SelectionOnFocusProperty); set => SetValue(SelectionOnFocusProperty, value); }
    public static readonly BindableProperty PaddingProperty = Bp.Of<RadTextInput, Thickness>(nameof(Padding));
    public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
}

public class RadTextMaskedEntry : RadMaskedEntryBase
{
}

public class RadToolbarOptionsPanel : ContentView
{
    public static readonly BindableProperty BorderBrushProperty = Bp.Of<RadToolbarOptionsPanel, Brush?>(nameof(BorderBrush));
    public Brush? BorderBrush { get => (Brush?)GetValue(BorderBrushProperty); set => SetValue(BorderBrushProperty, value); }
}

public class RadTreeDataGrid : RadDataGrid
{
    public static readonly BindableProperty ExpandCollapseIndicatorStyleProperty = Bp.Of<RadTreeDataGrid, Style?>(nameof(ExpandCollapseIndicatorStyle));
    public Style? ExpandCollapseIndicatorStyle { get => (Style?)GetValue(ExpandCollapseIndicatorStyleProperty); set => SetValue(ExpandCollapseIndicatorStyleProperty, value); }
}

public class RadTreeView : ContentView
{
    public static readonly BindableProperty ItemStyleProperty = Bp.Of<RadTreeView, Style?>(nameof(ItemStyle));
    public Style? ItemStyle { get => (Style?)GetValue(ItemStyleProperty); set => SetValue(ItemStyleProperty, value); }
    public static readonly BindableProperty LevelIndentationProperty = Bp.Of<RadTreeView, double>(nameof(LevelIndentation));
    public double LevelIndentation { get => (double)GetValue(LevelIndentationProperty); set => SetValue(LevelIndentationProperty, value); }
}

public class RadWrapLayout : FlexLayout
{
    public static readonly BindableProperty StretchLastChildProperty = Bp.Of<RadWrapLayout, bool>(nameof(StretchLastChild));
    public bool StretchLastChild { get => (bool)GetValue(StretchLastChildProperty); set => SetValue(StretchLastChildProperty, value); }
    public RadWrapLayout() => Wrap = Microsoft.Maui.Layouts.FlexWrap.Wrap;
}

public class RadioButtonToolbarItemView : SelectableButtonToolbarItemView
{
}

public class RichTextEditorColorPickerToolbarItemView : ButtonToolbarItemView
{
    public static readonly BindableProperty ItemTemplateProperty = Bp.Of<RichTextEditorColorPickerToolbarItemView, DataTemplate?>(nameof(ItemTemplate));
    public DataTemplate? ItemTemplate { get => (DataTemplate?)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
}

public class RichTextEditorColorPickerToolbarItemViewContent : DropDownButtonToolbarItemViewContent
{
}

public class RichTextEditorHyperlinkDialogToolbarItemViewContent : ContentView
{
    public static readonly BindableProperty BorderColorProperty = Bp.Of<RichTextEditorHyperlinkDialogToolbarItemViewContent, Color?>(nameof(BorderColor));
    public Color? BorderColor { get => (Color?)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
    public static readonly BindableProperty BorderThicknessProperty = Bp.Of<RichTextEditorHyperlinkDialogToolbarItemViewContent, Thickness>(nameof(BorderThickness));
    public Thickness BorderThickness { get => (Thickness)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
    public static readonly BindableProperty CancelButtonStyleProperty = Bp.Of<RichTextEditorHyperlinkDialogToolbarItemViewContent, Style?>(nameof(CancelButtonStyle));
    public Style? CancelButtonStyle { get => (Style?)GetValue(CancelButtonStyleProperty); set => SetValue(CancelButtonStyleProperty, value); }
    public static readonly BindableProperty CornerRadiusProperty = Bp.Of<RichTextEditorHyperlinkDialogToolbarItemViewContent, CornerRadius>(nameof(CornerRadius));
    public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    public static readonly BindableProperty FooterStyleProperty = Bp.Of<RichTextEditorHyperlinkDialogToolbarItemViewContent, Style?>(nameof(FooterStyle));
    public Style? FooterStyle { get => (Style?)GetValue(FooterStyleProperty); set => SetValue(FooterStyleProperty, value); }
    public static readonly BindableProperty HeaderStyleProperty = Bp.Of<RichTextEditorHyperlinkDialogToolbarItemViewContent, Style?>(nameof(HeaderStyle));
    public Style? HeaderStyle { get => (Style?)GetValue(HeaderStyleProperty); set => SetValue(HeaderStyleProperty, value); }
    public static readonly BindableProperty OkButtonStyleProperty = Bp.Of<RichTextEditorHyperlinkDialogToolbarItemViewContent, Style?>(nameof(OkButtonStyle));
    public Style? OkButtonStyle { get => (Style?)GetValue(OkButtonStyleProperty); set => SetValue(OkButtonStyleProperty, value); }
}

public class RichTextEditorImageDialogToolbarItemViewContent : ContentView
{
    public static readonly BindableProperty BorderColorProperty = Bp.Of<RichTextEditorImageDialogToolbarItemViewContent, Color?>(nameof(BorderColor));
    public Color? BorderColor { get => (Color?)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
    public static readonly BindableProperty BorderThicknessProperty = Bp.Of<RichTextEditorImageDialogToolbarItemViewContent, Thickness>(nameof(BorderThickness));
    public Thickness BorderThickness { get => (Thickness)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
    public static readonly BindableProperty CancelButtonStyleProperty = Bp.Of<RichTextEditorImageDialogToolbarItemViewContent, Style?>(nameof(CancelButtonStyle));
    public Style? CancelButtonStyle { get => (Style?)GetValue(CancelButtonStyleProperty); set => SetValue(CancelButtonStyleProperty, value); }
    public static readonly BindableProperty CornerRadiusProperty = Bp.Of<RichTextEditorImageDialogToolbarItemViewContent, CornerRadius>(nameof(CornerRadius));
    public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    public static readonly BindableProperty FooterStyleProperty = Bp.Of<RichTextEditorImageDialogToolbarItemViewContent, Style?>(nameof(FooterStyle));
    public Style? FooterStyle { get => (Style?)GetValue(FooterStyleProperty); set => SetValue(FooterStyleProperty, value); }
    public static readonly BindableProperty HeaderStyleProperty = Bp.Of<RichTextEditorImageDialogToolbarItemViewContent, Style?>(nameof(HeaderStyle));
    public Style? HeaderStyle { get => (Style?)GetValue(HeaderStyleProperty); set => SetValue(HeaderStyleProperty, value); }
    public static readonly BindableProperty OkButtonStyleProperty = Bp.Of<RichTextEditorImageDialogToolbarItemViewContent, Style?>(nameof(OkButtonStyle));
    public Style? OkButtonStyle { get => (Style?)GetValue(OkButtonStyleProperty); set => SetValue(OkButtonStyleProperty, value); }
    public static readonly BindableProperty PickButtonStyleProperty = Bp.Of<RichTextEditorImageDialogToolbarItemViewContent, Style?>(nameof(PickButtonStyle));
    public Style? PickButtonStyle { get => (Style?)GetValue(PickButtonStyleProperty); set => SetValue(PickButtonStyleProperty, value); }
}

public class RichTextEditorListPickerToolbarItemView : ButtonToolbarItemView
{
}

public class RichTextEditorListPickerToolbarItemViewContent : DropDownButtonToolbarItemViewContent
{
}

public class ScrollBackwardButtonToolbarItemView : ButtonToolbarItemView
{
}

public class ScrollForwardButtonToolbarItemView : ButtonToolbarItemView
{
}

public class SelectableButtonToolbarItemView : ButtonToolbarItemView
{
}

public class SeparatorToolbarItem : ToolbarItem
{
    protected override ToolbarItemView CreateViewCore() => new SeparatorToolbarItemView();
}

public class SeparatorToolbarItemView : ToolbarItemView
{
}

public class SliderToolbarItemView : ToolbarItemView
{
}

public class SplitButtonToolbarItemView : DropDownButtonToolbarItemView
{
    public static readonly BindableProperty DropDownContentStyleProperty = Bp.Of<SplitButtonToolbarItemView, Style?>(nameof(DropDownContentStyle));
    public Style? DropDownContentStyle { get => (Style?)GetValue(DropDownContentStyleProperty); set => SetValue(DropDownContentStyleProperty, value); }
}

public class SplitButtonToolbarItemViewIndicator : ButtonToolbarItemView
{
}

public class TabViewContent : TabViewContentBase
{
}

public class TabViewContentBase : ContentView
{
    public static readonly BindableProperty BorderColorProperty = Bp.Of<TabViewContentBase, Color?>(nameof(BorderColor));
    public Color? BorderColor { get => (Color?)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
    public static readonly BindableProperty BorderThicknessProperty = Bp.Of<TabViewContentBase, Thickness>(nameof(BorderThickness));
    public Thickness BorderThickness { get => (Thickness)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
    public static readonly BindableProperty ContentPaddingProperty = Bp.Of<TabViewContentBase, Thickness>(nameof(ContentPadding));
    public Thickness ContentPadding { get => (Thickness)GetValue(ContentPaddingProperty); set => SetValue(ContentPaddingProperty, value); }
    public static readonly BindableProperty CornerRadiusProperty = Bp.Of<TabViewContentBase, CornerRadius>(nameof(CornerRadius));
    public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
}

public class TabViewHeader : TabViewContentBase
{
}

/// <summary>Header of one tab: the item's text and whether it is selected (RadTabView sets both).</summary>
public class TabViewHeaderItem : TabViewContentBase
{
    public static readonly BindableProperty TextProperty = Bp.Of<TabViewHeaderItem, string?>(nameof(Text));
    public string? Text { get => (string?)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    public static readonly BindableProperty IsSelectedProperty = Bp.Of<TabViewHeaderItem, bool>(nameof(IsSelected));
    public bool IsSelected { get => (bool)GetValue(IsSelectedProperty); set => SetValue(IsSelectedProperty, value); }
    public static readonly BindableProperty HorizontalTextAlignmentProperty = Bp.Of<TabViewHeaderItem, TextAlignment>(nameof(HorizontalTextAlignment));
    public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
    public static readonly BindableProperty ImageHeightProperty = Bp.Of<TabViewHeaderItem, double>(nameof(ImageHeight));
    public double ImageHeight { get => (double)GetValue(ImageHeightProperty); set => SetValue(ImageHeightProperty, value); }
    public static readonly BindableProperty ImagePositionProperty = Bp.Of<TabViewHeaderItem, object?>("ImagePosition");
    public static readonly BindableProperty ImageSpacingProperty = Bp.Of<TabViewHeaderItem, double>(nameof(ImageSpacing));
    public double ImageSpacing { get => (double)GetValue(ImageSpacingProperty); set => SetValue(ImageSpacingProperty, value); }
    public static readonly BindableProperty ImageWidthProperty = Bp.Of<TabViewHeaderItem, double>(nameof(ImageWidth));
    public double ImageWidth { get => (double)GetValue(ImageWidthProperty); set => SetValue(ImageWidthProperty, value); }
    public static readonly BindableProperty TextColorProperty = Bp.Of<TabViewHeaderItem, Color?>(nameof(TextColor));
    public Color? TextColor { get => (Color?)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
    public static readonly BindableProperty VerticalTextAlignmentProperty = Bp.Of<TabViewHeaderItem, TextAlignment>(nameof(VerticalTextAlignment));
    public TextAlignment VerticalTextAlignment { get => (TextAlignment)GetValue(VerticalTextAlignmentProperty); set => SetValue(VerticalTextAlignmentProperty, value); }
}

public class ToggleButtonToolbarItemView : SelectableButtonToolbarItemView
{
}

public class ToolbarListItemView : ToolbarItemView
{
    public static readonly BindableProperty TextColorProperty = Bp.Of<ToolbarListItemView, Color?>(nameof(TextColor));
    public Color? TextColor { get => (Color?)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
}
