/*
 * Code-behind for another XAML resource dictionary compiled at build time.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace STIGreviewerMAUI.Resources.Styles;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class Daybreak : ResourceDictionary
{
	public Daybreak()
	{
		// Fills this dictionary from its paired XAML.
		InitializeComponent();
	}
}
