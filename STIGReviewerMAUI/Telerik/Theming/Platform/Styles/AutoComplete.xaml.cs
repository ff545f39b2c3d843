/*
 * Code-behind for a compiled XAML resource dictionary whose constructor loads the resources
 * declared in markup.
 */
namespace Telerik.Theming.Platform.Styles
{
    [global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    public partial class AutoComplete : global::Microsoft.Maui.Controls.ResourceDictionary
    {
        
        public AutoComplete()
        {
            // Without this call the dictionary stays empty of its XAML-declared entries.
            InitializeComponent();
        }
    }
}
