namespace Telerik.Theming.Telerik.Styles;

public partial class AIPrompt : global::Microsoft.Maui.Controls.ResourceDictionary
{
    /// <summary>
    /// Builds a typed one-way binding from an AIPromptOutputView to its ActualOutputItemStyle,
    /// taking the source from the markup extension so it matches what the XAML declared.
    /// </summary>
    internal static global::Microsoft.Maui.Controls.BindingBase CreateOutputItemStyleBinding(global::Microsoft.Maui.Controls.Xaml.BindingExtension @extension)
    {
        // No converter is supplied, so the Style read from the view is passed through unchanged.
        global::System.Action<global::Telerik.Maui.Controls.AIPrompt.AIPromptOutputView, global::Microsoft.Maui.Controls.Style> cvt = null;
        // The getter always reports success, so a null ActualOutputItemStyle is applied as null
        // instead of falling back; the handler entry listens on the view itself for changes to the
        // property name given.
        var obj = new global::Microsoft.Maui.Controls.Internals.TypedBinding<global::Telerik.Maui.Controls.AIPrompt.AIPromptOutputView, global::Microsoft.Maui.Controls.Style>(
            static source => (source.ActualOutputItemStyle, true), cvt,
            new global::System.Tuple<global::System.Func<global::Telerik.Maui.Controls.AIPrompt.AIPromptOutputView, object>, string>[]
            {
                new global::System.Tuple<global::System.Func<global::Telerik.Maui.Controls.AIPrompt.AIPromptOutputView, object>, string>(static source => source, "ActualOutputItemStyle")
            });
        ((global::Microsoft.Maui.Controls.Internals.TypedBindingBase)obj).Source = @extension.Source;
        return obj;
    }

    /// <summary>
    /// Same pattern as the output item binding, reading ActualCommandStyle from an
    /// AIPromptCommandView; the property name string must match the getter or updates are missed.
    /// </summary>
    internal static global::Microsoft.Maui.Controls.BindingBase CreateCommandStyleBinding(global::Microsoft.Maui.Controls.Xaml.BindingExtension @extension)
    {
        global::System.Action<global::Telerik.Maui.Controls.AIPrompt.AIPromptCommandView, global::Microsoft.Maui.Controls.Style> cvt = null;
        var obj = new global::Microsoft.Maui.Controls.Internals.TypedBinding<global::Telerik.Maui.Controls.AIPrompt.AIPromptCommandView, global::Microsoft.Maui.Controls.Style>(
            static source => (source.ActualCommandStyle, true), cvt,
            new global::System.Tuple<global::System.Func<global::Telerik.Maui.Controls.AIPrompt.AIPromptCommandView, object>, string>[]
            {
                new global::System.Tuple<global::System.Func<global::Telerik.Maui.Controls.AIPrompt.AIPromptCommandView, object>, string>(static source => source, "ActualCommandStyle")
            });
        ((global::Microsoft.Maui.Controls.Internals.TypedBindingBase)obj).Source = @extension.Source;
        return obj;
    }

    /// <summary>
    /// Reads ActualCommandGroupStyle, again from AIPromptCommandView, so command groups share the
    /// command view type.
    /// </summary>
    internal static global::Microsoft.Maui.Controls.BindingBase CreateCommandGroupStyleBinding(global::Microsoft.Maui.Controls.Xaml.BindingExtension @extension)
    {
        global::System.Action<global::Telerik.Maui.Controls.AIPrompt.AIPromptCommandView, global::Microsoft.Maui.Controls.Style> cvt = null;
        var obj = new global::Microsoft.Maui.Controls.Internals.TypedBinding<global::Telerik.Maui.Controls.AIPrompt.AIPromptCommandView, global::Microsoft.Maui.Controls.Style>(
            static source => (source.ActualCommandGroupStyle, true), cvt,
            new global::System.Tuple<global::System.Func<global::Telerik.Maui.Controls.AIPrompt.AIPromptCommandView, object>, string>[]
            {
                new global::System.Tuple<global::System.Func<global::Telerik.Maui.Controls.AIPrompt.AIPromptCommandView, object>, string>(static source => source, "ActualCommandGroupStyle")
            });
        ((global::Microsoft.Maui.Controls.Internals.TypedBindingBase)obj).Source = @extension.Source;
        return obj;
    }
}
