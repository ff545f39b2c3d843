// Stand-in for Telerik UI for MAUI (not served here): theme-only types of Telerik.Maui.Controls.PromptInput that the theme dictionaries style, bind and template; no behaviour.
using Telerik.Maui.Controls;
namespace Telerik.Maui.Controls.PromptInput;

public class PromptInputAttachedFileItemView : ContentView
{
    public static readonly BindableProperty AttachedFileProperty = Bp.Of<PromptInputAttachedFileItemView, object?>(nameof(AttachedFile));
    public object? AttachedFile { get => GetValue(AttachedFileProperty); set => SetValue(AttachedFileProperty, value); }
    public static readonly BindableProperty ImageStyleProperty = Bp.Of<PromptInputAttachedFileItemView, Style?>(nameof(ImageStyle));
    public Style? ImageStyle { get => (Style?)GetValue(ImageStyleProperty); set => SetValue(ImageStyleProperty, value); }
    public static readonly BindableProperty RemoveButtonStyleProperty = Bp.Of<PromptInputAttachedFileItemView, Style?>("RemoveButtonStyle");
    public static readonly BindableProperty SubtitleStyleProperty = Bp.Of<PromptInputAttachedFileItemView, Style?>("SubtitleStyle");
    public static readonly BindableProperty TitleStyleProperty = Bp.Of<PromptInputAttachedFileItemView, Style?>("TitleStyle");
}

/// <summary>
/// In this stub, no views are built from AttachedFiles and the remove command is never invoked.
/// </summary>
public class PromptInputAttachedFilesView : ContentView
{
    public static readonly BindableProperty AttachedFilesProperty = Bp.Of<PromptInputAttachedFilesView, System.Collections.IEnumerable?>(nameof(AttachedFiles));
    public System.Collections.IEnumerable? AttachedFiles { get => (System.Collections.IEnumerable?)GetValue(AttachedFilesProperty); set => SetValue(AttachedFilesProperty, value); }
    public static readonly BindableProperty RemoveAttachedFileCommandProperty = Bp.Of<PromptInputAttachedFilesView, System.Windows.Input.ICommand?>(nameof(RemoveAttachedFileCommand));
    public System.Windows.Input.ICommand? RemoveAttachedFileCommand { get => (System.Windows.Input.ICommand?)GetValue(RemoveAttachedFileCommandProperty); set => SetValue(RemoveAttachedFileCommandProperty, value); }
}
