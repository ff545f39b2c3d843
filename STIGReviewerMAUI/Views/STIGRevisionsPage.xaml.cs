using STIGreviewerMAUI.ViewModels;

namespace STIGreviewerMAUI.Views;

/// <summary>
/// The STIG Revisions page: loads a STIG revisions file and shows its cycle and revised rules.
/// </summary>
public partial class STIGRevisionsPage : ContentPage
{
    private readonly STIGRevisionsViewModel _viewModel;

    public STIGRevisionsPage(STIGRevisionsViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = _viewModel = viewModel;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // App may have reloaded the last revisions file since the page was made.
        _viewModel.Refresh();
    }
}
