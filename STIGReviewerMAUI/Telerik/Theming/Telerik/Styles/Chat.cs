using Microsoft.Maui.Controls;

namespace Telerik.Theming.Telerik.Styles
{
    /// <summary>
    /// Styles for the chat: nothing else looks up its keys, so it holds only the dictionaries it builds on.
    /// </summary>
    public class Chat : ResourceDictionary
    {
        public Chat(ResourceDictionary buttons, ResourceDictionary promptInput, ResourceDictionary collectionView)
        {
            MergedDictionaries.Add(buttons);
            MergedDictionaries.Add(promptInput);
            MergedDictionaries.Add(collectionView);
        }
    }
}
