using System.Data;
using VelriLio.Core.Constants;
using VelriLio.Core.DataStores;

namespace VelriLio.Core.Services;

/// <summary>
/// Looks a CCI up in the loaded CCI table (family, control, reference and assessment procedures).
/// </summary>
public static class ControlDataLookup
{
    public sealed record CCIInfo(string Family, string Control, string Reference, string AP, string rev4AP);

    /// <summary>Null when the CCI is not in the table.</summary>
    public static CCIInfo? GetCCIInfo(string cci, ControlInformationDataStore store)
    {
        var row = store._dtCCI.AsEnumerable().FirstOrDefault(r =>
            string.Equals(r.Field<string>(DataTableConstants.CCITable.CCI), cci?.Trim(), StringComparison.OrdinalIgnoreCase));
        return row == null ? null : new CCIInfo(
            row[DataTableConstants.CCITable.Family]?.ToString() ?? "",
            row[DataTableConstants.CCITable.Control]?.ToString() ?? "",
            row[DataTableConstants.CCITable.Reference]?.ToString() ?? "",
            row[DataTableConstants.CCITable.AP]?.ToString() ?? "",
            row[DataTableConstants.CCITable.rev4AP]?.ToString() ?? "");
    }
}
