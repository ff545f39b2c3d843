/*
 * Code-behind for a MAUI resource dictionary whose XAML is compiled at build time.
 */
namespace Telerik.Theming.Platform.Styles;

[Microsoft.Maui.Controls.Xaml.XamlCompilation(Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
public partial class Rating : global::Microsoft.Maui.Controls.ResourceDictionary
{
    public Rating()
    {
        // Fills the dictionary with the resources declared in its XAML.
        InitializeComponent();
    }
}
