/*
 * Code-behind that backs a XAML-declared resource dictionary.
 */
using Microsoft.Maui.Controls;

namespace STIGreviewerMAUI.Resources.Styles;

public partial class HighContrastDark : ResourceDictionary
{
    public HighContrastDark()
    {
        // Loads the entries declared in the paired XAML markup.
        InitializeComponent();
    }
}
