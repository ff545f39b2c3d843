/*
 * Resource dictionary whose constructor loads its entries through InitializeComponent, so each new
 * instance is populated.
 */
namespace Telerik.Theming.Platform.Styles {
    public partial class BusyIndicator: global::Microsoft.Maui.Controls.ResourceDictionary {
        public BusyIndicator() {
            InitializeComponent();
        }
    }
}
