/*
 * A resource dictionary whose entries come from its paired XAML, compiled at build time.
 */
namespace Telerik.Theming.Telerik.Styles
{
    [global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    public partial class BadgeView : Microsoft.Maui.Controls.ResourceDictionary
    {
        public BadgeView()
        {
            // Loads the XAML-defined entries; without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
