using VelriLio.Core.Models;
using Telerik.Maui.Controls;
using STIGreviewerMAUI.ViewModels;
using STIGreviewerMAUI.Helpers;

namespace STIGreviewerMAUI.Views;

public partial class STIGLibraryPage : ContentPage
{
    /// <summary>
    /// Both the page logic and the grid's context menu receive the same count and flag, keeping
    /// them consistent.
    /// </summary>
    private void UpdateSelectionStatus(int count, bool hasSelection)
	{
		_viewModel.UpdateSelectionStatus(count, hasSelection);
		// The context menu enables or disables actions from this selection report.
		GridViewMenuHelper.ReportSelection(stigLibraryGrid, count, hasSelection);
	}
}
