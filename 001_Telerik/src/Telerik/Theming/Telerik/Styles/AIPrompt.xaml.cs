namespace Telerik.Theming.Telerik.Styles
{
    [Microsoft.Maui.Controls.Xaml.XamlCompilation(Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    [Microsoft.Maui.Controls.Xaml.XamlFilePath("TelerikTheming/Styles/Telerik/AIPrompt.xaml")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Maui.Controls.SourceGen, Version=10.0.0.0, Culture=neutral, PublicKeyToken=null", "10.0.0.0")]
    public partial class AIPrompt : Microsoft.Maui.Controls.ResourceDictionary
    {
        public AIPrompt(Microsoft.Maui.Controls.ResourceDictionary buttons, Microsoft.Maui.Controls.ResourceDictionary editor)
        {
            MergedDictionaries.Add(editor);
            MergedDictionaries.Add(buttons);
            InitializeComponent();
        }
    }
}
