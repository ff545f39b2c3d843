/*
 * Sizes the popup content to the window, picks a dark or light frame blur from the current theme,
 * and closes its hosting popup when the view model asks to close.
 */
using STIGreviewerMAUI.Models;
using STIGreviewerMAUI.Services;
using STIGreviewerMAUI.ViewModels;
using Telerik.Maui.Controls;


using STIGreviewerMAUI.Helpers;

namespace STIGreviewerMAUI.Views;

public partial class BulkUpdatePopupView : ContentView
{
	private RadPopup? _parentPopup;

	public BulkUpdatePopupView()
	{
		InitializeComponent();
		PopupSizing.TrackWindowSize(this, 550, 32);
		PopupFrame.MaterialBlurStyle = ThemeService.IsDark(ThemeService.CurrentTheme) ? Sharpnado.MaterialFrame.MaterialFrame.BlurStyle.Dark : Sharpnado.MaterialFrame.MaterialFrame.BlurStyle.Light;
	}

	public void SetParentPopup(RadPopup popup)
	{
		_parentPopup = popup;

		// The BindingContext must already be the view model when this runs, or no close handler is
		// attached; each call adds another handler.
		if (BindingContext is BulkUpdatePopupViewModel vm)
		{
			vm.CloseRequested += (s, e) =>
			{
				_parentPopup.IsOpen = false;
			};
		}
	}
}
