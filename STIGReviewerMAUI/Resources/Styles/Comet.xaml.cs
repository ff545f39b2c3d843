/*
 * Resource dictionary whose constructor loads its XAML-defined resources through
 * InitializeComponent.
 */
namespace STIGreviewerMAUI.Resources.Styles;

public partial class Comet : ResourceDictionary
{
	public Comet()
	{
		InitializeComponent();
	}
}
