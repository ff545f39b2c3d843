/*
 * Resource dictionary whose constructor fills itself from its paired XAML via InitializeComponent.
 */
namespace STIGreviewerMAUI.Resources.Styles;

public partial class Corona : ResourceDictionary
{
	public Corona()
	{
		InitializeComponent();
	}
}
