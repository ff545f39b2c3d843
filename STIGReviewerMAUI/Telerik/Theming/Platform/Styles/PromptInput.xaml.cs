namespace Telerik.Theming.Platform.Styles {
    [Microsoft.Maui.Controls.Xaml.XamlCompilationAttribute(Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    public partial class PromptInput : Microsoft.Maui.Controls.ResourceDictionary {
        public PromptInput(Microsoft.Maui.Controls.ResourceDictionary entry) { this.MergedDictionaries.Add(entry); InitializeComponent(); }
    }
}
