using Microsoft.Maui.Controls.Shapes;
using Telerik.Maui.Controls;

namespace VelriLio.Maui.DataGridKit.Controls;

// -----------------------------------------------------------------------------
// ChooserPopup
// -----------------------------------------------------------------------------
// Shared container used to present chooser content in a centered modal
// overlay.
//
// BuildOverlay returns a Grid that fills the host page's content area:
//   - A scrim BoxView backdrop tinted by isDark (45% black in dark
//     mode, 8% black in light mode).
//   - A rounded-corner Border + drop shadow holding the popup body,
//     with its own tap recogniser to swallow taps on the card so
//     they don't bubble up to the dismiss tap layer.
//   - The whole thing is wrapped in a transparent Grid whose
//     TapGestureRecognizer runs the dismiss action on tap-outside.
// -----------------------------------------------------------------------------

/// <summary>
/// Builds the centered modal overlay that hosts chooser content, with a
/// title row, the body and a bottom row of <c>RadButton</c> actions.
/// </summary>
internal static class ChooserPopup
{
    /// <summary>
    /// Shows <paramref name="body"/> in the overlay over the page that hosts
    /// <paramref name="anchor"/>; the task completes when the popup is dismissed.
    /// </summary>
    public static Task ShowAsync(ContentView body, RadDataGrid anchor, string title, ChooserPopupAction? secondary)
    {
        var page = FindAncestorContentPage(anchor)
            ?? throw new InvalidOperationException("The grid is not on a page.");
        var isDark = Application.Current?.RequestedTheme == AppTheme.Dark;
        var done = new TaskCompletionSource();
        var dismiss = new DismissHook();
        var overlay = BuildOverlay(body, title, secondary, isDark, dismiss);

        // The overlay joins the page's root Grid spanning all of it, or the page content is
        // wrapped in a Grid that holds both.
        Action remove;
        if (page.Content is Grid root)
        {
            Grid.SetRowSpan(overlay, Math.Max(1, root.RowDefinitions.Count));
            Grid.SetColumnSpan(overlay, Math.Max(1, root.ColumnDefinitions.Count));
            root.Children.Add(overlay);
            remove = () => root.Children.Remove(overlay);
        }
        else
        {
            var content = page.Content;
            page.Content = new Grid { Children = { content, overlay } };
            remove = () =>
            {
                var host = (Grid)page.Content;
                host.Children.Clear();
                page.Content = content;
            };
        }

        dismiss.OnDismiss = () =>
        {
            dismiss.OnDismiss = null;
            remove();
            done.TrySetResult();
        };
        return done.Task;
    }

    /// <summary>
    /// Builds the overlay <c>Grid</c> that fills the host page's content
    /// area. Returned to the caller who inserts it as a child of the
    /// page's root layout and removes it again on close.
    ///
    /// <paramref name="dismiss"/> is a mutable holder; the caller fills
    /// in its <c>OnDismiss</c> delegate AFTER construction.
    /// </summary>
    private static Grid BuildOverlay(
        ContentView body,
        string title,
        ChooserPopupAction? secondaryAction,
        bool isDark,
        DismissHook dismiss)
    {
        // Scrim layer - semi-transparent backdrop behind the card.
        var scrim = new BoxView
        {
            BackgroundColor = isDark
                ? Colors.Black.WithAlpha(0.45f)
                : Colors.Black.WithAlpha(0.08f),
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
        };

        // Card - rounded corners, drop shadow, content.
        var card = new Border
        {
            WidthRequest = 350,
            HeightRequest = 450,
            Padding = 20,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            StrokeThickness = 1,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(12) },
            Shadow = new Shadow
            {
                Brush = Brush.Black,
                Opacity = 0.25f,
                Radius = 16,
                Offset = new Point(0, 4),
            },
            Content = BuildPopupContent(body, title, secondaryAction, dismiss),
        };
        // Dynamic resources follow theme changes while the popup is open; a fixed colour would not
        // update when the app switches theme.
        card.SetDynamicResource(VisualElement.BackgroundColorProperty, "RadSurfaceColor");
        card.SetDynamicResource(Border.StrokeProperty, "RadBorderBrush");

        // Sandwich: scrim (back) + card (front). Dismiss-tap goes on the
        // grid; tap-on-card recogniser prevents bubbling.
        var overlay = new Grid
        {
            BackgroundColor = Colors.Transparent,
            Children = { scrim, card },
        };

        // Sits on the overlay Grid rather than the scrim, so a tap anywhere outside the card
        // dismisses.
        var dismissTap = new TapGestureRecognizer();
        // Reads OnDismiss at tap time, not at wiring time, so a delegate assigned to the hook
        // after BuildOverlay returns is still the one invoked; while it is null the tap does
        // nothing.
        dismissTap.Tapped += (_, _) => dismiss.OnDismiss?.Invoke();
        overlay.GestureRecognizers.Add(dismissTap);

