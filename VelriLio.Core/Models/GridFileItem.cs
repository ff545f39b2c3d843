namespace VelriLio.Core.Models;

/// <summary>
/// One row of the checklist files grid. Its host, file and STIG fields are the "Computer Properties"
/// of <see cref="GridItemModel"/>; this adds the STIG list of a multi-STIG file and the card flags.
/// </summary>
public partial class GridFileItem : GridItemModel {
    /// <summary>The STIGs of a multi-STIG file; empty for a single-STIG row.</summary>
    public List<StigSummary> Stigs { get; set; } = new();

    /// <summary>Stigs, or the row's own STIG when that list is empty.</summary>
    public IEnumerable<StigSummary> EffectiveStigs => Stigs.Count > 0 ? Stigs : new[] {
        new StigSummary {
            StigId = STIGID ?? "", Title = Title ?? "", Version = Version ?? "", Release = Release ?? "",
            ReleaseDate = STIGReleaseDate ?? "", StigFilename = STIGFilename ?? ""
        }
    };

    public string StigCardTitle => Stigs.Count > 1 ? $"STIGs ({Stigs.Count})" : "STIG";

    public bool HasOpenCatI => OpenCatI > 0;
    public bool HasOpenCatII => OpenCatII > 0;
    public bool HasOpenCatIII => OpenCatIII > 0;
    public bool NoOpenFindings => !HasOpenCatI && !HasOpenCatII && !HasOpenCatIII;

    public bool HasIntegrityIssues => !string.IsNullOrWhiteSpace(IntegrityIssues);
}
