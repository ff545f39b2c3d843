/*
 * Code-behind for a XAML resource dictionary, whose markup is compiled at build time.
 */
using Microsoft.Maui.Controls.Xaml;

namespace STIGreviewerMAUI.Resources.Styles;

[XamlCompilationAttribute(XamlCompilationOptions.Compile)]
public partial class HarborBold : ResourceDictionary
{
	public HarborBold()
	{
		InitializeComponent();
	}
}
