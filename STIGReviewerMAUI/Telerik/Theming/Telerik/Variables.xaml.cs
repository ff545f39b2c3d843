using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Telerik.Theming.Telerik;

/// <summary>
/// Values shared by all Telerik themes; merged after the swatch and before the styles, whose
/// StaticResource lookups reach it through the application's resources.
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class Variables : ResourceDictionary
{
	public Variables()
	{
		InitializeComponent();
	}
}
