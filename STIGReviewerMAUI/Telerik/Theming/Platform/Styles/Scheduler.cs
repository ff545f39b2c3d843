using Microsoft.Maui.Controls;

namespace Telerik.Theming.Platform.Styles
{
    /// <summary>
    /// Styles for the scheduler; no key of it is looked up elsewhere.
    /// </summary>
    public class Scheduler : ResourceDictionary
    {
    }
}
