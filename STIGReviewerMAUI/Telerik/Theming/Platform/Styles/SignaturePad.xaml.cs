/*
 * Provides a resource dictionary whose entries are defined in its paired XAML markup and loaded
 * when an instance is constructed.
 */
namespace Telerik.Theming.Platform.Styles
{
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Controls.Xaml;
    
    
    [global::Microsoft.Maui.Controls.Xaml.XamlCompilationAttribute(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    public partial class SignaturePad : Microsoft.Maui.Controls.ResourceDictionary
    {
        
        public SignaturePad()
        {
            // Loads the entries from the paired XAML; without this call the dictionary holds none
            // of them.
            this.InitializeComponent();
        }
    }
}
