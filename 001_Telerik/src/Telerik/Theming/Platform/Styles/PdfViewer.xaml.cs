using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Telerik.Theming.Platform.Styles;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PdfViewer : ResourceDictionary
{
    public PdfViewer(ResourceDictionary entry, ResourceDictionary toolbar)
    {
        // Merge these before InitializeComponent, because the StaticResource lookups for
        // RadEntryStyle and the toolbar base styles resolve while the XAML loads.
        MergedDictionaries.Add(entry);
        MergedDictionaries.Add(toolbar);
        InitializeComponent();
        this["PdfViewerSelectionMenuControlTemplateMobile"] = new ControlTemplate(CreateSelectionMenuMobileTemplate);
    }
}
