using Microsoft.Maui.Controls;

namespace Telerik.Theming.Platform.Styles
{
    /// <summary>
    /// Styles for the masked entry: nothing else looks up its keys, so it holds only the dictionaries it builds on.
    /// </summary>
    public class MaskedEntry : ResourceDictionary
    {
        public MaskedEntry(ResourceDictionary entry)
        {
            MergedDictionaries.Add(entry);
        }
    }
}
