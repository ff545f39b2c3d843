/*
 * Resource dictionary for styles, whose constructor fills it by calling InitializeComponent when
 * created.
 */
namespace STIGreviewerMAUI.Resources.Styles {
    public partial class Fjord : global::Microsoft.Maui.Controls.ResourceDictionary {
        public Fjord() {
            InitializeComponent();
        }
    }
}
