// Stand-in for Telerik UI for MAUI (not served here): theme-only types of Telerik.Maui.Controls.AIPrompt that the theme dictionaries style, bind and template; no behaviour.
using Telerik.Maui.Controls;
namespace Telerik.Maui.Controls.AIPrompt;

public class AIPromptCommandGroupView : ContentView
{
    public static readonly BindableProperty ExpanderStyleProperty = Bp.Of<AIPromptCommandGroupView, Style?>("ExpanderStyle");
}

public class AIPromptCommandItemView : ContentView
{
    public static readonly BindableProperty LabelStyleProperty = Bp.Of<AIPromptCommandItemView, Style?>(nameof(LabelStyle));
    public Style? LabelStyle { get => (Style?)GetValue(LabelStyleProperty); set => SetValue(LabelStyleProperty, value); }
}

public class AIPromptCommandView : ContentView
{
    public static readonly BindableProperty ActualCommandGroupStyleProperty = Bp.Of<AIPromptCommandView, Style?>(nameof(ActualCommandGroupStyle));
    public Style? ActualCommandGroupStyle { get => (Style?)GetValue(ActualCommandGroupStyleProperty); set => SetValue(ActualCommandGroupStyleProperty, value); }
    public static readonly BindableProperty ActualCommandStyleProperty = Bp.Of<AIPromptCommandView, Style?>(nameof(ActualCommandStyle));
    public Style? ActualCommandStyle { get => (Style?)GetValue(ActualCommandStyleProperty); set => SetValue(ActualCommandStyleProperty, value); }
}

public class AIPromptInputSuggestionView : ContentView
{
    public static readonly BindableProperty LabelStyleProperty = Bp.Of<AIPromptInputSuggestionView, Style?>(nameof(LabelStyle));
    public Style? LabelStyle { get => (Style?)GetValue(LabelStyleProperty); set => SetValue(LabelStyleProperty, value); }
}

public class AIPromptInputView : ContentView
{
}

public class AIPromptOutputItemView : ContentView
{
    public static readonly BindableProperty CopyButtonStyleProperty = Bp.Of<AIPromptOutputItemView, Style?>("CopyButtonStyle");
    public static readonly BindableProperty InputTextLabelStyleProperty = Bp.Of<AIPromptOutputItemView, Style?>("InputTextLabelStyle");
    public static readonly BindableProperty RatingStyleProperty = Bp.Of<AIPromptOutputItemView, Style?>("RatingStyle");
    public static readonly BindableProperty ResponseTextLabelStyleProperty = Bp.Of<AIPromptOutputItemView, Style?>("ResponseTextLabelStyle");
    public static readonly BindableProperty RetryButtonStyleProperty = Bp.Of<AIPromptOutputItemView, Style?>("RetryButtonStyle");
    public static readonly BindableProperty TitleLabelStyleProperty = Bp.Of<AIPromptOutputItemView, Style?>("TitleLabelStyle");
}

public class AIPromptOutputView : ContentView
{
    public static readonly BindableProperty ActualOutputItemStyleProperty = Bp.Of<AIPromptOutputView, Style?>(nameof(ActualOutputItemStyle));
    public Style? ActualOutputItemStyle { get => (Style?)GetValue(ActualOutputItemStyleProperty); set => SetValue(ActualOutputItemStyleProperty, value); }
}

public class AIPromptPopupContentView : ContentView
{
    public static readonly BindableProperty ClosePopupButtonStyleProperty = Bp.Of<AIPromptPopupContentView, Style?>("ClosePopupButtonStyle");
}

public class AIPromptRatingView : ContentView
{
}

public class AIPromptView : ContentView
{
}
