/*
 * Builds a data-grid style resource dictionary that merges three caller-supplied dictionaries,
 * then loads its own compiled XAML resources on top of them.
 */
namespace Telerik.Theming.Platform.Styles
{
	[global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
	public partial class DataGrid : global::Microsoft.Maui.Controls.ResourceDictionary
	{
		public DataGrid(global::Microsoft.Maui.Controls.ResourceDictionary buttons, global::Microsoft.Maui.Controls.ResourceDictionary collectionView, global::Microsoft.Maui.Controls.ResourceDictionary segmentedControl)
		{
			MergedDictionaries.Add(buttons);
			MergedDictionaries.Add(collectionView);
			MergedDictionaries.Add(segmentedControl);
			// Runs after the merges so that resources in the merged dictionaries can already be
			// found while this dictionary's own XAML is loaded.
			InitializeComponent();
		}
	}
}
