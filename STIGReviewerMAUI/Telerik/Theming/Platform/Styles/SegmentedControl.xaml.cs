/*
 * Resource dictionary whose resources come from its paired XAML, compiled at build time.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Telerik.Theming.Platform.Styles;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SegmentedControl : ResourceDictionary
{
    public SegmentedControl()
    {
        // Loads the XAML-defined resources; without this call the dictionary stays empty.
        InitializeComponent();
    }
}
