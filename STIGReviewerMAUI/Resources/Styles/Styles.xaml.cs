/*
 * Code-behind for a MAUI resource dictionary; the constructor's InitializeComponent call loads the
 * entries declared in the matching XAML.
 */
namespace STIGreviewerMAUI.Resources.Styles
{
    public partial class Styles : global::Microsoft.Maui.Controls.ResourceDictionary
    {
        public Styles()
        {
            InitializeComponent();
        }
    }
}
