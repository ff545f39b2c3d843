/*
 * Resource dictionary backed by XAML markup; building an instance loads the resources that markup
 * declares.
 */
namespace STIGreviewerMAUI.Resources.Styles;

public partial class Ion : Microsoft.Maui.Controls.ResourceDictionary
{
    public Ion()
    {
        InitializeComponent();
    }
}
