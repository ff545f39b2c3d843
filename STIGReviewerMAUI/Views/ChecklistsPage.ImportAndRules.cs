using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Colors = Microsoft.Maui.Graphics.Colors;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Controls;
using Telerik.Maui.Controls;
using VelriLio.Core.Models;
using STIGreviewerMAUI.ViewModels;
using STIGreviewerMAUI.Services;
using STIGreviewerMAUI.Converters;

namespace STIGreviewerMAUI.Views;

public partial class ChecklistsPage : ContentPage
{
    #region Theme access
    private IThemeService? _themeService;

    /// <summary>
    /// Gets the resolved ThemePalette for the current theme,
    /// falling back to the default palette if the service is unavailable.
    /// </summary>
    private ThemePalette ThemePalette =>
        _themeService?.CurrentPalette ?? ThemeColorPalettes.Light;
    #endregion

    #region OnAppearing override
    /// <summary>
    /// An async void override, so exceptions not caught here reach the UI thread unobserved. The
    /// body can run on every appearance, and the guards below keep the one-time work from
    /// repeating.
    /// </summary>
    protected override async void OnAppearing()
    {
        base.OnAppearing();

        // Resolve theme service from MAUI DI (must be done here, not in constructor,
        // because the MauiContext is not available until handler attachment)
        if (_themeService is null)
        {
            // The service is resolved only once. The ThemeChanged subscription is attached once
            // and is never removed in this file, so a second subscription would double-fire
            // OnThemeChanged.
            _themeService = Application.Current?.Handler?.MauiContext?.Services
                .GetService<IThemeService>();

            if (_themeService is not null)
                _themeService.ThemeChanged += OnThemeChanged;
        }

        if (_viewModel is not null && !_hasInitiallyLoaded)
        {
            // Wait until App.xaml.cs has finished loading the STIG library BEFORE initial state restore,
            // so metadata enrichment during state restore uses the real store (not a throwaway fallback).
            try
            {
                // If the library task faults or is cancelled, the catch swallows it. Restore still
                // runs, because an empty grid is preferred over a blocked page.
                await App.StigLibraryLoaded.Task;
            }
            catch
            {
                // Proceed even if the library failed to load.
            }

            // The flag is set before restore is awaited. A re-entrant OnAppearing during the await
            // will not start a second restore.
            _hasInitiallyLoaded = true;
            await _viewModel.RestoreStateAsync();

            RefreshSearchPanelLayout();

            // Defer loading checklist metadata (title, counts) to a background task
            // so the first draw isn't blocked.
            if (_viewModel.GridFiles.Count == 0)
            {
                // This is fire-and-forget on the thread pool. LoadRecentChecklistsAsync must not
                // touch UI-bound objects without marshalling, and its failures are silently
                // dropped.
                _ = Task.Run(async () =>
                {
                    try
                    {
                        await _viewModel.LoadRecentChecklistsAsync();
                    }
                    catch
                    {
                        // Non-critical: ignore failures.
                    }
                });
            }
        }
    }
    #endregion

    #region File Import

    /// <summary>
    /// Opens the file picker, lets you select one or more CKL/CKLB files, or a single
    /// ZIP file, then loads everything into the viewer in one go.
    /// </summary>
    private async void OnBrowseAndImportChecklistsClicked(object sender, EventArgs e)
    {
        try
        {
            var picker = Application.Current?.Handler?.MauiContext?.Services
                .GetService<IEditableFilePicker>();
            // Without a registered picker the button silently does nothing; no alert is shown.
            if (picker is null) return;

            var filePaths = await picker.PickAsync(
                new[] { ".ckl", ".cklb", ".zip" },
                allowMultiple: true,
                title: "Select CKL, CKLB, or ZIP files");

            if (filePaths.Count > 0)
            {
                // Runs only when at least one file is chosen, so a cancelled picker leaves the
                // current grid as it is. Any exception from loading is reported through the same
                // alert as a picker failure.
                await _viewModel.LoadMixedFilesAsync(filePaths.ToList());
            }
        }
        catch (Exception ex)
        {
            await DisplayAlertAsync("Error", $"Failed to open file: {ex.Message}", "OK");
        }
    }
    #endregion

    #region Status Popup Dialog
    /// <summary>
    /// Severity of a status popup — controls which color the border flashes.
    /// </summary>
    public enum PopupSeverity
    {
        Info,
        Success,
        Warning,
        Error
    }

