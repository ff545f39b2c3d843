/*
 * Resource dictionary whose entries are defined in paired XAML, compiled at build time rather than
 * parsed at runtime.
 */
namespace Telerik.Theming.Telerik.Styles;

[global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
public partial class LinearProgressBar : global::Microsoft.Maui.Controls.ResourceDictionary
{
	public LinearProgressBar()
	{
		// Loads the XAML-defined entries; without this call the dictionary stays empty.
		InitializeComponent();
	}
}
