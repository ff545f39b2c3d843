/*
 * Code-behind for a resource dictionary whose XAML is compiled at build time.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Telerik.Theming.Platform.Styles;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class DataForm : ResourceDictionary
{
    public DataForm()
    {
        // Loads the resources declared in the paired XAML markup into this dictionary.
        InitializeComponent();
    }
}
