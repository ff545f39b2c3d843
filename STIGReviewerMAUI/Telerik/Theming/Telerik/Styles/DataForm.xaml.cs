/*
 * Partial ResourceDictionary whose constructor loads the resources declared in its paired XAML.
 */
namespace Telerik.Theming.Telerik.Styles
{
	public partial class DataForm : global::Microsoft.Maui.Controls.ResourceDictionary
	{
		
		public DataForm()
		{
			// Without this call the dictionary holds none of those XAML resources.
			InitializeComponent();
		}
	}
}
