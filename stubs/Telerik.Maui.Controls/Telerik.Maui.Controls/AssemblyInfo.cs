// Stand-in for Telerik UI for MAUI (not served here): the XAML schema of the namespaces in this folder.
using Microsoft.Maui.Controls;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2022/xaml/maui", "Telerik.Maui.Controls")]
[assembly: XmlnsDefinition("http://schemas.telerik.com/2022/xaml/maui", "Telerik.Maui.Controls.DataGrid")]
[assembly: XmlnsDefinition("http://schemas.telerik.com/2022/xaml/maui", "Telerik.Maui.Controls.Data")]
[assembly: XmlnsDefinition("http://schemas.telerik.com/2022/xaml/maui", "Telerik.Maui.Controls.DataControls")]
[assembly: XmlnsDefinition("http://schemas.telerik.com/2022/xaml/maui", "Telerik.Maui.Data")]
// Telerik.Maui (TelerikFont) lives in Telerik.Maui.Core; named here too, as runtime XAML only reads the schema of loaded assemblies.
[assembly: XmlnsDefinition("http://schemas.telerik.com/2022/xaml/maui", "Telerik.Maui", AssemblyName = "Telerik.Maui.Core")]
