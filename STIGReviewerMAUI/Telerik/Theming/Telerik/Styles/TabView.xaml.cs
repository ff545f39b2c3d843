/*
 * Defines a XAML resource dictionary, compiled ahead of time, that loads its resources on
 * construction.
 */
namespace Telerik.Theming.Telerik.Styles
{
	[global::Microsoft.Maui.Controls.Xaml.XamlCompilation (global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
	public partial class TabView : global::Microsoft.Maui.Controls.ResourceDictionary
	{
		/// <summary>
		/// InitializeComponent fills the dictionary from its XAML; without it, no resources would
		/// exist.
		/// </summary>
		public TabView () => InitializeComponent ();
	}
}
