/*
 * Backs a XAML resource dictionary compiled at build time; the constructor loads its entries.
 */
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace STIGreviewerMAUI.Resources.Styles;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class StarFleet : ResourceDictionary
{
	public StarFleet()
	{
		InitializeComponent();
	}
}
