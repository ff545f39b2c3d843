/*
 * Code-behind for a build-time compiled XAML resource dictionary; construction loads its
 * markup-defined resources.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Telerik.Theming.Telerik.Styles
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SignaturePad : ResourceDictionary
	{
		/// <summary>
		/// InitializeComponent is generated from the paired XAML; without this call the dictionary
		/// stays empty.
		/// </summary>
		public SignaturePad() => InitializeComponent();
	}
}
