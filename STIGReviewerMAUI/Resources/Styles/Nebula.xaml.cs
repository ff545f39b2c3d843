/*
 * XAML-backed resource dictionary whose constructor fills it with the resources declared in its
 * markup.
 */
namespace STIGreviewerMAUI.Resources.Styles;

public partial class Nebula : Microsoft.Maui.Controls.ResourceDictionary
{
    public Nebula()
    {
        InitializeComponent();
    }
}
