using Microsoft.Maui.Controls.Xaml;

namespace Telerik.Theming.Platform.Styles
{
    
    
    /// <summary>
    /// XAML-defined Resource Dictionary.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Entry : Microsoft.Maui.Controls.ResourceDictionary
    {
        /// <summary>
        /// Instantiate the XAML-defined Resource Dictionary.
        /// </summary>
        public Entry(Microsoft.Maui.Controls.ResourceDictionary inputView)
        {
            // Merge the passed dictionary first so the StaticResource lookups below, such as
            // DefaultInputViewStyle and RadInputViewStyle, resolve while the XAML loads.
            MergedDictionaries.Add(inputView);
            this.InitializeComponent();
        }
    }
}
