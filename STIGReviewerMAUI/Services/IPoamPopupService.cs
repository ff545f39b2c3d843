using System.Data;

namespace STIGreviewerMAUI.Services;

/// <summary>
/// Shows one POA&amp;M entry of an imported eMASS workbook for a finding.
/// </summary>
public interface IPoamPopupService
{
    /// <summary>
    /// Completes when the user closes the entry; <paramref name="hostPage"/> is the page it is shown over.
    /// </summary>
    Task ShowAsync(DataRow row, string? title = null, Page? hostPage = null);
}
