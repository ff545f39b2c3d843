/*
 * Builds a resource dictionary by adding one color entry in code, then loading its compiled XAML
 * content.
 */
#pragma warning disable XFS0009,XFS0014 // Possible usage of non-localized string, Targeting a XamlC specific pseudo-class

namespace Telerik.Theming.Platform.Swatches
{
    [Microsoft.Maui.Controls.Xaml.XamlCompilationAttribute(Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    public partial class Light : Microsoft.Maui.Controls.ResourceDictionary
    {
        public Light()
        {
            // Added before InitializeComponent, so the key already exists while the XAML content
            // loads.
            base.Add("RadPrimaryColor", global::Microsoft.Maui.Graphics.Color.FromArgb("#007AFF"));
            InitializeComponent();
        }
    }
}
