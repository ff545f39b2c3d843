/*
 * Resource dictionary whose entries come from XAML compiled at build time and loaded on
 * construction.
 */
using Microsoft.Maui.Controls;

namespace Telerik.Theming.Telerik.Swatches
{
    [global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    public partial class OceanBlue : global::Microsoft.Maui.Controls.ResourceDictionary
    {
        public OceanBlue()
        {
            // Fills this dictionary from its compiled XAML markup.
            this.InitializeComponent();
        }
    }
}
