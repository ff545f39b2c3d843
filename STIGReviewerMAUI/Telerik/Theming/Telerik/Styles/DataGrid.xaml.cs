/*
 * Builds a compiled XAML resource dictionary that merges three caller-supplied dictionaries before
 * loading its own resources.
 */
namespace Telerik.Theming.Telerik.Styles
{
    [global::Microsoft.Maui.Controls.Xaml.XamlCompilationAttribute(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    public partial class DataGrid : global::Microsoft.Maui.Controls.ResourceDictionary
    {
        public DataGrid(global::Microsoft.Maui.Controls.ResourceDictionary buttons,
                        global::Microsoft.Maui.Controls.ResourceDictionary collectionView,
                        global::Microsoft.Maui.Controls.ResourceDictionary segmentedControl)
        {
            MergedDictionaries.Add(buttons);
            MergedDictionaries.Add(collectionView);
            MergedDictionaries.Add(segmentedControl);
            // Runs after the merges, so resources defined in the three dictionaries can already be
            // found while this dictionary's own XAML loads.
            InitializeComponent();
        }
    }
}
