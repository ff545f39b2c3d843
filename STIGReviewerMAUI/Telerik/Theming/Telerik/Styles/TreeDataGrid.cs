using Microsoft.Maui.Controls;

namespace Telerik.Theming.Telerik.Styles
{
    /// <summary>
    /// Styles for the tree data grid: nothing else looks up its keys, so it holds only the dictionaries it builds on.
    /// </summary>
    public class TreeDataGrid : ResourceDictionary
    {
        public TreeDataGrid(ResourceDictionary datagrid)
        {
            MergedDictionaries.Add(datagrid);
        }
    }
}
