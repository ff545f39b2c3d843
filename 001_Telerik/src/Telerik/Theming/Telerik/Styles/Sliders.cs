namespace Telerik.Theming.Telerik.Styles {
    [global::Microsoft.Maui.Controls.Xaml.XamlCompilationAttribute(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    public partial class Sliders : global::Microsoft.Maui.Controls.ResourceDictionary {
        
        public Sliders() {
            // The lookup on the next line only works after this call, because the empty tooltip
            // template is created here; otherwise the indexer throws KeyNotFoundException.
            this.InitializeComponent();
            ((global::Microsoft.Maui.Controls.ControlTemplate)this["SliderTooltipControlTemplate"]).LoadTemplate = CreateSliderTooltip;
        }
    }
}
