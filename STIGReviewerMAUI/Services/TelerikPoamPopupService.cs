/*
 * Shows one POA&M table row in a modal Telerik popup and returns a task that finishes only when
 * the user presses Close. ShowAsync builds everything on the main thread. A three-row grid holds
 * an action row, the bound entry view and a Close button, and sits inside a blurred, theme-matched
 * frame. The "Open in eMASS" button reads the base URL from the settings service. If that URL is
 * blank, it asks for one through PromptForEmassUrlAsync, which saves it back to settings. It then
 * joins the URL with the row's ID and opens the system browser. Notices and the URL prompt share
 * the card popup from BuildCardPopup, and each one completes its own TaskCompletionSource from a
 * button handler.
 */
using System.Data;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Sharpnado.MaterialFrame;
using STIGreviewerMAUI.Views;
using VelriLio.Core.DataStores;
using VelriLio.Core.Services;
using Telerik.Maui.Controls;

namespace STIGreviewerMAUI.Services;

public sealed class TelerikPoamPopupService : IPoamPopupService
{
    /// <summary>
    /// Shared by the click handler and the prompt. The prompt writes eMASSURL, so later clicks,
    /// even in other popups, skip the prompt.
    /// </summary>
    private readonly ISettingsService _settingsService;

    public TelerikPoamPopupService(ISettingsService settingsService)
    {
        _settingsService = settingsService;
    }

