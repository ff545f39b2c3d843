/*
 * Code-behind for a resource dictionary whose entries come from its compiled XAML markup.
 */
namespace Telerik.Theming.Telerik.Swatches {

[global::Microsoft.Maui.Controls.Xaml.XamlCompilationAttribute(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
public partial class Turquoise : global::Microsoft.Maui.Controls.ResourceDictionary {
	public Turquoise()
	{
		// Loads the XAML entries; without this call the dictionary stays empty.
		InitializeComponent();
	}
}
}
