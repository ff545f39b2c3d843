/*
 * Defines a second MAUI resource dictionary, built the same way: its entries load from its paired
 * XAML markup.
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
	public partial class AzureCommand : global::Microsoft.Maui.Controls.ResourceDictionary
	{
		public AzureCommand()
		{
			// Fills the dictionary from its XAML so it is ready once the constructor returns.
			InitializeComponent();
		}
	}
}
