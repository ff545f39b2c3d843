/*
 * Opens a modal import preview over the current page and hands the user's choice back to the
 * caller. ShowAsync stores the source table, vuln IDs, hostnames and mode in fields, loads the
 * options, and switches panels and grid columns for SCAP or Excel mode. It then builds the preview
 * table, binds it to the grid, sizes a centered RadPopup from the owner window or the display, and
 * opens it. The returned task finishes only when _tcs is given a result.
 */
using System.Data;
using System.Linq;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Platform;
using VelriLio.Core.Constants;
using VelriLio.Core.Models;
using VelriLio.Core.Services;
using VelriLio.Core.Xccdf.Models;
using Telerik.Maui.Controls;
using VelriLio.Core.Xccdf;

namespace STIGreviewerMAUI.Views;

public partial class ImportCKLCKLBPopup : ContentView
{
    // ==========================
    // PUBLIC API
    // ==========================
    public async Task<CKLImportResult> ShowAsync(
        DataTable sourceTable,
        IReadOnlyList<string> currentVulnIds,
        string currentHostname,
        string importHostname,
        ExcelVulnIdType excelVulnIdType,
        bool isExcelMode = false,
        string? title = null,
        VisualElement? placementTarget = null)
    {
        // A fresh completion source on each call keeps a new await from getting an earlier popup's
        // result.
        _tcs = new TaskCompletionSource<CKLImportResult>();
        _sourceTable = sourceTable;
        _currentVulnIds = currentVulnIds;
        _currentHostname = currentHostname;
        _importHostname = importHostname;
        _excelVulnIdType = excelVulnIdType;
        _selectedRows.Clear();
        _isExcelMode = isExcelMode;

        if (!_isScapMode)
        {
            _isScapMode = false;
        }

        _settings = IPlatformApplication.Current?.Services.GetService<ISettingsService>();
        _rawTable = sourceTable;
        _sourceTable = sourceTable;

        // The flag is true only while LoadOptions runs and is lowered right after it returns.
        _loadingOptions = true;
        LoadOptions();
        _loadingOptions = false;

        panelFindingDetails.IsVisible = !_isScapMode;
        panelTestResult.IsVisible = _isScapMode;
        panelComments.IsVisible = !_isScapMode;
        panelToolResult.IsVisible = _isScapMode;

        var showExcelRuleId = isExcelMode && _excelVulnIdType == ExcelVulnIdType.RuleId;
        var showExcelStigBenchmarkId = isExcelMode && _excelVulnIdType == ExcelVulnIdType.StigBenchmarkId;

        // For Excel with RuleId, the Rule ID column shows, while STIG ID and Title are hidden;
        // outside Excel mode all three show.
        colRuleID.IsVisible = !isExcelMode || showExcelRuleId || showExcelStigBenchmarkId;
        colSTIGID.IsVisible = !isExcelMode || showExcelStigBenchmarkId;
        colTitle.IsVisible = !isExcelMode;

        // The header reads "Rule ID" only for Excel with RuleId; every other case keeps "Vuln ID".
        colVulnID.HeaderText = showExcelRuleId ? "Rule ID" : showExcelStigBenchmarkId ? "Vuln ID" : "Vuln ID";

        titleLabel.Text = string.IsNullOrEmpty(title) ? (isExcelMode ? "Import from Excel" : "Import CKL / CKLB") : title;

        // The grid binds to the preview table, while _rawTable keeps the table that was passed in.
        _sourceTable = BuildPreviewTable();
        importGrid.ItemsSource = _sourceTable.DefaultView;

        UpdateToolstrip();
        UpdateMatchWarning();

        // The page comes from the placement target, then its window, then the Shell's current
        // page, then the first app window.
        var page = placementTarget as Page
            ?? placementTarget?.Window?.Page
            ?? Shell.Current?.CurrentPage
            ?? Application.Current?.Windows.FirstOrDefault()?.Page;
        // The popup anchors to a ContentPage's content when there is one, else the page, else the
        // placement target.
        VisualElement? target = (page as ContentPage)?.Content ?? page ?? placementTarget;

        _popup = new RadPopup
        {
            Content = this,
            IsModal = true,
            AnimationType = PopupAnimationType.Fade,
            AnimationDuration = 200,
            Placement = PlacementMode.Center,
            OutsideBackgroundColor = Color.FromArgb("#B2000000"),
            PlacementTarget = target
        };

        if (target is not null)
        {
            RadPopup.SetPopup(target, _popup);
        }

        var owner = page?.Window ?? target?.Window ?? Application.Current?.Windows?.LastOrDefault();

        // Also try the platform display to be safe
        double displayW = -1, displayH = -1;
        // Display size is converted to device-independent units; any failure leaves both at -1 so
        // the fixed fallbacks apply.
        try
        {
            var screen = DeviceDisplay.Current.MainDisplayInfo;
            if (screen.Density > 0)
            {
                displayW = screen.Width / screen.Density;
                displayH = screen.Height / screen.Density;
            }
        }
        catch { }

        // If no positive width is found, the display width is tried, then 1000.
        var ownerWidth = FirstFinite(owner?.Width, target?.Width, -1);
        if (ownerWidth <= 0)
        {
            ownerWidth = FirstFinite(displayW, default(double?), 1000);
        }

        var ownerHeight = FirstFinite(owner?.Height, target?.Height, -1);
        if (ownerHeight <= 0)
        {
            ownerHeight = FirstFinite(displayH, default(double?), 800);
        }

        // A 48-unit margin is clamped to 360–1150 wide and 320–920 high, so a 1400-wide owner
        // gives 1150 and a 300-wide owner gives 360.
        var popupWidth = Math.Min(1150, Math.Max(360, ownerWidth - 48));
        var popupHeight = Math.Min(920, Math.Max(320, ownerHeight - 48));

        rootBorder.WidthRequest = popupWidth;
        rootBorder.HeightRequest = popupHeight;

        // A 920-high popup lets the options scroll grow to 770, and it never drops below 160.
        optionsScroll.MaximumHeightRequest = Math.Max(160, rootBorder.HeightRequest - 150);
        _popup.IsOpen = true;

        return await _tcs.Task;
    }
}
