/*
 * Builds a resource dictionary from compiled XAML after merging in a caller-supplied dictionary.
 */
namespace Telerik.Theming.Platform.Styles
{
    [global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    public partial class AIPrompt : global::Microsoft.Maui.Controls.ResourceDictionary
    {
        public AIPrompt(Microsoft.Maui.Controls.ResourceDictionary editor)
        {
            // Merged before InitializeComponent, so these resources are present while this
            // dictionary's XAML loads.
            MergedDictionaries.Add(editor);
            InitializeComponent();
        }
    }
}
