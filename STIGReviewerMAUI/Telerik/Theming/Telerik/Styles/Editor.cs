/*
 * Builds a resource dictionary that merges a caller-supplied dictionary before loading its own
 * compiled XAML resources.
 */
namespace Telerik.Theming.Telerik.Styles {
    [global::Microsoft.Maui.Controls.Xaml.XamlCompilationAttribute(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    public partial class Editor : global::Microsoft.Maui.Controls.ResourceDictionary {
        public Editor(global::Microsoft.Maui.Controls.ResourceDictionary inputView) {
            this.MergedDictionaries.Add(inputView);
            // Merging first makes the supplied dictionary's keys available while this dictionary's
            // own resources load.
            InitializeComponent();
        }
    }
}
