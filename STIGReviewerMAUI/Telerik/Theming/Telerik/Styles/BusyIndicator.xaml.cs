/*
 * Code-behind for a XAML resource dictionary that is compiled at build time and filled when
 * constructed.
 */
namespace Telerik.Theming.Telerik.Styles
{
	[global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
	public partial class BusyIndicator : global::Microsoft.Maui.Controls.ResourceDictionary
	{
		public BusyIndicator()
		{
			// Loads the compiled XAML resources into this dictionary; without this call it stays
			// empty.
			InitializeComponent();
		}
	}
}
