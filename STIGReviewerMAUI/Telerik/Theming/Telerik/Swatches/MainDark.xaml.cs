/*
 * Code-behind that loads the MainDark resource dictionary's XAML.
 */
using Microsoft.Maui.Controls;

namespace Telerik.Theming.Telerik.Swatches;

public partial class MainDark : ResourceDictionary
{
    public MainDark()
    {
        InitializeComponent();
    }
}
