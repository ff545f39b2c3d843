/*
 * Code-behind for a XAML resource dictionary that is compiled at build time.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace STIGreviewerMAUI.Resources.Styles;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class CrimsonCommand : ResourceDictionary
{
	public CrimsonCommand()
	{
		// Without this call the dictionary stays empty.
		InitializeComponent();
	}
}
