/*
 * Holds a MAUI resource dictionary whose XAML is compiled at build time.
 */
namespace Telerik.Theming.Telerik.Swatches
{
    [global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    public partial class PurpleDark : global::Microsoft.Maui.Controls.ResourceDictionary
    {
        public PurpleDark()
        {
            // Loads the resources defined in XAML; without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
