namespace Telerik.Theming.Telerik.Styles;

using Microsoft.Maui.Controls;

/// <summary>
/// The control styles for the control named Scheduler from the Telerik.
/// </summary>
public partial class Scheduler : ResourceDictionary
{
    /// <summary>
    /// Initializes new instance of <see cref="Scheduler" />.
    /// </summary>
    /// <param name="buttons">Provide value for the button styles and subsequent properties dependent on them.</param>
    public Scheduler(ResourceDictionary buttons)
    {
        // Merge the button styles before InitializeComponent so the scheduler styles it loads can
        // resolve resources that depend on them.
        this.MergedDictionaries.Add(buttons);
        this.InitializeComponent();
    }
}
