/*
 * Defines a MAUI resource dictionary that loads its entries from markup when constructed.
 */
using Microsoft.Maui.Controls;
namespace Telerik.Theming.Telerik.Swatches
{
    public partial class Purple : global::Microsoft.Maui.Controls.ResourceDictionary
    {
        
        public Purple() => InitializeComponent();
    }
}
