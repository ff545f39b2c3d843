using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace STIGreviewerMAUI.Resources.Styles;

/// <summary>
/// STIG Reviewer — Graphite color dictionary.
/// Supplies the Rad* color tokens (RadAppSurfaceColor, RadSurfaceColor, etc.)
/// and all FindingStatus_* / Severity_* color tokens.
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class Graphite : ResourceDictionary
{
    /// <summary>
    /// Creates the Graphite theme dictionary. Its key set matches Harbor's, so either can stand in
    /// for the other without lookups failing.
    /// </summary>
    public Graphite()
    {
        // Loads the keyed colors from Graphite.xaml; before this call the dictionary holds
        // nothing.
        InitializeComponent();
    }
}
