/*
 * Builds a tree view style dictionary that merges a supplied checkbox dictionary before loading
 * its compiled XAML.
 */
namespace Telerik.Theming.Telerik.Styles
{
    [global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    public partial class TreeView : global::Microsoft.Maui.Controls.ResourceDictionary
    {
        public TreeView(global::Microsoft.Maui.Controls.ResourceDictionary checkbox)
        {
            // Merged first so the checkbox resources are already present when InitializeComponent
            // loads this dictionary's XAML.
            MergedDictionaries.Add(checkbox);
            InitializeComponent();
        }
    }
}
