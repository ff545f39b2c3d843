/*
 * A XAML-compiled resource dictionary whose entries are defined in its paired markup and loaded
 * when an instance is constructed.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using System.Runtime.CompilerServices;
using Telerik.Maui.Controls;
namespace Telerik.Theming.Platform.Styles
{
    [global::Microsoft.Maui.Controls.Xaml.XamlCompilationAttribute(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    public partial class CheckBox : ResourceDictionary
    {
    	public CheckBox()
    	{
    		// Loads the markup's entries; skipping this leaves the dictionary empty.
    		InitializeComponent();
    	}
    }
}
