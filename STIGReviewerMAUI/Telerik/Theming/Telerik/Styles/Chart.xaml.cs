/*
 * Compiled XAML resource dictionary whose constructor loads the resources declared in its markup.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Telerik.Theming.Telerik.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Chart : ResourceDictionary
    {
        public Chart()
        {
            // Without this call the dictionary stays empty, because its entries come from the
            // paired XAML.
            InitializeComponent();
        }
    }
}
