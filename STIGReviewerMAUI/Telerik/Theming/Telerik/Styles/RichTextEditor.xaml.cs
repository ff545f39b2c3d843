using Telerik.Maui;
using Telerik.Maui.Controls;
using Telerik.Maui.Controls.RichTextEditor;

namespace Telerik.Theming.Telerik.Styles;

/// <summary>
/// Implement some custom members so we can work with RichTextEditor styles easier.
/// </summary>
public partial class RichTextEditor
{
    /// <summary>
    /// Create a new RichTextEditor including Buttons.
    /// </summary>
    /// <param name="buttons">The buttons.</param>
    /// <param name="toolbar">The toolbar.</param>
    public RichTextEditor(ResourceDictionary buttons, ResourceDictionary toolbar)
    {
        // Merging before InitializeComponent lets this file's StaticResource lookups
        // (ButtonToolbarItemViewBaseStyle, RadToolbarStyle) resolve; parsing first would fail on
        // the missing keys.
        this.MergedDictionaries.Add(buttons);
        this.MergedDictionaries.Add(toolbar);

        this.InitializeComponent();
    }
}
