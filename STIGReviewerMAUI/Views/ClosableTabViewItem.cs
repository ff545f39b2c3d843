using Telerik.Maui.Controls;

namespace STIGreviewerMAUI.Views;

/// <summary>
/// A checklist's tab on the Checklists page: its header shows the ✕ that runs the page's CloseTabCommand.
/// </summary>
public class ClosableTabViewItem : TabViewItem
{
}
