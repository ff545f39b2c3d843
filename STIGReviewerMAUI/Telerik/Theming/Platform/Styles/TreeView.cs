using Microsoft.Maui.Controls;

namespace Telerik.Theming.Platform.Styles
{
    /// <summary>
    /// Styles for the tree view; no key of it is looked up elsewhere.
    /// </summary>
    public class TreeView : ResourceDictionary
    {
    }
}
