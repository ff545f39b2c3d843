// Stand-in for Telerik UI for MAUI (not served here): theme-only types of Telerik.Maui.Controls.GridSplitter that the theme dictionaries style, bind and template; no behaviour.
using Telerik.Maui.Controls;
namespace Telerik.Maui.Controls.GridSplitter;

public class GridSplitterGripperView : ContentView
{
}