        // The card needs its own recogniser, even an empty one, so a tap on the card is handled
        // there and does not reach the overlay's dismiss tap, which would close the popup on any
        // tap inside it.
        var swallowTap = new TapGestureRecognizer();
        swallowTap.Tapped += (_, _) => { };
        card.GestureRecognizers.Add(swallowTap);

        return overlay;
    }

    private static Grid BuildPopupContent(
        ContentView body,
        string title,
        ChooserPopupAction? secondaryAction,
        DismissHook dismiss)
    {
        // The body gets the star row, so it takes the space left over after the header and the
        // button row inside the card's fixed 450 height, less 20 padding on each side and 12
        // spacing per row gap.
        var grid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Auto },    // title row
                new RowDefinition { Height = GridLength.Star },    // body row
                new RowDefinition { Height = GridLength.Auto },    // bottom button row
            },
            RowSpacing = 12,
        };

        var headerGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = GridLength.Auto },
            },
        };

        var titleLabel = new Label
        {
            Text = title,
            FontSize = 20,
            FontAttributes = FontAttributes.Bold,
            VerticalOptions = LayoutOptions.Center,
        };
        titleLabel.SetDynamicResource(Label.TextColorProperty, "RadOnSurfaceColor");

        var xButton = new Button
        {
            Text = "✕",
            FontSize = 18,
            BackgroundColor = Colors.Transparent,
            WidthRequest = 30,
            HeightRequest = 30,
            Padding = 0,
        };
        xButton.SetDynamicResource(Button.TextColorProperty, "RadOnSurfaceColor");
        // Same late lookup as the backdrop tap: the close button, the Done button and tap-outside
        // all run whichever OnDismiss is set when they fire.
        xButton.Clicked += (_, _) => dismiss.OnDismiss?.Invoke();

        headerGrid.Children.Add(titleLabel);
        headerGrid.Children.Add(xButton);
        // Column 1 is the Auto column, so the close button keeps its 30 width and the title takes
        // the rest.
        Grid.SetColumn(xButton, 1);

        var buttonRow = new HorizontalStackLayout
        {
            Spacing = 10,
            HorizontalOptions = LayoutOptions.End,
        };

        // With no secondary action, the row holds only Done, right-aligned.
        if (secondaryAction is not null)
        {
            var secondary = new RadButton
            {
                Text = secondaryAction.Label,
                WidthRequest = 110,
            };

            // The secondary action never closes the popup; only the close button, Done and
            // tap-outside do.
            secondary.Clicked += (_, _) =>
            {
                // Any exception from the handler is caught here and dropped, so a failing action
                // leaves the popup open and unchanged.
                try
                {
                    secondaryAction.Handler();
                }
                catch
                {
                    // Swallow - errors from the secondary action are ignored.
                }
            };
            buttonRow.Children.Add(secondary);
        }

        var done = new RadButton
        {
            Text = "Done",
            WidthRequest = 80,
        };

        done.Clicked += (_, _) => dismiss.OnDismiss?.Invoke();
        buttonRow.Children.Add(done);

        // Children sit in row 0 by default until the SetRow calls below place them.
        grid.Children.Add(headerGrid);
        grid.Children.Add(body);
        grid.Children.Add(buttonRow);

        Grid.SetRow(headerGrid, 0);
        Grid.SetRow(body, 1);
        Grid.SetRow(buttonRow, 2);

        return grid;
    }

    /// <summary>
    /// Walks up the parent chain from <paramref name="element"/> until a
    /// <c>ContentPage</c> is hit. Used to find the host page for the
    /// overlay. Returns null if no ancestor is a page.
    /// </summary>
    private static ContentPage? FindAncestorContentPage(Element? element)
    {
        // Stops at the first ContentPage, so inside nested pages the nearest one is returned; a
        // detached element returns null.
        while (element is not null)
        {
            if (element is ContentPage page)
            {
                return page;
            }

            element = element.Parent;
        }

        return null;
    }

    /// <summary>
    /// Mutable holder. The overlay's dismiss handlers are wired up before
    /// the close action exists (it removes the overlay from the page), so
    /// the caller fills in OnDismiss after construction.
    /// </summary>
    private sealed class DismissHook
    {
        /// <summary>
        /// Stays null until the caller assigns it; every dismiss path uses the null-conditional
        /// call, so an unset hook means dismissing does nothing.
        /// </summary>
        public Action? OnDismiss;
    }
}

/// <summary>
/// Describes a single action button shown in a chooser popup's bottom row.
/// The label is rendered as the RadButton text; <see cref="Handler"/> is
/// invoked when the button is tapped.
/// </summary>
/// <param name="Label">Visible button text.</param>
/// <param name="Handler">Click handler.</param>
internal sealed record ChooserPopupAction(string Label, Action Handler);
