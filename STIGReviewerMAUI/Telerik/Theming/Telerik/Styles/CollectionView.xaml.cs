/*
 * Code-behind for a build-time compiled XAML resource dictionary.
 */
namespace Telerik.Theming.Telerik.Styles {
    [global::Microsoft.Maui.Controls.Xaml.XamlCompilationAttribute(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    public partial class CollectionView : global::Microsoft.Maui.Controls.ResourceDictionary {
        public CollectionView() {
            // Fills the dictionary from its XAML; skipping this leaves it empty.
            InitializeComponent();
        }
    }
}
