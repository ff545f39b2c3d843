/*
 * Splash page whose status label text can be updated by callers on any thread.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace STIGreviewerMAUI.Views;

[XamlCompilation(XamlCompilationOptions.Skip)]
public partial class SplashPage : ContentPage
{
	public SplashPage()
	{
		InitializeComponent();
	}

	public void SetStatus(string message)
	{
		// Queued, not run inline, so the label may change after SetStatus returns.
		MainThread.BeginInvokeOnMainThread(() => StatusLabel.Text = message);
	}
}
