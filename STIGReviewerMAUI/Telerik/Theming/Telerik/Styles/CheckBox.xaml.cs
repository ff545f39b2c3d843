/*
 * Defines a resource dictionary whose entries come from its paired XAML, compiled at build time.
 */
namespace Telerik.Theming.Telerik.Styles
{
    [global::Microsoft.Maui.Controls.Xaml.XamlCompilationAttribute(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    public partial class CheckBox : global::Microsoft.Maui.Controls.ResourceDictionary
    {
        public CheckBox()
        {
            // Fills the dictionary from that compiled XAML markup.
            InitializeComponent();
        }
    }
}
