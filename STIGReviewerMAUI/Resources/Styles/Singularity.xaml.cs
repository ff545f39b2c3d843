/*
 * Resource dictionary whose constructor loads its entries from the matching XAML markup.
 */
namespace STIGreviewerMAUI.Resources.Styles;

public partial class Singularity : global::Microsoft.Maui.Controls.ResourceDictionary
{
    public Singularity()
    {
        InitializeComponent();
    }
}
