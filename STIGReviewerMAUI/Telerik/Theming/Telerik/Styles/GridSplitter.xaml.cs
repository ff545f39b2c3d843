/*
 * Compiled partial resource dictionary paired with a XAML file of the same name.
 */
namespace Telerik.Theming.Telerik.Styles;

[global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
public partial class GridSplitter : global::Microsoft.Maui.Controls.ResourceDictionary {
    public GridSplitter() {
        // Without this call the dictionary holds no resources.
        InitializeComponent();
    }
}
