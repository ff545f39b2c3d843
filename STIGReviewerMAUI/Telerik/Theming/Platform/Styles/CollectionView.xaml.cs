using Microsoft.Maui.Controls;
namespace Telerik.Theming.Platform.Styles
{
    public partial class CollectionView : global::Microsoft.Maui.Controls.ResourceDictionary
    {
    	
    	/// <summary>
    	/// Initializes a new instance of the <see cref="global::Telerik.Theming.Platform.Styles.CollectionView" /> class.
    	/// </summary>
    	public CollectionView()
    	{
    		// Loads the keyed templates and styles from the XAML; without this call the dictionary
    		// stays empty.
    		InitializeComponent();
    	}
    }
}
