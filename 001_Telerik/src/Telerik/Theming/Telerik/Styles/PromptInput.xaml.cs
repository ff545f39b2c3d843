using Microsoft.Maui.Controls.Xaml;
namespace Telerik.Theming.Telerik.Styles {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PromptInput : Microsoft.Maui.Controls.ResourceDictionary {
        /// <summary>
        /// Takes the button and entry dictionaries so the prompt input's styles can resolve
        /// resources defined in them.
        /// </summary>
        public PromptInput(Microsoft.Maui.Controls.ResourceDictionary buttons, Microsoft.Maui.Controls.ResourceDictionary entry) {
            this.MergedDictionaries.Add(buttons);
            this.MergedDictionaries.Add(entry);
            // Merging happens before InitializeComponent so resources referenced by this
            // dictionary's XAML already exist.
            InitializeComponent();
        }
    }
}
