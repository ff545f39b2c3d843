using STIGreviewerMAUI.ViewModels;

namespace STIGreviewerMAUI.Views;

/// <summary>
/// The AI Settings page: the AI connection, the prompts and the editor's AI preferences, bound to
/// <see cref="AiSettingsViewModel"/>.
/// </summary>
public partial class AiSettingsPage : ContentPage
{
    public AiSettingsPage(AiSettingsViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
