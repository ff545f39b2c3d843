/*
 * Builds the PDF viewer's theme resources by merging the two given dictionaries, loading its XAML,
 * then adding a code-built phone selection-menu template that reads a shadow resource and binds to
 * the templated parent.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Telerik.Maui.Controls.PdfViewer;

namespace Telerik.Theming.Platform.Styles;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PdfViewer : ResourceDictionary
{
    public PdfViewer(ResourceDictionary entry, ResourceDictionary toolbar)
    {
        // Merging before InitializeComponent lets the XAML's resource lookups find keys from entry
        // and toolbar.
        MergedDictionaries.Add(entry);
        MergedDictionaries.Add(toolbar);
        InitializeComponent();
        // The factory runs each time the template is applied, so this builds a new toolbar per
        // use.
        this["PdfViewerSelectionMenuControlTemplateMobile"] = new ControlTemplate(CreateSelectionMenuMobileTemplate);
    }

    /// <summary>
    /// The selection menu on phones: the desktop menu laid out in one row.
    /// </summary>
    private object CreateSelectionMenuMobileTemplate()
    {
        // The shadow is looked up when the template is applied, so that key must be resolvable by
        // then.
        var toolbar = new PdfViewerSelectionMenuToolbar
        {
            Orientation = global::Telerik.Maui.Orientation.Horizontal,
            ItemSpacing = 0,
            ContentPadding = new Thickness(6, 4),
            CornerRadius = new Thickness(10),
            Shadow = (Shadow)this["PdfViewerSelectionMenuShadow"],
        };
        // Menu items and background come from the control using the template.
        toolbar.SetBinding(PdfViewerSelectionMenuToolbar.MenuItemsProperty, new Binding("MenuItems", source: RelativeBindingSource.TemplatedParent));
        toolbar.SetBinding(VisualElement.BackgroundColorProperty, new Binding("Fill", source: RelativeBindingSource.TemplatedParent));
        return toolbar;
    }
}
