/*
 * Resource dictionary whose XAML-declared entries are loaded on construction.
 */
namespace Telerik.Theming.Telerik.Swatches
{
    public partial class TurquoiseDark : global::Microsoft.Maui.Controls.ResourceDictionary
    {

        public TurquoiseDark()
        {
            // Without this call, the XAML-defined resources are not added.
            InitializeComponent();
        }
    }
}
