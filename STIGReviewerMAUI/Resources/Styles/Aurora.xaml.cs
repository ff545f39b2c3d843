/*
 * Defines a MAUI resource dictionary whose entries come from its paired XAML markup, filled in
 * when constructed.
 */
using System.CodeDom.Compiler;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls.PlatformConfiguration;
using STIGreviewerMAUI.Resources.Styles;
using Microsoft.Maui.Graphics;

namespace STIGreviewerMAUI.Resources.Styles
{
	public partial class Aurora : global::Microsoft.Maui.Controls.ResourceDictionary
	{
		public Aurora()
		{
			// Adds the XAML-declared resources to this dictionary; before this call it is empty.
			InitializeComponent();
		}
	}
}
