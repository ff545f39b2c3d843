/*
 * Code-behind for a compiled XAML resource dictionary, whose entries are filled in when an
 * instance is constructed.
 */
using Telerik.Maui;

#pragma warning disable IDE0005
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls.StyleSheets;
using Telerik.Maui.Controls;
#pragma warning restore IDE0005 
namespace Telerik.Theming.Telerik.Styles
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Toolbar : ResourceDictionary
	{
        public Toolbar() 
		{
			// Loads the entries declared in the paired XAML; without this call the dictionary
			// would stay empty.
			InitializeComponent();
		}
	}
}
