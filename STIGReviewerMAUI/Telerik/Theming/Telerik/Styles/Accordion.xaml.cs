/*
 * Resource dictionary filled from its paired XAML markup, which the attribute compiles at build
 * time.
 */
namespace Telerik.Theming.Telerik.Styles;

[global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
public partial class Accordion : global::Microsoft.Maui.Controls.ResourceDictionary
{
    public Accordion()
    {
        // Loads the XAML-declared resources into this dictionary when it is constructed.
        InitializeComponent();
    }
}
