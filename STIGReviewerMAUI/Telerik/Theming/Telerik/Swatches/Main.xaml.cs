/*
 * Code-behind for a MAUI resource dictionary that is built from XAML.
 */
namespace Telerik.Theming.Telerik.Swatches
{
    public partial class Main : global::Microsoft.Maui.Controls.ResourceDictionary
    {
        /// <summary>
        /// InitializeComponent fills this dictionary from its paired XAML markup.
        /// </summary>
        public Main() =>
            InitializeComponent();
    }
}
