/*
 * Code-behind for a XAML-compiled resource dictionary.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Telerik.Theming.Telerik.Styles
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NavigationView : ResourceDictionary
	{
		public NavigationView()
		{
			// Loads entries from the XAML markup; without this call the dictionary stays empty.
			this.InitializeComponent();
		}
	}
}
