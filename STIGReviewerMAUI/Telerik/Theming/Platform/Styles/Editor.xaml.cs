/*
 * Builds a compiled XAML resource dictionary that merges in a caller-supplied dictionary before
 * loading its own markup.
 */
namespace Telerik.Theming.Platform.Styles;

[global::Microsoft.Maui.Controls.Xaml.XamlCompilationAttribute(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
public partial class Editor : global::Microsoft.Maui.Controls.ResourceDictionary {
	public Editor(Microsoft.Maui.Controls.ResourceDictionary inputView) {
		// Merged before InitializeComponent so the supplied dictionary's keys can be resolved
		// while this dictionary's XAML loads.
		this.MergedDictionaries.Add(inputView);
		InitializeComponent();
	}
}
