/*
 * Backs a XAML resource dictionary whose markup is compiled at build time.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Telerik.Theming.Telerik.Styles
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AutoComplete : ResourceDictionary
	{
		public AutoComplete()
		{
			// Loads the resources declared in XAML; without this call the dictionary stays empty.
			InitializeComponent();
		}
	}
}
