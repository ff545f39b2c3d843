/*
 * Builds a resource dictionary that merges in the supplied dictionary and adds its own compiled
 * XAML resources.
 */
#nullable enable
namespace Telerik.Theming.Platform.Styles
{
    [global::Microsoft.Maui.Controls.Xaml.XamlCompilationAttribute(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    public partial class TreeDataGrid : global::Microsoft.Maui.Controls.ResourceDictionary
    {
        public TreeDataGrid(global::Microsoft.Maui.Controls.ResourceDictionary datagrid)
        {
            // The supplied dictionary is merged before InitializeComponent runs, so its resources
            // are already present when this dictionary's XAML loads.
            MergedDictionaries.Add (datagrid);
            
            InitializeComponent();
        }
    }
}
