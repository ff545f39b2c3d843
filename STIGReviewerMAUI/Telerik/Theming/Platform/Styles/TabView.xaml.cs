/*
 * Defines a resource dictionary whose entries come from its paired XAML markup, compiled ahead of
 * time.
 */
namespace Telerik.Theming.Platform.Styles {
    using Microsoft.Maui.Controls;
    
    
    [global::Microsoft.Maui.Controls.Xaml.XamlCompilationAttribute(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    public partial class TabView : global::Microsoft.Maui.Controls.ResourceDictionary {
        
        public TabView() {
            // Without this call the dictionary stays empty.
            this.InitializeComponent();
        }
    }
}
