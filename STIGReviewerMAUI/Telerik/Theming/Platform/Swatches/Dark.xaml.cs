/*
 * Builds a dark-swatch resource dictionary holding a primary color, then loads its XAML-defined
 * resources.
 */
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls;
namespace Telerik.Theming.Platform.Swatches
{
        [XamlCompilation(XamlCompilationOptions.Skip)]
		public partial class Dark : Microsoft.Maui.Controls.ResourceDictionary
	{
		public Dark()
		{
// The color is added before InitializeComponent, so it is already in the dictionary when the XAML
// resources load.
this.Add("RadPrimaryColor", global::Microsoft.Maui.Graphics.Color.FromArgb ("#0A84FF"));			InitializeComponent();
		}
	}
}
