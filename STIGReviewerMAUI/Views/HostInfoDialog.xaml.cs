/*
 * Modal page that collects host details and hands them back through HostInfo, which the caller
 * reads after the page is popped. Add checks the hostname, plus the IP, MAC and FQDN fields when
 * settings require them. On success it fills HostInfo and closes the page. Cancel clears HostInfo
 * and closes the page, so null signals cancellation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik;
using Telerik.Maui.Controls;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using VelriLio.Core.Services;
using STIGreviewerMAUI.Services;
using Sharpnado.MaterialFrame;
namespace STIGreviewerMAUI.Views;

public partial class HostInfoDialog : ContentPage
{
    /// <summary>
    /// Null until Add passes validation and null again after Cancel.
    /// </summary>
    public Dictionary<string, string> HostInfo { get; private set; }
    private readonly ISettingsService _settingsService;

    public HostInfoDialog(ISettingsService settingsService = null)
    {
        InitializeComponent();
        // With no settings service, the null-conditional checks make every field except the
        // hostname optional.
        _settingsService = settingsService;
        PopupFrame.MaterialBlurStyle = ThemeService.IsDark(ThemeService.CurrentTheme) ? MaterialFrame.BlurStyle.Dark : MaterialFrame.BlurStyle.Light;
    }

    public HostInfoDialog() : this(null)
    {
    }

    private async void OnAddClicked(object sender, EventArgs e)
    {
        var validationErrors = new List<string>();

        if (string.IsNullOrWhiteSpace(HostnameEntry.Text))
            validationErrors.Add("Hostname is required");

        if (_settingsService?.RequireIPAddressInHostInfo == true && string.IsNullOrWhiteSpace(IPEntry.Text))
            validationErrors.Add("IP Address is required");

        if (_settingsService?.RequireMACAddressInHostInfo == true && string.IsNullOrWhiteSpace(MACEntry.Text))
            validationErrors.Add("MAC Address is required");

        if (_settingsService?.RequireFQDNInHostInfo == true && string.IsNullOrWhiteSpace(FQDNEntry.Text))
            validationErrors.Add("FQDN is required");

        // All failures are shown in one alert, one per line, and the page stays open for
        // correction.
        if (validationErrors.Any())
        {
            await DisplayAlertAsync("Validation Error", string.Join("\n", validationErrors), "OK");
            return;
        }

        // Blank fields are stored as empty strings, so all four keys are always present.
        HostInfo = new Dictionary<string, string>
        {
            { "Hostname", HostnameEntry.Text ?? string.Empty },
            { "IPAddress", IPEntry.Text ?? string.Empty },
            { "MACAddress", MACEntry.Text ?? string.Empty },
            { "FQDN", FQDNEntry.Text ?? string.Empty }
        };
        await Navigation.PopModalAsync();
    }

    private async void OnCancelClicked(object sender, EventArgs e)
    {
        HostInfo = null;
        await Navigation.PopModalAsync();
    }
}
