/*
 * Resource dictionary whose entries come from its compiled XAML, loaded at construction.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Telerik.Theming.Platform.Styles
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class GridSplitter : ResourceDictionary
  {
    /// <summary>
    /// Without this call the dictionary stays empty.
    /// </summary>
    public GridSplitter() => this.InitializeComponent();
  }
}
