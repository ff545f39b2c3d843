/*
 * Code-behind for a compiled XAML resource dictionary.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace STIGreviewerMAUI.Resources.Styles {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Celadon : ResourceDictionary {
        public Celadon() {
            // Fills the dictionary from its paired XAML markup.
            this.InitializeComponent();
        }
    }
}
