namespace Telerik.Theming.Platform.Styles {
    [Microsoft.Maui.Controls.Xaml.XamlCompilationAttribute(Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    [Microsoft.Maui.Controls.Xaml.XamlFilePathAttribute("TelerikTheming/Styles/Platform/PromptInput.xaml")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Maui.Controls.SourceGen, Version=10.0.0.0, Culture=neutral, PublicKeyToken=null", "10.0.0.0")]
    public partial class PromptInput : Microsoft.Maui.Controls.ResourceDictionary {
        public PromptInput(Microsoft.Maui.Controls.ResourceDictionary entry) { this.MergedDictionaries.Add(entry); InitializeComponent(); }
    }
}
