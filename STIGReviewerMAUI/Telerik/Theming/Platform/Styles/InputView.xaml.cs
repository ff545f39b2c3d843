/*
 * Code-behind for a XAML resource dictionary compiled at build time.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Telerik.Theming.Platform.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InputView : ResourceDictionary
    {
        public InputView()
        {
            // Loads the XAML-defined entries; without it the dictionary stays empty.
            InitializeComponent();
        }
    }
}