    public Task ShowAsync(DataRow row, string? title = null, Page? hostPage = null)
    {
        // Created outside the main-thread callback so the caller always gets a task back. Only the
        // Close command completes it, so an awaiting caller stays suspended until the popup is
        // dismissed.
        var tcs = new TaskCompletionSource();

        // Controls are built and shown on the main thread. BeginInvoke queues this work, so
        // ShowAsync returns before the popup exists.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            var popupView = new PoamEntryPopupView();
            popupView.Bind(row);

            var closeButton = new Button
            {
                Text = "Close",
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(16, 0, 16, 16)
            };

            // ===== Root grid for popup content =====
            var grid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Auto),   // button row
                    new RowDefinition(GridLength.Star),   // popup content
                    new RowDefinition(GridLength.Auto)    // close row
                }
            };

            // A table with neither an "ID" nor a "POA&M Item ID" column, or a null cell, yields an empty ID; the click
            // handler then shows a notice instead of opening a browser.
            var idColumn = POAMColumnConstants.Resolve(row.Table, POAMColumnConstants.ID, POAMColumnConstants.POAMItemID);
            // The ID is read once, when the popup is built, and the click handler uses this
            // snapshot on every press.
            var poamId = idColumn != null
                ? row[idColumn]?.ToString() ?? string.Empty
                : string.Empty;

            var actionsRow = new Grid
            {
                Padding = new Thickness(16, 12, 16, 0)
            };

            var eMASSButton = new Button
            {
                Text = "Open in eMASS",
                HorizontalOptions = LayoutOptions.End
            };

            // Fallback order: the explicit hostPage first, then the Shell's current page, then the
            // page of the first window.
            var hostButton = hostPage ?? Shell.Current?.CurrentPage ?? Application.Current?.Windows.FirstOrDefault()?.Page;

            // A ContentPage is anchored by its Content view, and any other page is anchored by the
            // page itself.
            var placementTarget = (hostButton as ContentPage)?.Content ?? (VisualElement)hostButton!;

            eMASSButton.Clicked += async (_, _) =>
            {
                // Read on each click, so a URL saved by an earlier prompt takes effect without
                // reopening the popup.
                var baseUrl = _settingsService.eMASSURL;

                if (string.IsNullOrWhiteSpace(baseUrl))
                {
                    // The prompt yields null on Cancel, and the click then ends silently.
                    baseUrl = await PromptForEmassUrlAsync(placementTarget);
                    if (string.IsNullOrWhiteSpace(baseUrl)) return;
                }

                // The URL check runs before this ID check. With a missing ID, the user may still
                // be prompted and save a URL before seeing this notice.
                if (string.IsNullOrWhiteSpace(poamId))
                {
                    await ShowNoticeAsync(placementTarget, "POA&M ID missing", "This POA&M entry does not have an ID, so it cannot be opened directly in eMASS.");
                    return;
                }

                var url = $"{baseUrl.TrimEnd('/')}/App/CA/ManageWeakness/{poamId}";

                // Only URLs entered through the prompt are validated, so a stored setting can
                // still produce an address that fails to parse here.
                if (Uri.TryCreate(url, UriKind.Absolute, out var uri))
                {
                    await Browser.Default.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
                }
                else
                {
                    await ShowNoticeAsync(placementTarget, "Invalid eMASS URL", $"The configured eMASS URL produced an invalid address:\n{url}");
                }
            };

            actionsRow.Children.Add(eMASSButton);
            grid.Add(actionsRow);
            // Each child's row is set explicitly with SetRow, which gives the order of action row,
            // content, then Close.
            Grid.SetRow(actionsRow, 0);

            popupView.VerticalOptions = LayoutOptions.Fill;
            popupView.HorizontalOptions = LayoutOptions.Fill;
            grid.Add(popupView);
            Grid.SetRow(popupView, 1);

            grid.Add(closeButton);
            Grid.SetRow(closeButton, 2);

            // The theme is sampled once, so the blur style stays fixed if the theme changes while
            // the popup is open.
            var isDarkTheme = Application.Current?.RequestedTheme == AppTheme.Dark;

            var frame = new MaterialFrame
            {
                MaterialBlurStyle = isDarkTheme
                    ? MaterialFrame.BlurStyle.Dark
                    : MaterialFrame.BlurStyle.Light,

                WidthRequest         = 700,
                MaximumWidthRequest  = 900,
                MaximumHeightRequest = 650,

                Content = grid
            };

            // Only Mac Catalyst gets a fixed height of 620, just under the 650 maximum. Other
            // platforms size the frame to its content within the maximums.
            if (Microsoft.Maui.Devices.DeviceInfo.Platform == Microsoft.Maui.Devices.DevicePlatform.MacCatalyst)
            {
                frame.HeightRequest = 620;
            }

            RadPopup popup = new RadPopup
            {
                IsModal = true,
                AnimationType = PopupAnimationType.Fade,
                Placement = PlacementMode.Center,
                OutsideBackgroundColor = Color.FromArgb("#80000000"),
                Content = frame,
                PlacementTarget = placementTarget
            };

            // This command is the only thing that completes the ShowAsync task. TrySetResult makes
            // repeated presses harmless.
            closeButton.Command = new Command(() =>
            {
                popup.IsOpen = false;
                tcs.TrySetResult();
            });

            popup.IsOpen = true;
        });

        return tcs.Task;
    }

    // Builds a modal RadPopup anchored to placementTarget that renders content inside a
    // rounded, theme-aware card surface (RadBorder uses RadAppSurfaceColor + RadBorderColor).
    // AnimationType = Fade.
    private static RadPopup BuildCardPopup(View content, VisualElement placementTarget)
    {
        var card = new RadBorder
        {
            CornerRadius = 8,
            BorderThickness = 1,
            Content = content
        };
        card.SetDynamicResource(VisualElement.BackgroundColorProperty, "RadAppSurfaceColor");
        card.SetDynamicResource(RadBorder.BorderColorProperty, "RadBorderColor");

        return new RadPopup
        {
            IsModal = true,
            AnimationType = PopupAnimationType.Fade,
            Placement = PlacementMode.Center,
            OutsideBackgroundColor = Color.FromArgb("#80000000"),
            Content = card,
            PlacementTarget = placementTarget
        };
    }

    /// <summary>
    /// Returns a task that completes when OK is pressed. The click handler awaits it before
    /// returning.
    /// </summary>
    private static Task ShowNoticeAsync(VisualElement placementTarget, string title, string message)
    {
        var tcs = new TaskCompletionSource();

        var okButton = new Button { Text = "OK", HorizontalOptions = LayoutOptions.End };

        var stack = new VerticalStackLayout
        {
            Spacing = 12,
            Padding = new Thickness(20, 16),
            WidthRequest = 420,
            Children =
            {
                new Label { Text = title, FontSize = 16, FontAttributes = FontAttributes.Bold },
                new Label { Text = message, LineBreakMode = LineBreakMode.WordWrap },
                okButton
            }
        };

        var popup = BuildCardPopup(stack, placementTarget);

        okButton.Clicked += (_, _) =>
        {
            popup.IsOpen = false;
            tcs.TrySetResult();
        };

        popup.IsOpen = true;
        return tcs.Task;
    }

    /// <summary>
    /// Completes with the trimmed URL after a valid Save and with null on Cancel. A valid Save also
    /// writes the URL to settings.
    /// </summary>
    private Task<string?> PromptForEmassUrlAsync(VisualElement placementTarget)
    {
        var tcs = new TaskCompletionSource<string?>();

        // Prefilled with the current setting. When called from the click handler, that setting is
        // blank or whitespace.
        var urlEntry = new RadEntry
        {
            Placeholder = "https://",
            Keyboard = Keyboard.Url,
            Text = _settingsService.eMASSURL
        };

        var errorLabel = new Label
        {
            FontSize = 12,
            TextColor = Colors.Red,
            IsVisible = false
        };

        var cancelButton = new Button { Text = "Cancel" };
        var saveButton = new Button { Text = "Save and Open" };

        var stack = new VerticalStackLayout
        {
            Spacing = 12,
            Padding = new Thickness(20, 16),
            WidthRequest = 460,
            Children =
            {
                new Label
                {
                    Text = "eMASS URL not configured",
                    FontSize = 16,
                    FontAttributes = FontAttributes.Bold
                },
                new Label
                {
                    Text = "Opening a POA&M item requires the base eMASS URL. Enter it below to save it to Business Rules and open this item.",
                    LineBreakMode = LineBreakMode.WordWrap
                },
                urlEntry,
                errorLabel,
                new HorizontalStackLayout
                {
                    Spacing = 8,
                    HorizontalOptions = LayoutOptions.End,
                    Children = { cancelButton, saveButton }
                }
            }
        };

        var popup = BuildCardPopup(stack, placementTarget);

        cancelButton.Clicked += (_, _) =>
        {
            popup.IsOpen = false;
            tcs.TrySetResult(null);
        };

        saveButton.Clicked += (_, _) =>
        {
            var entered = urlEntry.Text?.Trim();

            if (!Uri.TryCreate(entered, UriKind.Absolute, out var parsed) ||
                (parsed.Scheme != Uri.UriSchemeHttp && parsed.Scheme != Uri.UriSchemeHttps))
            {
                errorLabel.Text = "Enter a full URL starting with https://";
                errorLabel.IsVisible = true;
                // The popup stays open and the task stays pending until the input is valid or the
                // user cancels.
                return;
            }

            // The trimmed text as typed is stored, not the parsed Uri's string form.
            _settingsService.eMASSURL = entered!;
            popup.IsOpen = false;
            tcs.TrySetResult(entered);
        };

        popup.IsOpen = true;
        return tcs.Task;
    }
}
