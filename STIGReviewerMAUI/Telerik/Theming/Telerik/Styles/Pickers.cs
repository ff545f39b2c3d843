using Microsoft.Maui.Controls;

namespace Telerik.Theming.Telerik.Styles
{
    /// <summary>
    /// Styles for the pickers: nothing else looks up its keys, so it holds only the dictionaries it builds on.
    /// </summary>
    public class Pickers : ResourceDictionary
    {
        public Pickers(ResourceDictionary buttons)
        {
            MergedDictionaries.Add(buttons);
        }
    }
}
