using STIGreviewerMAUI.ViewModels;

namespace STIGreviewerMAUI.Views;

/// <summary>
/// The Business Rules page: the rule settings of BusinessRulesViewModel and the classification values.
/// </summary>
public partial class BusinessRulesPage : ContentPage
{
    private readonly BusinessRulesViewModel _viewModel;

    public BusinessRulesPage(BusinessRulesViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = _viewModel = viewModel;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        _viewModel.RefreshAllProperties();
    }

    private void OnRemoveClassificationClicked(object? sender, EventArgs e)
    {
        if ((sender as BindableObject)?.BindingContext is string value)
            _viewModel.RemoveClassificationValueCommand.Execute(value);
    }
}
