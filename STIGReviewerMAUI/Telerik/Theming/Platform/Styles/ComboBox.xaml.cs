/*
 * A XAML-compiled resource dictionary whose entries are declared in its paired XAML file.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Telerik.Theming.Platform.Styles {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComboBox : global::Microsoft.Maui.Controls.ResourceDictionary {
        
        public ComboBox() {
            // Loads the XAML-declared resources; without this call the dictionary stays empty.
            this.InitializeComponent();
        }
    }
}
