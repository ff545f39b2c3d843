/*
 * Shows a modal, centered popup that asks for a host's name, IP address, MAC address and FQDN, and
 * lets the caller await the answer. ShowAsync creates a fresh completion source, then builds the
 * content, which also creates the four entry fields, then opens the popup and awaits the source's
 * task. The Add handler validates the fields and completes the task with a dictionary. Cancel and
 * the header X close the popup and complete the task with null. The popup, entries and completion
 * source are shared state set by ShowAsync, so the click handlers depend on it having run first.
 */
using Sharpnado.MaterialFrame;
using STIGreviewerMAUI.Services;
using VelriLio.Core.Services;
using Telerik.Maui.Controls;

namespace STIGreviewerMAUI.Views;

/// <summary>
/// Popup for entering host information when creating a new checklist
/// </summary>
public class HostInfoPopup
{
    /// <summary>
    /// Stays null until ShowAsync runs; the handlers dereference it with the null-forgiving
    /// operator.
    /// </summary>
    private RadPopup? _popup;
    /// <summary>
    /// The entry fields are assigned in CreatePopupContent, not in the constructor, and each
    /// ShowAsync call replaces them.
    /// </summary>
    private RadEntry _hostnameEntry;
    private RadEntry _ipEntry;
    private RadEntry _macEntry;
    private RadEntry _fqdnEntry;
    /// <summary>
    /// Either handler completes this once. TrySetResult ignores a second completion instead of
    /// throwing, so an extra click after closing does no harm.
    /// </summary>
    private TaskCompletionSource<Dictionary<string, string>?>? _taskCompletionSource;
    /// <summary>
    /// Optional. When it is null, only the hostname is required, because the null-conditional
    /// checks below compare against true.
    /// </summary>
    private readonly ISettingsService? _settingsService;
    
    public HostInfoPopup(ISettingsService? settingsService = null)
    {
        _settingsService = settingsService;
    }
    
    /// <summary>
    /// Shows the popup and waits for user input
    /// </summary>
    /// <returns>Dictionary with Hostname, IPAddress, MACAddress, and FQDN, or null if cancelled</returns>
    public async Task<Dictionary<string, string>?> ShowAsync()
    {
        // A new source for each call lets the same instance be shown and awaited more than once.
        _taskCompletionSource = new TaskCompletionSource<Dictionary<string, string>?>();
        
        // Create the popup content
        var content = CreatePopupContent();
        
        // Create and show the popup
        _popup = new RadPopup
        {
            Content = content,
            IsModal = true,
            AnimationType = PopupAnimationType.Fade,
            AnimationDuration = 200,
            VerticalOffset = 0,
            HorizontalOffset = 0,
            Placement = PlacementMode.Center,
            OutsideBackgroundColor = Color.FromArgb("#80000000")
        };
        
        // Opening the popup does not block. The caller waits on the awaited task until a button
        // handler completes it.
        _popup.IsOpen = true;
        
        // Wait for user to complete the form
        return await _taskCompletionSource.Task;
    }
    
    /// <summary>
    /// Creates the popup content view
    /// </summary>
    private View CreatePopupContent()
    {
        // New entries on each build mean text from an earlier showing is not carried over.
        _hostnameEntry = new RadEntry 
        { 
            Placeholder = "Enter hostname",
            HeightRequest = 40,
            FontSize = 14
        };
        
        _ipEntry = new RadEntry 
        { 
            Placeholder = "e.g., 192.168.1.1",
            HeightRequest = 40,
            FontSize = 14
        };
        
        _macEntry = new RadEntry 
        { 
            Placeholder = "e.g., 00:1B:44:11:3A:B7",
            HeightRequest = 40,
            FontSize = 14
        };
        
        _fqdnEntry = new RadEntry 
        { 
            Placeholder = "e.g., server.domain.com",
            HeightRequest = 40,
            FontSize = 14
        };
        
        // The theme is read once, when the content is built, to pick a dark or light blur.
        var isDark = Services.ThemeService.IsDark(Services.ThemeService.CurrentTheme);
        
        // Outer frame container
        var frame = new MaterialFrame
        {
            MaterialBlurStyle = isDark ? MaterialFrame.BlurStyle.Dark : MaterialFrame.BlurStyle.Light,
            WidthRequest = 550,
            HeightRequest = 460
        };
        
        // Main grid
        var grid = new Grid
        {
            RowDefinitions = 
            {
                new RowDefinition { Height = 60 },  // Header
                new RowDefinition { Height = GridLength.Auto },  // Description
                new RowDefinition { Height = GridLength.Star },  // Form
                new RowDefinition { Height = 70 }   // Buttons
            }
        };
        
        // Header with close button (row 0)
        var headerGrid = new Grid
        {
            ColumnDefinitions = 
            {
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = GridLength.Auto }
            }
        };
        
        var title = new Label
        {
            Text = "Enter Host Information",
            FontSize = 18,
            FontAttributes = FontAttributes.Bold,
            VerticalOptions = LayoutOptions.Center,
            Margin = new Thickness(20, 0)
        };
        
        var closeButton = new RadButton
        {
            Text = "X",
            WidthRequest = 40,
            HeightRequest = 40,
            BackgroundColor = Colors.Transparent,
            FontSize = 20,
            BorderThickness = 0
        };
        // The X button shares the cancel handler, so closing from the header returns null, exactly
        // as Cancel does.
        closeButton.Clicked += OnCancelClicked;
        
