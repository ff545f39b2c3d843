namespace Telerik.Theming.Platform.Styles
{
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Controls.Xaml;

    /// <summary>
    /// Contains custom style for the RadExpander control.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Expander : Microsoft.Maui.Controls.ResourceDictionary
    {
        /// <summary>
        /// Merges this dictionary's keyed and implicit styles, so every ExpanderHeader and
        /// RadExpander gets them by default.
        /// </summary>
        public Expander()
        {
            // Must run first; the dictionary has no styles until the compiled XAML loads.
            InitializeComponent();
        }
    }
}
