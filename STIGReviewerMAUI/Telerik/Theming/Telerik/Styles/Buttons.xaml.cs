using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Telerik.Theming.Telerik.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Buttons : ResourceDictionary
    {
        /// <summary>
        /// The button styles other dictionaries build on (RadButtonStyle, RadPrimaryButtonStyle and the templated-button styles).
        /// </summary>
        public Buttons()
        {
            InitializeComponent();
        }
    }
}
