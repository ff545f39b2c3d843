/*
 * Builds a compiled XAML resource dictionary on top of a caller-supplied dictionary that is merged
 * in first.
 */
namespace Telerik.Theming.Telerik.Styles;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ComboBox : global::Microsoft.Maui.Controls.ResourceDictionary
{
    public ComboBox(ResourceDictionary buttons)
    {
        // Merging first means the supplied entries are already reachable when the compiled XAML
        // loads.
        this.MergedDictionaries.Add(buttons);
        this.InitializeComponent();
    }

}
