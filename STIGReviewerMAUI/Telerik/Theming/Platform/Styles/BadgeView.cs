/*
 * Resource dictionary that fills itself with its entries on construction by calling
 * InitializeComponent.
 */
namespace Telerik.Theming.Platform.Styles {
    public partial class BadgeView: global::Microsoft.Maui.Controls.ResourceDictionary {
        public BadgeView() {
            InitializeComponent();
        }
    }
}
