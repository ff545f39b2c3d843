// Stand-in for Telerik UI for MAUI (not served here): buttons.
using System.Windows.Input;

namespace Telerik.Maui.Controls;

/// <summary>Templated button base: border values, Command and Clicked.</summary>
public class RadButtonBase : TemplatedView
{
    public static readonly BindableProperty BorderBrushProperty = Bp.Of<RadButtonBase, Brush?>(nameof(BorderBrush));
    public static readonly BindableProperty BorderThicknessProperty = Bp.Of<RadButtonBase, Thickness>(nameof(BorderThickness));
    public static readonly BindableProperty CornerRadiusProperty = Bp.Of<RadButtonBase, CornerRadius>(nameof(CornerRadius));
    public static readonly BindableProperty CommandProperty = Bp.Of<RadButtonBase, ICommand?>(nameof(Command));
    public static readonly BindableProperty CommandParameterProperty = Bp.Of<RadButtonBase, object?>(nameof(CommandParameter));

    public Brush? BorderBrush { get => (Brush?)GetValue(BorderBrushProperty); set => SetValue(BorderBrushProperty, value); }
    public Thickness BorderThickness { get => (Thickness)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
    public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    public ICommand? Command { get => (ICommand?)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
    public object? CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

    /// <summary>
    /// No gesture is attached in this stub, so a tap raises nothing and only a call to SendClicked
    /// does, unlike Telerik's buttons, which raise Clicked on a tap.
    /// </summary>
    public event EventHandler? Clicked;

    /// <summary>Raises Clicked and runs the Command when it can execute (what a tap does).</summary>
    public void SendClicked()
    {
        if (!IsEnabled) return;
        Clicked?.Invoke(this, EventArgs.Empty);
        if (Command?.CanExecute(CommandParameter) == true) Command.Execute(CommandParameter);
    }
}

/// <summary>Button whose content is any object (text, glyph or view).</summary>
public class RadTemplatedButton : RadButtonBase
{
    public static readonly BindableProperty ContentProperty = Bp.Of<RadTemplatedButton, object?>(nameof(Content));
    public static readonly BindableProperty FontFamilyProperty = Bp.Of<RadTemplatedButton, string?>(nameof(FontFamily));
    public static readonly BindableProperty FontSizeProperty = Bp.Of<RadTemplatedButton, double>(nameof(FontSize), 14d);
    public static readonly BindableProperty TextColorProperty = Bp.Of<RadTemplatedButton, Color?>(nameof(TextColor));
    public static readonly BindableProperty HorizontalTextAlignmentProperty = Bp.Of<RadTemplatedButton, TextAlignment>(nameof(HorizontalTextAlignment));
    public static readonly BindableProperty VerticalTextAlignmentProperty = Bp.Of<RadTemplatedButton, TextAlignment>(nameof(VerticalTextAlignment));
    public static readonly BindableProperty ActualClearButtonCommandProperty = Bp.Of<RadTemplatedButton, ICommand?>(nameof(ActualClearButtonCommand));
    public static readonly BindableProperty ActualIsClearButtonVisibleProperty = Bp.Of<RadTemplatedButton, bool>(nameof(ActualIsClearButtonVisible));
    public static readonly BindableProperty IncreaseButtonTextProperty = Bp.Of<RadTemplatedButton, string?>(nameof(IncreaseButtonText));
    public static readonly BindableProperty DecreaseButtonTextProperty = Bp.Of<RadTemplatedButton, string?>(nameof(DecreaseButtonText));
    public static readonly BindableProperty IncreaseCommandProperty = Bp.Of<RadTemplatedButton, ICommand?>(nameof(IncreaseCommand));
    public static readonly BindableProperty DecreaseCommandProperty = Bp.Of<RadTemplatedButton, ICommand?>(nameof(DecreaseCommand));

    public object? Content { get => GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    public string? FontFamily { get => (string?)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
    public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
    public Color? TextColor { get => (Color?)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
    public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
    public TextAlignment VerticalTextAlignment { get => (TextAlignment)GetValue(VerticalTextAlignmentProperty); set => SetValue(VerticalTextAlignmentProperty, value); }
    public ICommand? ActualClearButtonCommand { get => (ICommand?)GetValue(ActualClearButtonCommandProperty); set => SetValue(ActualClearButtonCommandProperty, value); }
    public bool ActualIsClearButtonVisible { get => (bool)GetValue(ActualIsClearButtonVisibleProperty); set => SetValue(ActualIsClearButtonVisibleProperty, value); }
    public string? IncreaseButtonText { get => (string?)GetValue(IncreaseButtonTextProperty); set => SetValue(IncreaseButtonTextProperty, value); }
    public string? DecreaseButtonText { get => (string?)GetValue(DecreaseButtonTextProperty); set => SetValue(DecreaseButtonTextProperty, value); }
    public ICommand? IncreaseCommand { get => (ICommand?)GetValue(IncreaseCommandProperty); set => SetValue(IncreaseCommandProperty, value); }
    public ICommand? DecreaseCommand { get => (ICommand?)GetValue(DecreaseCommandProperty); set => SetValue(DecreaseCommandProperty, value); }
}

/// <summary>Templated button with a toggled look.</summary>
public class RadToggleButton : RadTemplatedButton
{
}

/// <summary>Text button: a MAUI Button (Text, Command, Clicked) with Telerik's extra layout values.</summary>
public class RadButton : Button
{
    public static readonly BindableProperty BorderThicknessProperty = Bp.Of<RadButton, Thickness>(nameof(BorderThickness));
    public static readonly BindableProperty HorizontalContentAlignmentProperty = Bp.Of<RadButton, TextAlignment>(nameof(HorizontalContentAlignment), TextAlignment.Center);
    public static readonly BindableProperty VerticalContentAlignmentProperty = Bp.Of<RadButton, TextAlignment>(nameof(VerticalContentAlignment), TextAlignment.Center);

    public Thickness BorderThickness { get => (Thickness)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
    public TextAlignment HorizontalContentAlignment { get => (TextAlignment)GetValue(HorizontalContentAlignmentProperty); set => SetValue(HorizontalContentAlignmentProperty, value); }
    public TextAlignment VerticalContentAlignment { get => (TextAlignment)GetValue(VerticalContentAlignmentProperty); set => SetValue(VerticalContentAlignmentProperty, value); }
}
