using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Telerik.Theming.Platform.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Buttons : ResourceDictionary
    {
        /// <summary>
        /// The button styles other dictionaries build on (RadButtonStyle, RadButtonVisualStates).
        /// </summary>
        public Buttons()
        {
            InitializeComponent();
        }
    }
}
