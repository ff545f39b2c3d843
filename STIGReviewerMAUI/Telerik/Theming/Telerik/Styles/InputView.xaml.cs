/*
 * Backs a resource dictionary whose entries come from its compiled XAML markup.
 */
namespace Telerik.Theming.Telerik.Styles;

[global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
public partial class InputView : global::Microsoft.Maui.Controls.ResourceDictionary
{
    public InputView()
    {
        // Without this call the dictionary stays empty.
        InitializeComponent();
    }
}
