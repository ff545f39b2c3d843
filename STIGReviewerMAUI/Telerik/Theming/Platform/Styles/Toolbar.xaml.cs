using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Telerik.Theming.Platform.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Toolbar : ResourceDictionary
    {
        /// <summary>
        /// The toolbar and toolbar item styles; the entry dictionary is merged first for the entry items.
        /// </summary>
        public Toolbar(ResourceDictionary entry)
        {
            MergedDictionaries.Add(entry);
            InitializeComponent();
        }
    }
}
