using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace STIGreviewerMAUI.Resources.Styles;

/// <summary>
/// STIG Reviewer — Harbor color dictionary.
/// Supplies the Rad* color tokens (RadAppSurfaceColor, RadSurfaceColor, etc.)
/// and all FindingStatus_* / Severity_* color tokens.
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class Harbor : ResourceDictionary
{
    /// <summary>
    /// Creates the Harbor theme dictionary. Every key it defines also exists in Graphite, so
    /// switching themes leaves no lookup unresolved.
    /// </summary>
    public Harbor()
    {
        // Fills the dictionary from Harbor.xaml; without this call it stays empty.
        InitializeComponent();
    }
}
