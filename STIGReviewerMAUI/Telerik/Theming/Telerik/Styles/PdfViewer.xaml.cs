/*
 * Builds a XAML-compiled resource dictionary that merges three caller-supplied dictionaries, then
 * loads its own resources.
 */
namespace Telerik.Theming.Telerik.Styles;

[global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
public partial class PdfViewer : global::Microsoft.Maui.Controls.ResourceDictionary
{
    public PdfViewer (global::Microsoft.Maui.Controls.ResourceDictionary busyindicator, global::Microsoft.Maui.Controls.ResourceDictionary entry, global::Microsoft.Maui.Controls.ResourceDictionary toolbar)
    {
        this.MergedDictionaries.Add(busyindicator);
        this.MergedDictionaries.Add(entry);
        this.MergedDictionaries.Add(toolbar);

		// Runs after the merges, so resource lookups in the loaded XAML can reach entries from the
		// three dictionaries.
		this.InitializeComponent();

    }
}
