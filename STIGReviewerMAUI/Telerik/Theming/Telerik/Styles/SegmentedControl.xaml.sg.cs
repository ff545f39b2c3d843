/*
 * Declares a XAML-compiled ResourceDictionary whose entries come from its markup.
 */
namespace Telerik.Theming.Telerik.Styles
{
    [global::Microsoft.Maui.Controls.Xaml.XamlCompilationAttribute(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    public partial class SegmentedControl : global::Microsoft.Maui.Controls.ResourceDictionary
    {

                public SegmentedControl()
                {
                   // Loads the markup's resources into this dictionary; without this call the
                   // dictionary stays empty.
                   InitializeComponent();
                }
    }
}
