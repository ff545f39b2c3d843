/*
 * A resource dictionary, compiled from its paired XAML, that fills itself with the resources
 * declared there.
 */
namespace Telerik.Theming.Platform.Styles
{ 
    [global::Microsoft.Maui.Controls.Xaml.XamlCompilationAttribute(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    public partial class LinearProgressBar : global::Microsoft.Maui.Controls.ResourceDictionary
    {
        public LinearProgressBar()
        {
            // Without this call the dictionary stays empty when merged.
            InitializeComponent();
        }
    }
}
