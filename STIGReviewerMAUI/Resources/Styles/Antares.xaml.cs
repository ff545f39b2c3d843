/*
 * Backs another XAML resource dictionary, whose constructor fills it from its markup by calling
 * InitializeComponent.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;

namespace STIGreviewerMAUI.Resources.Styles
{
	public partial class Antares : ResourceDictionary
	{
		public Antares()
		{
			InitializeComponent();
		}
	}
}
