/*
 * Resource dictionary whose XAML is compiled and loaded into each new instance.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Telerik.Theming.Telerik.Styles;
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class Rating : ResourceDictionary
{
	/// <summary>
	/// The XAML-generated InitializeComponent fills this dictionary with its entries.
	/// </summary>
	public Rating()
		=> InitializeComponent();
}
