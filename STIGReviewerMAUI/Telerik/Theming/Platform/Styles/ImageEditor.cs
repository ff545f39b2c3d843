/*
 * Builds a resource dictionary for the image editor by merging the given button and toolbar
 * dictionaries, then loading its own compiled XAML.
 */
using Microsoft.Maui.Controls.Xaml;

namespace Telerik.Theming.Platform.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageEditor : global::Microsoft.Maui.Controls.ResourceDictionary
    {
        
        public ImageEditor(global::Microsoft.Maui.Controls.ResourceDictionary buttons, global::Microsoft.Maui.Controls.ResourceDictionary toolbar)
        {
            // Merging before InitializeComponent lets the XAML's static resource lookups find keys
            // from these two dictionaries while it loads.
            this.MergedDictionaries.Add(buttons);
            this.MergedDictionaries.Add(toolbar);
            this.InitializeComponent();
        }
    }
}
