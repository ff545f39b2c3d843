/*
 * Shared base view model with an observable busy flag whose inverse, IsNotBusy, is re-announced on
 * every change, plus a title.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace STIGreviewerMAUI.ViewModels
{
    public partial class BaseViewModel : ObservableObject
    {
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(IsNotBusy))]
        bool isBusy = false;

        [ObservableProperty]
        string title = string.Empty;

        public bool IsNotBusy => !IsBusy;
    }
}
