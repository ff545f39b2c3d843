using STIGreviewerMAUI.ViewModels;

namespace STIGreviewerMAUI.Views;

/// <summary>
/// The Reference Files page: loads, lists and removes read-only reference files.
/// </summary>
public partial class ReferenceFilesPage : ContentPage
{
    public ReferenceFilesPage(ReferenceFilesViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
