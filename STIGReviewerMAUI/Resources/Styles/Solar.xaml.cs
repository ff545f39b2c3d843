/*
 * Resource dictionary that fills itself from its paired XAML markup when constructed.
 */
namespace STIGreviewerMAUI.Resources.Styles;

public partial class Solar : global::Microsoft.Maui.Controls.ResourceDictionary
{
    public Solar()
    {
        InitializeComponent();
    }
}
