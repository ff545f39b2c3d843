/*
 * Resource dictionary for styles, filled by InitializeComponent as soon as it is constructed.
 */
namespace STIGreviewerMAUI.Resources.Styles {
    public partial class FrostGrid : global::Microsoft.Maui.Controls.ResourceDictionary {
        public FrostGrid() {
            InitializeComponent();
        }
    }
}