    /// <summary>
    /// Displays a themed status popup above the action card with a shrink-out + fade animation.
    /// The popup has a single OK button that dismisses with the shrink+fade animation.
    /// </summary>
    public async Task ShowPopupAsync(
        PopupSeverity severity,
        string icon,
        string title,
        string message)
    {
        // ── Popup frame ──────────────────────────────────────────────────────
        var popup = new Sharpnado.MaterialFrame.MaterialFrame
        {
            BackgroundColor = ThemePalette.CardBackground,
            CornerRadius = 12,
            Elevation = 12,
            Padding = new Thickness(24, 20, 24, 16),
            WidthRequest = 360,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            Opacity = 0, // hidden so it can animate in
            Scale = 0.95
        };

        // ── Content ──────────────────────────────────────────────────────────
        var iconLabel = new Label
        {
            Text = icon,
            FontSize = 36,
            HorizontalOptions = LayoutOptions.Center,
            Margin = new Thickness(0, 0, 0, 12),
            TextColor = ThemePalette.PrimaryPurple
        };

        var titleLabel = new Label
        {
            Text = title,
            FontSize = 18,
            FontAttributes = FontAttributes.Bold,
            HorizontalOptions = LayoutOptions.Center,
            Margin = new Thickness(0, 0, 0, 8),
            TextColor = ThemePalette.DarkPurple
        };

        var messageLabel = new Label
        {
            Text = message,
            FontSize = 14,
            HorizontalOptions = LayoutOptions.Center,
            HorizontalTextAlignment = TextAlignment.Center,
            Margin = new Thickness(0, 0, 0, 16),
            TextColor = ThemePalette.DarkGray
        };

        // ── OK button ────────────────────────────────────────────────────────
        var okButton = new Button
        {
            Text = "OK",
            BackgroundColor = ThemePalette.PrimaryPurple,
            TextColor = Colors.White,
            CornerRadius = 8,
            HeightRequest = 44,
            WidthRequest = 320,
            FontSize = 15,
            FontAttributes = FontAttributes.Bold,
            HorizontalOptions = LayoutOptions.Center
        };

        popup.Content = new VerticalStackLayout
        {
            Spacing = 0,
            Children =
            {
                iconLabel,
                titleLabel,
                messageLabel,
                okButton
            }
        };

        // ── Overlay ──────────────────────────────────────────────────────────
        var overlay = new Grid
        {
            BackgroundColor = ThemePalette.CardBackground.WithAlpha(0.4f),
            ZIndex = 99
        };
        overlay.Add(popup);

        // Find the main page as parent (action card is a child of it)
        var currentPage = this.Content as Grid;
        // The overlay can only be layered when the page content is a Grid. Otherwise a plain alert
        // is used instead, with the icon and severity dropped.
        if (currentPage is null)
        {
            // Fallback: just add to the page's existing content
            await DisplayAlertAsync(title, message, "OK");
            return;
        }

        // ZIndex 99 keeps the overlay above the existing children of the page grid. It covers the
        // whole grid, so taps on the content beneath are blocked until dismissal.
        currentPage.Children.Add(overlay);

        // ── Animate in (fade + scale up) ─────────────────────────────────────
        await Task.WhenAll(
            popup.FadeToAsync(1.0, 200, Easing.CubicOut),
            popup.ScaleToAsync(1.0, 250, Easing.CubicOut));

        // ── OK button: shrink out + fade out, then remove overlay and finish ─
        var tcs = new TaskCompletionSource<bool>();

        // This handler and the backdrop tap run the same close sequence. TrySetResult makes a
        // second dismissal harmless, but Children.Remove may then be called for an overlay that is
        // already removed.
        okButton.Clicked += async (s, args) =>
        {
            await Task.WhenAll(
                popup.ScaleToAsync(0.9, 200, Easing.CubicIn),
                popup.FadeToAsync(0, 150, null));

            currentPage.Children.Remove(overlay);
            tcs.TrySetResult(true);
        };

        // Also dismiss if user taps the semi-transparent backdrop
        TapGestureRecognizer? tapGesture = null;
        tapGesture = new TapGestureRecognizer();
        // Any tap on the overlay dismisses the popup. This tap handler is attached to the overlay,
        // not the frame. The severity parameter is not used in the layout here.
        tapGesture.Tapped += async (s, args) =>
        {
            await Task.WhenAll(
                popup.ScaleToAsync(0.9, 200, Easing.CubicIn),
                popup.FadeToAsync(0, 150, null));

            currentPage.Children.Remove(overlay);
            tcs.TrySetResult(true);
        };
        overlay.GestureRecognizers.Add(tapGesture);

        // Await dismissal
        await tcs.Task;
    }
    #endregion

    #region Apply Rules Popup
    /// <summary>
    /// Preference keys for the Apply Rules popup checkbox states.
    /// </summary>
    private const string PrefKeyUnloadOld = "Popup_Unload_Old";
    /// <summary>
    /// These values are stored through MAUI Preferences under these names. Renaming a key loses the
    /// user's saved choices and falls back to the default of true.
    /// </summary>
    private const string PrefKeyDeleteOld = "Popup_Delete_Old";

