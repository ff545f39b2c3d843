/*
 * Resource dictionary whose entries come from its paired XAML, which is compiled at build time.
 */
namespace Telerik.Theming.Telerik.Styles
{
    [global::Microsoft.Maui.Controls.Xaml.XamlCompilationAttribute(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    public partial class SlideView : global::Microsoft.Maui.Controls.ResourceDictionary
    {
        public SlideView()
        {
            // Loads the XAML-defined entries into this dictionary as it is constructed.
            InitializeComponent();
        }
    }
}
