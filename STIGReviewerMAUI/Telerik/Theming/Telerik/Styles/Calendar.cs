/*
 * Defines a XAML resource dictionary, compiled at build time, whose constructor loads its declared
 * resources.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Telerik.Theming.Telerik.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Calendar : ResourceDictionary
    {
        public Calendar()
        {
            // Fills this dictionary with the resources declared in its XAML.
            InitializeComponent();
        }
    }
}
