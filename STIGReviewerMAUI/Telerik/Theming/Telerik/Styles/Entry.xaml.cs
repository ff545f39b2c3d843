/*
 * Builds a resource dictionary layered on a supplied input-view dictionary, then loads its own
 * XAML.
 */
using Microsoft.Maui.Controls;
using Telerik.Maui.Controls;
namespace Telerik.Theming.Telerik.Styles
{
  public partial class Entry : ResourceDictionary
  {
    public Entry( ResourceDictionary inputView )
    {
      // Merged before loading so XAML lookups can resolve inputView's resources.
      this.MergedDictionaries.Add( inputView );
      this.InitializeComponent();
    }
  }
}
