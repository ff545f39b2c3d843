/*
 * A resource dictionary whose entries come from paired, compile-time XAML.
 */
namespace Telerik.Theming.Platform.Styles {
    [global::Microsoft.Maui.Controls.Xaml.XamlCompilationAttribute((global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile))]
    public partial class Accordion : global::Microsoft.Maui.Controls.ResourceDictionary {
        public Accordion() {
            // This call loads the XAML-defined entries into this dictionary.
            this.InitializeComponent();
        }
    }
}
