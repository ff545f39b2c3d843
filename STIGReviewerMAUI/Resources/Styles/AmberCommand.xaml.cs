/*
 * Code-behind for a XAML resource dictionary; its constructor loads the resources declared in its
 * markup through InitializeComponent.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;

namespace STIGreviewerMAUI.Resources.Styles
{
	public partial class AmberCommand : ResourceDictionary
	{
		public AmberCommand()
		{
			InitializeComponent();
		}
	}
}
