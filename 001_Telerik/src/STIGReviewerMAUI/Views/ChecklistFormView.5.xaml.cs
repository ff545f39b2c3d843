namespace STIGreviewerMAUI.Views;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using STIGreviewerMAUI.ViewModels;

public partial class ChecklistFormView : ContentView
{
    public ChecklistFormView()
    {
        // Builds the XAML-defined controls; named elements are null before this.
        InitializeComponent();
    }
}
