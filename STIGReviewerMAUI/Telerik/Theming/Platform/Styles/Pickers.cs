using Microsoft.Maui.Controls;

namespace Telerik.Theming.Platform.Styles
{
    /// <summary>
    /// Styles for the pickers; no key of it is looked up elsewhere.
    /// </summary>
    public class Pickers : ResourceDictionary
    {
    }
}
