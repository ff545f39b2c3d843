using Microsoft.Maui.Controls;

namespace Telerik.Theming.Telerik.Styles
{
    /// <summary>
    /// Styles for the numeric input: nothing else looks up its keys, so it holds only the dictionaries it builds on.
    /// </summary>
    public class NumericInput : ResourceDictionary
    {
        public NumericInput(ResourceDictionary buttons)
        {
            MergedDictionaries.Add(buttons);
        }
    }
}