        // The title sits in the star column and takes the spare width, which pushes the close
        // button in the auto column to the right edge.
        headerGrid.Add(title, 0, 0);
        headerGrid.Add(closeButton, 1, 0);
        
        // Description (row 1)
        var description = new Label
        {
            Text = "Please provide the host information for the new checklist",
            FontSize = 14,
            HorizontalOptions = LayoutOptions.Center,
            Margin = new Thickness(0, 20, 0, 25)
        };
        
        // Form fields (row 2)
        var formStack = new VerticalStackLayout
        {
            Spacing = 20,
            Margin = new Thickness(40, 0)
        };
        
        // Fields appear in this order, and each one is a label and entry pair built by
        // CreateFormField.
        formStack.Children.Add(CreateFormField("Hostname:", _hostnameEntry));
        formStack.Children.Add(CreateFormField("IP Address:", _ipEntry));
        formStack.Children.Add(CreateFormField("MAC Address:", _macEntry));
        formStack.Children.Add(CreateFormField("FQDN:", _fqdnEntry));
        
        // Buttons (row 3)
        var buttonGrid = new Grid
        {
            Padding = new Thickness(20, 0)
        };
        
        // End alignment right-aligns Cancel and Add inside the padded button row.
        var buttonStack = new HorizontalStackLayout
        {
            Spacing = 10,
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions = LayoutOptions.Center
        };
        
        var cancelButton = new RadButton
        {
            Text = "Cancel",
            WidthRequest = 100,
            HeightRequest = 40
        };
        cancelButton.Clicked += OnCancelClicked;
        
        var addButton = new RadButton
        {
            Text = "Add Host Info",
            WidthRequest = 130,
            HeightRequest = 40
        };
        addButton.Clicked += OnAddClicked;
        
        buttonStack.Children.Add(cancelButton);
        buttonStack.Children.Add(addButton);
        buttonGrid.Add(buttonStack);
        
        // Add all sections to main grid
        grid.Add(headerGrid, 0, 0);
        // Grid.Add takes column, then row. Each section goes in column 0 of the row that matches
        // its definition: fixed header, auto description, star form, fixed buttons.
        grid.Add(description, 0, 1);
        grid.Add(formStack, 0, 2);
        grid.Add(buttonGrid, 0, 3);
        
        frame.Content = grid;
        
        return frame;
    }
    
    /// <summary>
    /// Creates a form field with label and entry
    /// </summary>
    private Grid CreateFormField(string labelText, RadEntry entry)
    {
        // A fixed 100-unit label column keeps all four entries lined up at the same left edge.
        var grid = new Grid
        {
            ColumnDefinitions = 
            {
                new ColumnDefinition { Width = 100 },
                new ColumnDefinition { Width = GridLength.Star }
            }
        };
        
        var label = new Label
        {
            Text = labelText,
            VerticalOptions = LayoutOptions.Center,
            FontSize = 14
        };
        
        grid.Add(label, 0, 0);
        grid.Add(entry, 1, 0);
        
        return grid;
    }
    
    /// <summary>
    /// Handles the Add button click event
    /// </summary>
    private async void OnAddClicked(object? sender, EventArgs e)
    {
        // Validate required fields
        var errors = new List<string>();
        
        // The hostname is always required, and whitespace-only text counts as missing.
        if (string.IsNullOrWhiteSpace(_hostnameEntry.Text))
        {
            errors.Add("Hostname is required");
        }
        
        // The IP, MAC and FQDN checks run only when a settings service exists and its matching
        // flag is true.
        if (_settingsService?.RequireIPAddressInHostInfo == true && string.IsNullOrWhiteSpace(_ipEntry.Text))
        {
            errors.Add("IP Address is required");
        }
        
        if (_settingsService?.RequireMACAddressInHostInfo == true && string.IsNullOrWhiteSpace(_macEntry.Text))
        {
            errors.Add("MAC Address is required");
        }
        
        if (_settingsService?.RequireFQDNInHostInfo == true && string.IsNullOrWhiteSpace(_fqdnEntry.Text))
        {
            errors.Add("FQDN is required");
        }
        
        // Every error is gathered before any alert, so one alert lists all missing fields. For
        // example, a blank hostname plus a blank IP, with IP required, shows "Hostname is
        // required" and "IP Address is required" on separate lines.
        if (errors.Any())
        {
            await Application.Current!.Windows[0].Page!.DisplayAlertAsync(
                "Validation Error",
                string.Join("\n", errors),
                "OK");
            // Returning here leaves the popup open and the task pending, so the user can correct
            // the fields and press Add again.
            return;
        }
        
        // The keys are fixed, and null Text becomes an empty string, so optional blank fields
        // appear as "" rather than being absent.
        var result = new Dictionary<string, string>
        {
            ["Hostname"] = _hostnameEntry.Text ?? string.Empty,
            ["IPAddress"] = _ipEntry.Text ?? string.Empty,
            ["MACAddress"] = _macEntry.Text ?? string.Empty,
            ["FQDN"] = _fqdnEntry.Text ?? string.Empty
        };
        
        _popup!.IsOpen = false;
        _taskCompletionSource?.TrySetResult(result);
    }
    
    /// <summary>
    /// Handles the Cancel button click event
    /// </summary>
    private void OnCancelClicked(object? sender, EventArgs e)
    {
        // Null is the cancelled result that ShowAsync's caller receives.
        _popup!.IsOpen = false;
        _taskCompletionSource?.TrySetResult(null);
    }
}
