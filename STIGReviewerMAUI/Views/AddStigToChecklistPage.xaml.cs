/*
 * Code-behind that builds a view model from the target checklist, library items and add service,
 * binds the page to it, and hands selection and checkbox events to it.
 */
using System.Linq;
using Microsoft.Maui.Controls;
using STIGreviewerMAUI.ViewModels;
using VelriLio.Core.Models;
using VelriLio.Core.Services;

namespace STIGreviewerMAUI.Views;

public partial class AddStigToChecklistPage : ContentPage
{
    private readonly AddStigToChecklistViewModel _viewModel;

    /// <summary>
    /// Callers await the view model's own task to get the page's result.
    /// </summary>
    public Task<AddStigToChecklistResult> Completion => _viewModel.Completion;

    public AddStigToChecklistPage(
        GridFileItem targetChecklist,
        IEnumerable<STIGLibraryItemModel> stigLibraryItems,
        IChecklistStigAddService checklistStigAddService)
    {
        InitializeComponent();
        _viewModel = new AddStigToChecklistViewModel(targetChecklist, stigLibraryItems, checklistStigAddService);
        BindingContext = _viewModel;
    }

    private void OnStigSelectionChanged(object? sender, SelectionChangedEventArgs e)
    {
        // OfType keeps only library items from the whole current selection.
        _viewModel.SetSelectedStigs(e.CurrentSelection.OfType<STIGLibraryItemModel>());
    }

    private void OnStigCheckboxChanged(object? sender, EventArgs e)
    {
        // The event carries no item, so the view model recomputes the selection itself.
        _viewModel.RefreshSelectedStigs();
    }
}
