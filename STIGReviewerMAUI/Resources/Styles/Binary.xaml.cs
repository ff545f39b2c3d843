/*
 * Code-behind for a MAUI resource dictionary whose constructor loads the styles declared in its
 * XAML.
 */
namespace STIGreviewerMAUI.Resources.Styles
{
    public partial class Binary : Microsoft.Maui.Controls.ResourceDictionary
    {
        public Binary()
        {
            InitializeComponent();
        }
    }
}
