// Stand-in for Telerik UI for MAUI (not served here): theme-only types of Telerik.Maui.Controls.ImageEditor that the theme dictionaries style, bind and template; no behaviour.
using Telerik.Maui.Controls;
namespace Telerik.Maui.Controls.ImageEditor;

public enum ResizeType { Percents, Pixels }


