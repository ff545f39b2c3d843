/*
 * Resource dictionary whose paired XAML is parsed at runtime, not precompiled.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Telerik.Theming.Platform;

[XamlCompilation(XamlCompilationOptions.Skip)]
public partial class Variables : ResourceDictionary
{
	public Variables()
	{
		// Fills this dictionary from its XAML.
		InitializeComponent();
	}
}
