/*
 * Code-behind for another resource dictionary whose XAML is compiled at build time.
 */
using Microsoft.Maui.Controls.Xaml;

namespace STIGreviewerMAUI.Resources.Styles;

[XamlCompilationAttribute(XamlCompilationOptions.Compile)]
public partial class Helios : ResourceDictionary
{
	public Helios()
	{
		// Adds the resources declared in the XAML to this dictionary.
		InitializeComponent();
	}
}
