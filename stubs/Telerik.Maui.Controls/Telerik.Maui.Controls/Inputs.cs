// Stand-in for Telerik UI for MAUI (not served here): text inputs, numeric input and combo box.
using System.Collections;
using System.Windows.Input;

namespace Telerik.Maui.Controls;

/// <summary>Base of the text inputs: Text (two-way), placeholder, colours and border values.</summary>
public class RadInputView : ContentView
{
    public static readonly BindableProperty TextProperty = Bp.Of<RadInputView, string?>(nameof(Text), null, BindingMode.TwoWay,
        (b, o, n) => ((RadInputView)b).TextChanged?.Invoke(b, new TextChangedEventArgs((string?)o, (string?)n)));
    public static readonly BindableProperty PlaceholderProperty = Bp.Of<RadInputView, string?>(nameof(Placeholder));
    public static readonly BindableProperty TextColorProperty = Bp.Of<RadInputView, Color?>(nameof(TextColor));
    public static readonly BindableProperty PlaceholderColorProperty = Bp.Of<RadInputView, Color?>(nameof(PlaceholderColor));
    public static readonly BindableProperty FontFamilyProperty = Bp.Of<RadInputView, string?>(nameof(FontFamily));
    public static readonly BindableProperty FontSizeProperty = Bp.Of<RadInputView, double>(nameof(FontSize), 14d);
    public static readonly BindableProperty BorderBrushProperty = Bp.Of<RadInputView, Brush?>(nameof(BorderBrush));
    public static readonly BindableProperty BorderThicknessProperty = Bp.Of<RadInputView, Thickness>(nameof(BorderThickness));
    public static readonly BindableProperty CornerRadiusProperty = Bp.Of<RadInputView, CornerRadius>(nameof(CornerRadius));
    public static readonly BindableProperty IsReadOnlyProperty = Bp.Of<RadInputView, bool>(nameof(IsReadOnly));
    public static readonly BindableProperty ClearButtonVisibilityProperty = Bp.Of<RadInputView, ClearButtonVisibility>(nameof(ClearButtonVisibility));
    public static readonly BindableProperty ClearButtonStyleProperty = Bp.Of<RadInputView, Style?>(nameof(ClearButtonStyle));
    public static readonly BindableProperty ValidationErrorColorProperty = Bp.Of<RadInputView, Color?>(nameof(ValidationErrorColor));
    public static readonly BindableProperty ValidationErrorImageStyleProperty = Bp.Of<RadInputView, Style?>(nameof(ValidationErrorImageStyle));
    public static readonly BindableProperty ValidationErrorLabelStyleProperty = Bp.Of<RadInputView, Style?>(nameof(ValidationErrorLabelStyle));

