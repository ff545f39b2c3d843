/*
 * A resource dictionary whose entries come from its XAML, compiled at build time.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Telerik.Theming.Platform.Styles {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NumericInput : ResourceDictionary {
        public NumericInput() {
            // Fills this dictionary with the resources declared in the XAML.
            InitializeComponent();
        }
    }
}