    /// <summary>
    /// Displays an Auto Apply Rules confirmation popup with two checkboxes:
    /// - Unload All Checklists (default: true)
    /// - Delete converted checklist files (default: true)
    ///
    /// Animates in, shrinks out on dismiss.
    /// Returns a tuple of (unloadOld, deleteOld) when the user clicks OK.
    /// </summary>
    public async Task<(bool UnloadOld, bool DeleteOld)> ShowApplyRulesPopupAsync()
    {
        // ── Restore saved checkbox states ──────────────────────────────────
        bool unloadOld = Preferences.Get(PrefKeyUnloadOld, true);
        // Both default to true on first run, so the first Apply unloads and deletes unless the
        // user unchecks the boxes.
        bool deleteOld = Preferences.Get(PrefKeyDeleteOld, true);

        // ── Popup frame ────────────────────────────────────────────────────
        var popup = new Sharpnado.MaterialFrame.MaterialFrame
        {
            BackgroundColor = ThemePalette.CardBackground,
            CornerRadius = 12,
            Elevation = 12,
            Padding = new Thickness(24, 20, 24, 16),
            WidthRequest = 360,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            Opacity = 0,
            Scale = 0.95
        };

        // ── Header with close button ───────────────────────────────────────
        var headerGrid = new Grid
        {
            Margin = new Thickness(0, 0, 0, 14)
        };
        headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

        var headerTitle = new Label
        {
            Text = "Auto_Apply_Rules",
            FontSize = 18,
            FontAttributes = FontAttributes.Bold,
            VerticalOptions = LayoutOptions.Center,
            TextColor = ThemePalette.DarkPurple
        };
        Grid.SetColumn(headerTitle, 0);

        var closeButton = new Button
        {
            Text = "✕",
            BackgroundColor = Colors.Transparent,
            TextColor = ThemePalette.DarkGray,
            FontSize = 16,
            CornerRadius = 6,
            HeightRequest = 32,
            WidthRequest = 32,
            HorizontalOptions = LayoutOptions.End,
            Padding = 0
        };
        Grid.SetColumn(closeButton, 1);

        headerGrid.Add(headerTitle);
        headerGrid.Add(closeButton);

        // ── Description panel ──────────────────────────────────────────────
        var selectionPanel = new Border
        {
            StrokeThickness = 0,
            BackgroundColor = ThemePalette.PrimaryPurple.WithAlpha(0.08f),
            Padding = new Thickness(12, 10),
            Margin = new Thickness(0, 0, 0, 12)
        };
        selectionPanel.Content = new VerticalStackLayout
        {
            Spacing = 8,
            Children =
            {
                new Label
                {
                    Text = "These are settings used when selecting 'Auto_Apply_Rules'.",
                    FontSize = 13,
                    FontAttributes = FontAttributes.Bold,
                    Margin = new Thickness(0, 4, 0, 4),
                    TextColor = ThemePalette.DarkGray
                },
                new Label
                {
                    Text = "\n           Note:\n           This utility removes those rules in the CKL files that are:\n           1. configured to be Not_A_Finding, and\n           2. configured to have " +
                    "'severityoverride' => low, medium, or\n           3. have a comment that indicates a one-time finding exception or a management-approved exception, and\n           " +
                    "4. contain key words like 'approv' or 'exception' in the comment.\n           This utility creates new CKL files and informs the user to then load those new CKL files.\n" +
                    "           Create a checklist log showing all the rules removed.\n \n",
                    FontSize = 11,
                    Margin = new Thickness(0, 0, 0, 8),
                    TextColor = ThemePalette.DarkGray
                }
            }
        };

        // ── Checkbox 1: Unload All Checklists ──────────────────────────────
        var unloadBox = new RadCheckBox
        {
            IsChecked = unloadOld,
            VerticalOptions = LayoutOptions.Center
        };
        var unloadRow = new HorizontalStackLayout
        {
            Spacing = 8,
            Children =
            {
                unloadBox,
                new Label
                {
                    Text = "Unload All Checklists",
                    FontSize = 14,
                    VerticalOptions = LayoutOptions.Center,
                    TextColor = ThemePalette.DarkGray
                }
            }
        };

        // ── Checkbox 2: Delete converted checklist files ───────────────────
        var deleteBox = new RadCheckBox
        {
            IsChecked = deleteOld,
            VerticalOptions = LayoutOptions.Center
        };
        var deleteRow = new HorizontalStackLayout
        {
            Spacing = 8,
            Children =
            {
                deleteBox,
                new Label
                {
                    Text = "Delete converted checklist files",
                    FontSize = 14,
                    VerticalOptions = LayoutOptions.Center,
                    TextColor = ThemePalette.DarkGray
                }
            }
        };

        // ── Apply button ───────────────────────────────────────────────────
        var applyButton = new Button
        {
            Text = "Apply Rules",
            BackgroundColor = ThemePalette.PrimaryPurple,
            TextColor = Colors.White,
            CornerRadius = 8,
            HeightRequest = 44,
            WidthRequest = 320,
            FontSize = 15,
            FontAttributes = FontAttributes.Bold,
            HorizontalOptions = LayoutOptions.Center
        };

        // Favorite pin on the Auto Apply Rules panel
        var autoFavoriteIcon = new Label
        {
            IsVisible = true,
            Text = "★",
            FontSize = 13,
            TextColor = ThemePalette.PrimaryYellow,
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions = LayoutOptions.Start,
            Margin = new Thickness(0, -8, 0, -2)
        };

        // Wrap the popup content in a Grid overlay so we can place a star badge in the top-right corner
        var popupContent = new Grid();
        popupContent.Children.Add(new VerticalStackLayout
        {
            Spacing = 0,
            Children =
            {
                headerGrid,
                selectionPanel,
                new Border
                {
                    StrokeThickness = 0,
                    BackgroundColor = ThemePalette.PrimaryPurple.WithAlpha(0.08f),
                    Padding = new Thickness(12, 10),
                    Margin = new Thickness(0, 0, 0, 12),
                    Content = new VerticalStackLayout
                    {
                        Spacing = 8,
                        Children =
                        {
                            unloadRow,
                            deleteRow
                        }
                    }
                },
                applyButton
            }
        });
        // Added second, so it draws over the top-right corner of the stacked content. Its negative
        // margin pulls it toward the frame edge.
        popupContent.Children.Add(autoFavoriteIcon);
        popup.Content = popupContent;


        // ── Overlay ────────────────────────────────────────────────────────
        var overlay = new Grid
        {
            BackgroundColor = ThemePalette.CardBackground.WithAlpha(0.4f),
            ZIndex = 99
        };
        overlay.Add(popup);

        var currentGrid = this.Content as Grid;
        // Without a Grid root there is no interactive choice. The saved values are shown and
        // returned as if they were applied, and preferences are not rewritten.
        if (currentGrid is null)
        {
            await DisplayAlertAsync("Auto Apply Rules",
                $"Unload: {(unloadOld ? "Yes" : "No")}\n" +
                $"Delete converted: {(deleteOld ? "Yes" : "No")}", "OK");
            return (unloadOld, deleteOld);
        }

        currentGrid.Children.Add(overlay);

        // ── Animate in (fade + scale up) ───────────────────────────────────
        await Task.WhenAll(
            popup.FadeToAsync(1.0, 200, Easing.CubicOut),
            popup.ScaleToAsync(1.0, 250, Easing.CubicOut));

        // ── OK button: save checkbox states, shrink out + fade out ──────────
        var tcs = new TaskCompletionSource<(bool, bool)>();

        // Shared by Apply and the close button. Close passes apply=false, so it returns (false,
        // false) and leaves the saved preferences untouched; only Apply writes them. The
        // preferences are written before the exit animation, so they are stored even if the
        // animation is interrupted.
        async Task DismissAndReturn(bool apply)
        {
            // IsChecked is a nullable bool, and an indeterminate (null) state counts as unchecked.
            // For example, unload null and delete true gives (true, true) once the delete rule
            // below is applied.
            bool unload = apply && unloadBox.IsChecked.GetValueOrDefault();
            bool delete = apply && deleteBox.IsChecked.GetValueOrDefault();

            // Deleting requires unloading, so delete implies unload
            if (delete)
                unload = true;

            // Save checkbox states so the popup remembers them next time
            if (apply)
            {
                // The stored value is the adjusted one, so "delete without unload" is never
                // persisted. Next time the popup opens with Unload checked as well.
                Preferences.Set(PrefKeyUnloadOld, unload);
                Preferences.Set(PrefKeyDeleteOld, delete);
            }

            await Task.WhenAll(
                popup.ScaleToAsync(0.9, 200, Easing.CubicIn),
                popup.FadeToAsync(0, 150, null));

            currentGrid.Children.Remove(overlay);
            // The popup resolves only after the overlay is removed, so the caller never acts while
            // the popup is still on screen. TrySetResult ignores a second completion if both
            // buttons are pressed during the animation.
            tcs.TrySetResult((unload, delete));
        }

        // Clicking Apply Rules triggers Apply
        applyButton.Clicked += async (a, b) => await DismissAndReturn(true);
        // Close means "cancel" and yields (false, false). There is no backdrop tap here, so the
        // popup can only be dismissed by one of these two buttons.
        closeButton.Clicked += async (a, b) => await DismissAndReturn(false);

        // Await dismissal
        var result = await tcs.Task;
        return result;
    }
    #endregion
}