    public string? Text { get => (string?)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    public string? Placeholder { get => (string?)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }
    public Color? TextColor { get => (Color?)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
    public Color? PlaceholderColor { get => (Color?)GetValue(PlaceholderColorProperty); set => SetValue(PlaceholderColorProperty, value); }
    public string? FontFamily { get => (string?)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
    public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
    public Brush? BorderBrush { get => (Brush?)GetValue(BorderBrushProperty); set => SetValue(BorderBrushProperty, value); }
    public Thickness BorderThickness { get => (Thickness)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
    public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    public bool IsReadOnly { get => (bool)GetValue(IsReadOnlyProperty); set => SetValue(IsReadOnlyProperty, value); }
    public ClearButtonVisibility ClearButtonVisibility { get => (ClearButtonVisibility)GetValue(ClearButtonVisibilityProperty); set => SetValue(ClearButtonVisibilityProperty, value); }
    public Style? ClearButtonStyle { get => (Style?)GetValue(ClearButtonStyleProperty); set => SetValue(ClearButtonStyleProperty, value); }
    public Color? ValidationErrorColor { get => (Color?)GetValue(ValidationErrorColorProperty); set => SetValue(ValidationErrorColorProperty, value); }
    public Style? ValidationErrorImageStyle { get => (Style?)GetValue(ValidationErrorImageStyleProperty); set => SetValue(ValidationErrorImageStyleProperty, value); }
    public Style? ValidationErrorLabelStyle { get => (Style?)GetValue(ValidationErrorLabelStyleProperty); set => SetValue(ValidationErrorLabelStyleProperty, value); }

    public event EventHandler<TextChangedEventArgs>? TextChanged;
}

/// <summary>Single-line text input.</summary>
public class RadEntry : RadInputView
{
    public static readonly BindableProperty HorizontalTextAlignmentProperty = Bp.Of<RadEntry, TextAlignment>(nameof(HorizontalTextAlignment));
    public static readonly BindableProperty IsValueValidProperty = Bp.Of<RadEntry, bool>(nameof(IsValueValid), true);
    public static readonly BindableProperty KeyboardProperty = Bp.Of<RadEntry, Keyboard>(nameof(Keyboard), Keyboard.Default);
    public static readonly BindableProperty ReserveSpaceForErrorViewProperty = Bp.Of<RadEntry, bool>(nameof(ReserveSpaceForErrorView), true);
    public static readonly BindableProperty ReturnCommandProperty = Bp.Of<RadEntry, ICommand?>(nameof(ReturnCommand));
    public static readonly BindableProperty ReturnTypeProperty = Bp.Of<RadEntry, ReturnType>(nameof(ReturnType));
    public static readonly BindableProperty ValidationErrorMessageProperty = Bp.Of<RadEntry, string?>(nameof(ValidationErrorMessage));

    public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
    public bool IsValueValid { get => (bool)GetValue(IsValueValidProperty); set => SetValue(IsValueValidProperty, value); }
    public Keyboard Keyboard { get => (Keyboard)GetValue(KeyboardProperty); set => SetValue(KeyboardProperty, value); }
    public bool ReserveSpaceForErrorView { get => (bool)GetValue(ReserveSpaceForErrorViewProperty); set => SetValue(ReserveSpaceForErrorViewProperty, value); }
    public ICommand? ReturnCommand { get => (ICommand?)GetValue(ReturnCommandProperty); set => SetValue(ReturnCommandProperty, value); }
    public ReturnType ReturnType { get => (ReturnType)GetValue(ReturnTypeProperty); set => SetValue(ReturnTypeProperty, value); }
    public string? ValidationErrorMessage { get => (string?)GetValue(ValidationErrorMessageProperty); set => SetValue(ValidationErrorMessageProperty, value); }
}

/// <summary>How the editor grows with its text.</summary>
public enum EditorAutoSizeOption { Disabled, TextChanges }

/// <summary>Multi-line text input.</summary>
public class RadEditor : RadInputView
{
    public static readonly BindableProperty AutoSizeProperty = Bp.Of<RadEditor, EditorAutoSizeOption>(nameof(AutoSize));

    public EditorAutoSizeOption AutoSize { get => (EditorAutoSizeOption)GetValue(AutoSizeProperty); set => SetValue(AutoSizeProperty, value); }
}

/// <summary>Numeric input: Value is kept within Minimum and Maximum.</summary>
public class RadNumericInput : ContentView
{
    public static readonly BindableProperty MinimumProperty = Bp.Of<RadNumericInput, double>(nameof(Minimum), double.MinValue);
    public static readonly BindableProperty MaximumProperty = Bp.Of<RadNumericInput, double>(nameof(Maximum), double.MaxValue);
    public static readonly BindableProperty StepProperty = Bp.Of<RadNumericInput, double>(nameof(Step), 1d);
    public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(double?), typeof(RadNumericInput), null, BindingMode.TwoWay,
        coerceValue: (b, v) => v is double d ? Math.Clamp(d, ((RadNumericInput)b).Minimum, ((RadNumericInput)b).Maximum) : v);
    public static readonly BindableProperty BorderBrushProperty = Bp.Of<RadNumericInput, Brush?>(nameof(BorderBrush));
    public static readonly BindableProperty BorderThicknessProperty = Bp.Of<RadNumericInput, Thickness>(nameof(BorderThickness));
    public static readonly BindableProperty CornerRadiusProperty = Bp.Of<RadNumericInput, CornerRadius>(nameof(CornerRadius));
    public static readonly BindableProperty DecreaseButtonStyleProperty = Bp.Of<RadNumericInput, Style?>(nameof(DecreaseButtonStyle));
    public static readonly BindableProperty IncreaseButtonStyleProperty = Bp.Of<RadNumericInput, Style?>(nameof(IncreaseButtonStyle));
    public static readonly BindableProperty TextInputStyleProperty = Bp.Of<RadNumericInput, Style?>(nameof(TextInputStyle));

    public double Minimum { get => (double)GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }
    public double Maximum { get => (double)GetValue(MaximumProperty); set => SetValue(MaximumProperty, value); }
    /// <summary>
    /// Step is only stored in this stub, and nothing here changes Value by it, whereas Telerik's
    /// increase and decrease buttons move Value up or down by this amount.
    /// </summary>
    public double Step { get => (double)GetValue(StepProperty); set => SetValue(StepProperty, value); }
    public double? Value { get => (double?)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
    public Brush? BorderBrush { get => (Brush?)GetValue(BorderBrushProperty); set => SetValue(BorderBrushProperty, value); }
    public Thickness BorderThickness { get => (Thickness)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
    public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    public Style? DecreaseButtonStyle { get => (Style?)GetValue(DecreaseButtonStyleProperty); set => SetValue(DecreaseButtonStyleProperty, value); }
    public Style? IncreaseButtonStyle { get => (Style?)GetValue(IncreaseButtonStyleProperty); set => SetValue(IncreaseButtonStyleProperty, value); }
    public Style? TextInputStyle { get => (Style?)GetValue(TextInputStyleProperty); set => SetValue(TextInputStyleProperty, value); }
}

/// <summary>Drop-down selector: SelectedItem and SelectedIndex follow each other and raise SelectionChanged.</summary>
public class RadComboBox : ContentView
{
    public static readonly BindableProperty ItemsSourceProperty = Bp.Of<RadComboBox, IEnumerable?>(nameof(ItemsSource), null, BindingMode.OneWay,
        (b, o, n) => ((RadComboBox)b).OnItemsSourceChanged());
    public static readonly BindableProperty SelectedItemProperty = Bp.Of<RadComboBox, object?>(nameof(SelectedItem), null, BindingMode.TwoWay,
        (b, o, n) => ((RadComboBox)b).OnSelectedItemChanged(n));
    public static readonly BindableProperty SelectedIndexProperty = Bp.Of<RadComboBox, int>(nameof(SelectedIndex), -1, BindingMode.TwoWay,
        (b, o, n) => ((RadComboBox)b).OnSelectedIndexChanged((int)n));
    public static readonly BindableProperty ItemTemplateProperty = Bp.Of<RadComboBox, DataTemplate?>(nameof(ItemTemplate));
    public static readonly BindableProperty SelectedItemTemplateProperty = Bp.Of<RadComboBox, DataTemplate?>(nameof(SelectedItemTemplate));
    /// <summary>
    /// This stub has no SelectionMode or SelectedItems, so there is no multiple selection.
    /// TokenTemplate and ShowMoreTemplate, which Telerik's combo box uses to show the tokens of a
    /// multiple selection, are only stored here.
    /// </summary>
    public static readonly BindableProperty TokenTemplateProperty = Bp.Of<RadComboBox, DataTemplate?>(nameof(TokenTemplate));
    public static readonly BindableProperty ShowMoreTemplateProperty = Bp.Of<RadComboBox, DataTemplate?>(nameof(ShowMoreTemplate));
    public static readonly BindableProperty NoResultsTemplateProperty = Bp.Of<RadComboBox, DataTemplate?>(nameof(NoResultsTemplate));
    public static readonly BindableProperty IsClearButtonVisibleProperty = Bp.Of<RadComboBox, bool>("IsClearButtonVisible", true);
    public static readonly BindableProperty IsFilteringEnabledProperty = Bp.Of<RadComboBox, bool>("IsFilteringEnabled");
    public static readonly BindableProperty TextColorProperty = Bp.Of<RadComboBox, Color?>(nameof(TextColor));
    public static readonly BindableProperty PlaceholderColorProperty = Bp.Of<RadComboBox, Color?>(nameof(PlaceholderColor));
    public static readonly BindableProperty HighlightTextColorProperty = Bp.Of<RadComboBox, Color?>(nameof(HighlightTextColor));
    public static readonly BindableProperty FontSizeProperty = Bp.Of<RadComboBox, double>(nameof(FontSize), 14d);
    public static readonly BindableProperty BorderBrushProperty = Bp.Of<RadComboBox, Brush?>(nameof(BorderBrush));
    public static readonly BindableProperty BorderThicknessProperty = Bp.Of<RadComboBox, Thickness>(nameof(BorderThickness));
    public static readonly BindableProperty CornerRadiusProperty = Bp.Of<RadComboBox, CornerRadius>(nameof(CornerRadius));
    public static readonly BindableProperty ClearButtonStyleProperty = Bp.Of<RadComboBox, Style?>(nameof(ClearButtonStyle));
    public static readonly BindableProperty DropDownButtonStyleProperty = Bp.Of<RadComboBox, Style?>(nameof(DropDownButtonStyle));
    public static readonly BindableProperty TextInputStyleProperty = Bp.Of<RadComboBox, Style?>(nameof(TextInputStyle));
    public static readonly BindableProperty DropDownBackgroundColorProperty = Bp.Of<RadComboBox, Color?>(nameof(DropDownBackgroundColor));
    public static readonly BindableProperty DropDownBorderColorProperty = Bp.Of<RadComboBox, Color?>(nameof(DropDownBorderColor));
    public static readonly BindableProperty DropDownBorderThicknessProperty = Bp.Of<RadComboBox, Thickness>(nameof(DropDownBorderThickness));
    public static readonly BindableProperty DropDownCornerRadiusProperty = Bp.Of<RadComboBox, CornerRadius>(nameof(DropDownCornerRadius));

    public IEnumerable? ItemsSource { get => (IEnumerable?)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
    public object? SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
    public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
    /// <summary>
    /// DisplayMemberPath is only stored in this stub, and nothing reads it. Telerik's combo box
    /// uses it to pick the member of each item that is shown as its text.
    /// </summary>
    public string? DisplayMemberPath { get; set; }
    public string? Placeholder { get; set; }
    public DataTemplate? ItemTemplate { get => (DataTemplate?)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
    public DataTemplate? SelectedItemTemplate { get => (DataTemplate?)GetValue(SelectedItemTemplateProperty); set => SetValue(SelectedItemTemplateProperty, value); }
    public DataTemplate? TokenTemplate { get => (DataTemplate?)GetValue(TokenTemplateProperty); set => SetValue(TokenTemplateProperty, value); }
    public DataTemplate? ShowMoreTemplate { get => (DataTemplate?)GetValue(ShowMoreTemplateProperty); set => SetValue(ShowMoreTemplateProperty, value); }
    public DataTemplate? NoResultsTemplate { get => (DataTemplate?)GetValue(NoResultsTemplateProperty); set => SetValue(NoResultsTemplateProperty, value); }
    public Color? TextColor { get => (Color?)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
    public Color? PlaceholderColor { get => (Color?)GetValue(PlaceholderColorProperty); set => SetValue(PlaceholderColorProperty, value); }
    public Color? HighlightTextColor { get => (Color?)GetValue(HighlightTextColorProperty); set => SetValue(HighlightTextColorProperty, value); }
    public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
    public Brush? BorderBrush { get => (Brush?)GetValue(BorderBrushProperty); set => SetValue(BorderBrushProperty, value); }
    public Thickness BorderThickness { get => (Thickness)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
    public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    public Style? ClearButtonStyle { get => (Style?)GetValue(ClearButtonStyleProperty); set => SetValue(ClearButtonStyleProperty, value); }
    public Style? DropDownButtonStyle { get => (Style?)GetValue(DropDownButtonStyleProperty); set => SetValue(DropDownButtonStyleProperty, value); }
    public Style? TextInputStyle { get => (Style?)GetValue(TextInputStyleProperty); set => SetValue(TextInputStyleProperty, value); }
    public Color? DropDownBackgroundColor { get => (Color?)GetValue(DropDownBackgroundColorProperty); set => SetValue(DropDownBackgroundColorProperty, value); }
    public Color? DropDownBorderColor { get => (Color?)GetValue(DropDownBorderColorProperty); set => SetValue(DropDownBorderColorProperty, value); }
    public Thickness DropDownBorderThickness { get => (Thickness)GetValue(DropDownBorderThicknessProperty); set => SetValue(DropDownBorderThicknessProperty, value); }
    public CornerRadius DropDownCornerRadius { get => (CornerRadius)GetValue(DropDownCornerRadiusProperty); set => SetValue(DropDownCornerRadiusProperty, value); }

    public event EventHandler<ComboBoxSelectionChangedEventArgs>? SelectionChanged;

    /// <summary>The items of ItemsSource as a list.</summary>
    public List<object?> Items => ItemsSource?.Cast<object?>().ToList() ?? new List<object?>();

    bool _syncing;

    void OnItemsSourceChanged()
    {
        if (SelectedItem is not null) Sync(() => SelectedIndex = IndexOf(SelectedItem));
        else if (SelectedIndex >= 0) OnSelectedIndexChanged(SelectedIndex);
    }

    void OnSelectedItemChanged(object? newItem)
    {
        Sync(() => SelectedIndex = IndexOf(newItem));
        SelectionChanged?.Invoke(this, new ComboBoxSelectionChangedEventArgs(newItem is null ? Array.Empty<object>() : new[] { newItem }));
    }

    void OnSelectedIndexChanged(int index)
    {
        if (_syncing) return;
        var items = Items;
        if (index < items.Count) SelectedItem = index >= 0 ? items[index] : null;
    }

    int IndexOf(object? item)
    {
        var i = 0;
        foreach (var x in Items) { if (Equals(x, item)) return i; i++; }
        return -1;
    }

    void Sync(Action action)
    {
        _syncing = true;
        try { action(); } finally { _syncing = false; }
    }
}

/// <summary>
/// Only AddedItems is carried in this stub, so a handler cannot read the item that was deselected.
/// Telerik's selection-changed arguments also report RemovedItems.
/// </summary>
public class ComboBoxSelectionChangedEventArgs : EventArgs
{
    public ComboBoxSelectionChangedEventArgs(IList<object> addedItems) => AddedItems = addedItems;

    public IList<object> AddedItems { get; }
}
