namespace Telerik.Theming.Telerik.Styles {
    
    
    /// <summary>
    /// ImageEditor Class.
    /// </summary>
    [global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    public partial class ImageEditor : global::Microsoft.Maui.Controls.ResourceDictionary {
        
        /// <summary>
        /// Initializes a new instance of <see cref="ImageEditor"/> class
        /// </summary>
        public ImageEditor(global::Microsoft.Maui.Controls.ResourceDictionary buttons, global::Microsoft.Maui.Controls.ResourceDictionary toolbar) {
            // The merged dictionaries must be in place before InitializeComponent, because its
            // StaticResource lookups for the base button and toolbar styles resolve only against
            // resources already present.
            this.MergedDictionaries.Add(buttons);
            this.MergedDictionaries.Add(toolbar);
            InitializeComponent();
        }
    }
}
