/*
 * MAUI content view whose visual layout is defined in XAML.
 */
using Microsoft.Maui.Controls;

namespace STIGreviewerMAUI.Views;

public partial class ChecklistDetailsCardsView : ContentView
{
	public ChecklistDetailsCardsView()
	{
		// Loads the XAML layout; named elements exist only after this.
		InitializeComponent();
	}
}
