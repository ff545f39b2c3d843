using STIGreviewerMAUI.Resources.Templates;
using STIGreviewerMAUI.ViewModels;
using Telerik.Maui;
using STIGreviewerMAUI.Services;
using STIGreviewerMAUI.Views;
using VelriLio.Core.Services;
using Microsoft.Extensions.DependencyInjection;
using STIGreviewerMAUI.Controls;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace STIGreviewerMAUI
{

    public partial class App : Application
    {
        /// <summary>
        /// Must match an entry known to CustomSwatchManager, otherwise the built-in Telerik theme
        /// is used instead.
        /// </summary>
        private const string DefaultLightSwatchId = "Harbor";
        private const string DefaultDarkSwatchId = "Pulsar";

        public static TaskCompletionSource<bool> ControlDataLoaded => ControlDataLoader.ControlDataLoaded;
        public static TaskCompletionSource<bool> StigLibraryLoaded { get; } = new TaskCompletionSource<bool>();

        private readonly ControlDataLoader _controlDataLoader;
        private readonly IServiceProvider _serviceProvider;
        private readonly IThemeService _themeService;

        public App(ControlDataLoader controlDataLoader, IServiceProvider serviceProvider, IThemeService themeService)
        {
            InitializeComponent();
            _controlDataLoader = controlDataLoader;
            _serviceProvider = serviceProvider;
            _themeService = themeService;
            // Applied in the constructor so the theme is in place before the first window and page
            // are created.
            ApplyInitialTheme();

            // Kick off control data loading in the background so the splash page can render immediately.
            _ = Task.Run(StartBackgroundLoadingAsync);
        }

        protected override Window CreateWindow(IActivationState? activationState)
        {
            // Resolve before the Window exists so Page-injected services
            // (ViewModels etc.) can initialize without touching this.Window.
            var splashPage = _serviceProvider.GetRequiredService<SplashPage>();
            var window = new Window(splashPage);
            ConfigureWindowChrome(window);
            window.Destroying += OnWindowDestroying;
            // Discarded because BootstrapAsync catches its own exceptions and reports them on the
            // splash page.
            _ = BootstrapAsync(window, splashPage);
            return window;
        }

        /// <summary>
        /// Closing the last window quits the app on every platform.
        ///
        /// The handler unsubscribes itself first so that it runs only once
        /// per window, and Quit() is only called when at most one window
        /// is still open.
        /// </summary>
        private static void OnWindowDestroying(object? sender, EventArgs e)
        {
            if (sender is Window window)
            {
                window.Destroying -= OnWindowDestroying;
            }

            try
            {
                var openWindows = Application.Current?.Windows;
                // Quits when the count is zero or one; with two or more windows listed, closing
                // one leaves the app running.
                if (openWindows is not null && openWindows.Count <= 1)
                {
                    Application.Current!.Quit();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Builds the window's title bar: the navigation logo on the leading
        /// side, the account logo in the center and a gear button on the
        /// trailing side that toggles the Shell flyout. All three are
        /// registered as passthrough elements so they stay interactive
        /// inside the title bar area.
        /// </summary>
        private void ConfigureWindowChrome(Window window)
        {
            var navLogo = TitleBarLogos.CreateLeft();
            var accountLogo = TitleBarLogos.CreateCenter();

            var gearSource = new FontImageSource
            {
                FontFamily = "TelerikFontExamples",
                Glyph = '\uF008'.ToString(),
                Size = 20,
            };
            // Black glyph in the light app theme and white in the dark one, tracked automatically
            // as the theme changes.
            gearSource.SetAppThemeColor(FontImageSource.ColorProperty, Colors.Black, Colors.White);

            var hamburgerButton = new ImageButton
            {
                Source = gearSource,
                BackgroundColor = Colors.Transparent,
                BorderWidth = 0,
                Padding = 0,
                WidthRequest = 44,
                HeightRequest = 36,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
            };

            hamburgerButton.Clicked += (_, _) =>
            {
                if (Shell.Current is not null)
                {
                    Shell.Current.FlyoutIsPresented = !Shell.Current.FlyoutIsPresented;
                }
            };

            // Fixed width on the trailing side keeps the center content
            // lined up with the true center of the title bar.
            var trailingSide = new Grid { WidthRequest = 120 };
            trailingSide.Add(hamburgerButton);

            var titleBar = new TitleBar
            {
                Title = string.Empty,
                Subtitle = string.Empty,
                LeadingContent = navLogo,
                Content = accountLogo,
                TrailingContent = trailingSide,
            };
            // Without these, clicks on the logos and gear would be taken as title bar dragging.
            titleBar.PassthroughElements.Add(navLogo);
            titleBar.PassthroughElements.Add(accountLogo);
            titleBar.PassthroughElements.Add(hamburgerButton);
            window.TitleBar = titleBar;
        }

        private void ApplyInitialTheme()
        {
            // 1. If the user has saved a preference, respect it — regardless
            //    of whether it's a built-in TelerikTheme or a custom swatch,
            //    and regardless of what the OS is set to.
            var (savedTheme, savedSwatchId) = ThemeService.LoadSavedThemeChoice();
            // A saved swatch wins only while it still exists; if it has been removed, a saved
            // built-in theme is used, and failing that the device default.
            if (savedSwatchId != null
                && CustomSwatchManager.FindById(savedSwatchId) != null)
            {
                _themeService.SetCustomSwatch(savedSwatchId);
                return;
            }
            if (savedTheme.HasValue)
            {
                _themeService.SetTheme(savedTheme.Value);
                return;
            }

            // 2. First launch: default the UI theme to match the device.
            ApplyDefaultSwatchForSystemTheme(RequestedTheme);

            // 3. Keep it matching the device as long as the user hasn't
            //    made their own explicit choice.
            RequestedThemeChanged += OnSystemThemeChanged;
        }

        private void OnSystemThemeChanged(object? sender, AppThemeChangedEventArgs e)
        {
            var (savedTheme, savedSwatchId) = ThemeService.LoadSavedThemeChoice();
            // Once any explicit choice is saved, device theme changes are ignored; the handler
            // stays subscribed but does nothing.
            if (savedTheme.HasValue || savedSwatchId != null)
            {
                return;
            }

            ApplyDefaultSwatchForSystemTheme(e.RequestedTheme);
        }

        private void ApplyDefaultSwatchForSystemTheme(AppTheme theme)
        {
            bool isDark = theme == AppTheme.Dark;
            var defaultSwatchId = isDark ? DefaultDarkSwatchId : DefaultLightSwatchId;

            if (CustomSwatchManager.FindById(defaultSwatchId) != null)
            {
                _themeService.SetCustomSwatch(defaultSwatchId);
                return;
            }

            // Fallback when the default swatch is not available, so the
            // Telerik controls are still themed to *something*.
            _themeService.SetTheme(isDark ? TelerikTheme.Dark : TelerikTheme.Light);
        }

        private async Task StartBackgroundLoadingAsync()
        {
            // Started before the first await so control data loads in parallel with configuration,
            // AI, library and revisions work, and is only awaited at the end.
            var controlData = LoadControlDataAsync();

            // These steps run in order under one catch: if configuration setup throws, the AI
            // connect, library load and revisions restore are all skipped, and StigLibraryLoaded
            // is completed with that failure so the pages awaiting it go on.
            try
            {
                await Services.ConfigurationService.InitializeAsync();

                // Initialize AI service
                AutoConnectAi();

                // Pre-parse every imported STIG now so the first checklist run
                // is instant.
                await LoadStigLibraryAsync();

                // Restore the last saved Advanced-import containers
                await LoadSavedStigRevisionsAsync();

                // Reopen the answer and notes files that were open when the app last closed
                await _serviceProvider.GetRequiredService<IAnswerFileService>().InitializeAsync();
                await _serviceProvider.GetRequiredService<INotesService>().InitializeAsync();
            }
            catch (Exception ex)
            {
                StigLibraryLoaded.TrySetException(ex);
            }

            // LoadControlDataAsync catches everything itself, so this await does not throw; the
            // outcome is reported through ControlDataLoaded.
            await controlData;
        }

        /// <summary>
        /// Tries the saved AI connection once configuration is up.
        /// Fire-and-forget and never throws.
        /// </summary>
        private void AutoConnectAi()
        {
            try
            {
                // The task is discarded, so this catch only covers resolving LlmService and the
                // synchronous part of the call; later failures inside the connect are not observed
                // here.
                _ = _serviceProvider.GetRequiredService<LlmService>().TryAutoConnectAsync();
            }
            catch (Exception)
            {
                // LlmService failed to resolve/construct — the app keeps running without it.
            }
        }

        private async Task LoadStigLibraryAsync()
        {
            try
            {
                var viewModel = _serviceProvider.GetRequiredService<STIGLibraryViewModel>();
                await viewModel.LoadSTIGLibraryFromFolder();
                // Try variants leave an already-set result untouched rather than throwing.
                StigLibraryLoaded.TrySetResult(true);
            }
            catch (Exception ex)
            {
                StigLibraryLoaded.TrySetException(ex);
            }
        }

        /// <summary>
        /// Reopens the last saved STIG revisions file, if one is recorded in
        /// the settings. A recorded path whose file no longer exists is
        /// cleared. Best-effort — any failure is swallowed, never an
        /// unhandled exception.
        /// </summary>
        private async Task LoadSavedStigRevisionsAsync()
        {
            try
            {
                // A scope so scoped services used for the restore are disposed once it finishes.
                using var scope = _serviceProvider.CreateScope();
                var settingsService = scope.ServiceProvider.GetRequiredService<ISettingsService>();
                var stigRevisionsLoader = scope.ServiceProvider.GetRequiredService<ISTIGRevisionsLoader>();

                var filePath = settingsService.STIGRevisionsFilePath;
                if (string.IsNullOrWhiteSpace(filePath))
                {
                    return;
                }

                if (!File.Exists(filePath))
                {
                    // Clearing the stale path stops every later launch from retrying a missing
                    // file.
                    settingsService.STIGRevisionsFilePath = string.Empty;
                    return;
                }

                await stigRevisionsLoader.LoadAsync(filePath);
            }
            catch (Exception)
            {
            }
        }

        private async Task LoadControlDataAsync()
        {
            try
            {
                // The AP loads run in sequence while the CCI load runs alongside
                // them; the AP data is joined into the CCI data once both finish.
                await Task.WhenAll(
                    Task.Run(async () =>
                    {
                        await _controlDataLoader.loadAPData();
                        await _controlDataLoader.loadrev4APData();
                    }),
                    Task.Run(_controlDataLoader.loadCCIData));

                // Needs both the AP and CCI data, so it must follow the WhenAll rather than run
                // inside either branch.
                _controlDataLoader.JoinApIntoCci();
                // Try variants because the completion source lives on the loader and may already
                // hold a result.
                ControlDataLoaded.TrySetResult(true);
            }
            catch (Exception ex)
            {
                ControlDataLoaded.TrySetException(ex);
            }
            finally
            {
                // Runs after the success or fault branch has already set a result, so it is a
                // no-op then; it only guarantees that anyone awaiting ControlDataLoaded can never
                // be left waiting.
                ControlDataLoaded.TrySetResult(false);
            }
        }

        private async Task BootstrapAsync(Window window, SplashPage splashPage)
        {
            try
            {
                splashPage.SetStatus("Loading...");

                // Keep the launch screen visible a minimum time even on fast
                // machines, so it doesn't just flash before the app appears.
                var minimumSplash = Task.Delay(TimeSpan.FromSeconds(2));

                var accepted = await EnsureEulaAcceptedAsync(window);
                // Declining has already requested Quit, so the shell is never shown.
                if (!accepted)
                {
                    // The app is quitting.
                    return;
                }

                await minimumSplash;

                await MainThread.InvokeOnMainThreadAsync(() =>
                {
                    // Swapping to the shell replaces the splash, which stays up until both the
                    // minimum time and EULA acceptance are done.
                    window.Page = _serviceProvider.GetRequiredService<AppShell>();
                });
            }
            catch (Exception ex)
            {
                _ = ex;
                await MainThread.InvokeOnMainThreadAsync(() =>
                {
                    splashPage.SetStatus("Startup failed. See logs.");
                });
            }
        }

        private async Task<bool> EnsureEulaAcceptedAsync(Window window)
        {
            // A stored true skips the EULA page entirely; otherwise it replaces the splash until
            // the user decides.
            bool eulaAccepted = Preferences.Get("EulaAccepted_v1", false);
            if (eulaAccepted)
            {
                return true;
            }

            var eulaPage = _serviceProvider.GetRequiredService<EulaPage>();
            await MainThread.InvokeOnMainThreadAsync(() => window.Page = eulaPage);

            if (await eulaPage.EulaDecision)
            {
                return true;
            }

            await MainThread.InvokeOnMainThreadAsync(() => Application.Current?.Quit());
            return false;
        }
    }
}
