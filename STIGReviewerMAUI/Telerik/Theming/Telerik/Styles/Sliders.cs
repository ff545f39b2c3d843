namespace Telerik.Theming.Telerik.Styles {
    [global::Microsoft.Maui.Controls.Xaml.XamlCompilationAttribute(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    public partial class Sliders : global::Microsoft.Maui.Controls.ResourceDictionary {
        
        public Sliders() {
            // The lookup on the next line only works after this call, because the empty tooltip
            // template is created here; otherwise the indexer throws KeyNotFoundException.
            this.InitializeComponent();
            ((global::Microsoft.Maui.Controls.ControlTemplate)this["SliderTooltipControlTemplate"]).LoadTemplate = CreateSliderTooltip;
        }

        /// <summary>
        /// The tooltip's frame: a rounded border in the text colour, so the tooltip label (in the
        /// surface colour) reads on it.
        /// </summary>
        private object CreateSliderTooltip() {
            var border = new global::Telerik.Maui.Controls.RadBorder {
                CornerRadius = new global::Microsoft.Maui.Thickness(4),
                Padding = new global::Microsoft.Maui.Thickness(8, 4),
                Content = new global::Microsoft.Maui.Controls.ContentPresenter(),
            };
            border.SetDynamicResource(global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, "RadOnAppSurfaceColor");
            return border;
        }
    }
}
