/*
 * Shows one POA&M DataRow as a scrollable list of bold captions, each followed by its wrapped
 * value. Bind clears the list and builds it again on each call.
 */
using System.Data;
using VelriLio.Core.DataStores;

namespace STIGreviewerMAUI.Views;

/// <summary>
/// One POA&amp;M entry as caption/value pairs: the main columns first (under whichever synonym
/// the workbook uses), then every other non-empty column.
/// </summary>
public class PoamEntryPopupView : ContentView
{
    private readonly VerticalStackLayout _fields = new() { Spacing = 6, Padding = new Thickness(16) };

    public PoamEntryPopupView()
    {
        Content = new ScrollView { Content = _fields };
    }

    public void Bind(DataRow row)
    {
        _fields.Clear();
        var table = row.Table;
        // Resolve results that are null are dropped by OfType, so a column missing from this
        // workbook is simply skipped.
        var main = new[]
        {
            POAMColumnConstants.Resolve(table, POAMColumnConstants.ID, POAMColumnConstants.POAMItemID),
            POAMColumnConstants.Resolve(table, POAMColumnConstants.StatusNames),
            POAMColumnConstants.Resolve(table, POAMColumnConstants.VulnerabilityDescriptionNames),
            POAMColumnConstants.Resolve(table, POAMColumnConstants.SecurityChecks),
            POAMColumnConstants.Resolve(table, POAMColumnConstants.DevicesAffected),
        }.OfType<string>().ToList();
        // The remaining columns keep their table order.
        var others = table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).Where(n => !main.Contains(n));
        foreach (var name in main.Concat(others))
        {
            var value = row[name]?.ToString();
            // Blank values, DBNull included because it prints as an empty string, hide the caption
            // as well.
            if (string.IsNullOrWhiteSpace(value)) continue;
            _fields.Add(new Label { Text = name, FontAttributes = FontAttributes.Bold });
            _fields.Add(new Label { Text = value, LineBreakMode = LineBreakMode.WordWrap });
        }
    }
}
