/*
 * Resource dictionary whose entries, declared in its paired XAML, load on construction.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Telerik.Theming.Telerik.Styles
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DataPager : ResourceDictionary
	{
		public DataPager()
		{
			// Without this call the dictionary stays empty.
			InitializeComponent();
		}
	}
}
