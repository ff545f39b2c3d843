using Microsoft.Maui.Controls;

namespace Telerik.Theming.Platform.Styles
{
    /// <summary>
    /// Styles for the rich text editor: nothing else looks up its keys, so it holds only the dictionaries it builds on.
    /// </summary>
    public class RichTextEditor : ResourceDictionary
    {
        public RichTextEditor(ResourceDictionary buttons, ResourceDictionary toolbar)
        {
            MergedDictionaries.Add(buttons);
            MergedDictionaries.Add(toolbar);
        }
    }
}
