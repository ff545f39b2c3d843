/*
 * Builds and shows a small popup below a button that lets the user pick which AI prompt a target
 * uses and, for Finding Details, turn a stored auto-fill preference on or off. Show closes any
 * popup already open, wraps the content from BuildContent in a themed border and opens a new
 * popup. The one static popup field is shared: Show replaces it, the switch handler rebuilds its
 * content in place, and each prompt button saves its choice through the view model and then closes
 * it.
 */
using VelriLio.Core.Models;
using STIGreviewerMAUI.ViewModels;
using Telerik.Maui.Controls;

namespace STIGreviewerMAUI.Views;

/// <summary>
/// Compact popup for linking a PromptSelector split button to a prompt, or for
/// toggling the status auto-fill. Anchored to the button's dropdown arrow.
/// </summary>
internal static class AiPromptLinkPicker
{
    /// <summary>
    /// Holds the popup opened most recently, so Show can close it and the handlers can rebuild or
    /// close it.
    /// </summary>
    private static RadPopup? _popup;

    public static void Show(View anchor, EditChecklistViewModel vm, string target)
    {
        if (anchor is null) return;
        // Closing the earlier popup before the field is overwritten keeps two pickers from staying
        // open, because the old instance can no longer be reached afterwards.
        if (_popup is not null) _popup.IsOpen = false;

        var border = new Border
        {
            Content = BuildContent(vm, target),
            BackgroundColor = ThemeColor("RadAppSurfaceColor", Colors.White),
            Stroke = ThemeColor("RadBorderColor", Colors.Gray),
            StrokeThickness = 1,
            StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 6 },
            Shadow = new Shadow { Brush = Colors.Black, Opacity = 0.25f, Radius = 8, Offset = new Point(0, 2) },
        };

        _popup = new RadPopup
        {
            Content = border,
            PlacementTarget = anchor,
            Placement = PlacementMode.Bottom,
            OutsideBackgroundColor = Colors.Transparent,
        };
        _popup.IsOpen = true;
    }

    private static View BuildContent(EditChecklistViewModel vm, string target)
    {
        // Any target other than "Comments" counts as Finding Details, so an unexpected value such
        // as "Finding" still gets the switch section.
        var isFinding = target != "Comments";
        // The preference is read again on every build, so the rebuild that runs after a toggle
        // shows the new state.
        var autoFill = Preferences.Get("ai_auto_fill_on_status", false);

        var layout = new VerticalStackLayout { Spacing = 2, Padding = new Thickness(10, 8), MaximumWidthRequest = 320 };

        layout.Children.Add(new Label
        {
            Text = isFinding ? "Finding Details AI Fill" : "Prompt for Comments AI Fill",
            FontSize = 12,
            FontAttributes = FontAttributes.Bold,
            Margin = new Thickness(0, 0, 0, 6),
            TextColor = ThemeColor("RadOnAppSurfaceColor", Colors.Black),
        });

        if (isFinding)
        {
            var toggle = new Switch { IsToggled = autoFill, VerticalOptions = LayoutOptions.Center };
            toggle.Toggled += (_, e) =>
            {
                Preferences.Set("ai_auto_fill_on_status", e.Value);
                // Rebuild so the prompt section appears/disappears with the toggle.
                if (_popup?.Content is Border b) b.Content = BuildContent(vm, target);
            };

            var row = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto),
                },
                ColumnSpacing = 8,
                Margin = new Thickness(0, 0, 0, 6),
            };
            row.Add(new Label
            {
                Text = "Auto-fill on status change",
                FontSize = 13,
                VerticalOptions = LayoutOptions.Center,
                TextColor = ThemeColor("RadOnAppSurfaceColor", Colors.Black),
            }, 0, 0);
            row.Add(toggle, 1, 0);
            layout.Children.Add(row);

            // When auto-fill is on, the method returns early with just the explanation, and no
            // prompt buttons are built.
            if (autoFill)
            {
                layout.Children.Add(new Label
                {
                    Text = "Finding Details fills automatically when you set a check's Status (Not A Finding, Open, or Not Applicable). The prompt used for each status is configured on the AI Settings page. The AI Fill button re-runs the current status's prompt.",
                    FontSize = 12,
                    LineBreakMode = LineBreakMode.WordWrap,
                    TextColor = ThemeColor("RadSubtleColor", Colors.Gray),
                });
                return layout;
            }

            layout.Children.Add(new Label
            {
                Text = "Prompt for the AI Fill button:",
                FontSize = 11,
                Margin = new Thickness(0, 0, 0, 2),
                TextColor = ThemeColor("RadSubtleColor", Colors.Gray),
            });
        }

        // A prompt whose Id equals the linked id is shown in bold with "(current)" added; if no Id
        // matches, no button is marked.
        var linkedId = vm.GetLinkedPromptId(target);
        foreach (var prompt in vm.AiPrompts.Prompts)
        {
            var isCurrent = prompt.Id == linkedId;
            var btn = new Button
            {
                Text = isCurrent ? $"{prompt.Name}  (current)" : prompt.Name,
                FontSize = 13,
                FontAttributes = isCurrent ? FontAttributes.Bold : FontAttributes.None,
                BackgroundColor = Colors.Transparent,
                BorderWidth = 0,
                Padding = new Thickness(8, 4),
                HorizontalOptions = LayoutOptions.Fill,
                TextColor = ThemeColor("RadOnAppSurfaceColor", Colors.Black),
            };
            // Each button's handler saves the Id taken here for its own prompt and then closes the
            // popup.
            var promptId = prompt.Id;
            btn.Clicked += (_, _) =>
            {
                vm.SetLinkedPromptId(target, promptId);
                if (_popup is not null) _popup.IsOpen = false;
            };
            layout.Children.Add(btn);
        }

        return layout;
    }

    private static Color ThemeColor(string key, Color fallback)
        => Application.Current?.Resources.TryGetValue(key, out var v) == true && v is Color c ? c : fallback;
}
