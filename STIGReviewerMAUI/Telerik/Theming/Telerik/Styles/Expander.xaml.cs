/*
 * Partial resource dictionary whose XAML is compiled at build time and loaded on construction.
 */
namespace Telerik.Theming.Telerik.Styles;

[global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
public partial class Expander : global::Microsoft.Maui.Controls.ResourceDictionary {
    public Expander() {
        InitializeComponent();
    }
}
