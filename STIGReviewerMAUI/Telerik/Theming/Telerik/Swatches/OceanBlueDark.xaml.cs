namespace Telerik.Theming.Telerik.Swatches
{
    /// <summary>
    /// Partial class for Telerik.Theming.Telerik.Swatches.OceanBlueDark.
    /// </summary>
    public partial class OceanBlueDark : global::Microsoft.Maui.Controls.ResourceDictionary
    {
      /// <summary>
      /// Initializes a new instance of the Telerik.Theming.Telerik.Swatches.OceanBlueDark class.
      /// </summary>
      public OceanBlueDark()
      {
        // Loads the colours, brushes and tint filters from the XAML; the dictionary stays empty
        // until this call.
        this.InitializeComponent();
      }
    }
}
