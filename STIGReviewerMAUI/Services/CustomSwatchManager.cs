using Microsoft.Maui.Controls;
using STIGreviewerMAUI.Resources.Styles;

namespace STIGreviewerMAUI.Services;

/// <summary>
/// A colour swatch of the app (Resources/Styles). It overrides part of the Rad* tokens and adds the
/// app's own keys, so it is laid over the full Telerik swatch of its brightness.
/// </summary>
public sealed record CustomSwatch(string Id, bool IsDark, Func<ResourceDictionary> Create);

/// <summary>
/// The app's custom swatches by id.
/// </summary>
public static class CustomSwatchManager
{
    public static IReadOnlyList<CustomSwatch> All { get; } = new CustomSwatch[]
    {
        new("AmberCommand", true, () => new AmberCommand()),
        new("Antares", true, () => new Antares()),
        new("Aurora", true, () => new Aurora()),
        new("AzureCommand", true, () => new AzureCommand()),
        new("Binary", true, () => new Binary()),
        new("Blueprint", false, () => new Blueprint()),
        new("Celadon", false, () => new Celadon()),
        new("Clarity", false, () => new Clarity()),
        new("Comet", true, () => new Comet()),
        new("Corona", true, () => new Corona()),
        new("CrimsonCommand", true, () => new CrimsonCommand()),
        new("Daybreak", false, () => new Daybreak()),
        new("Fjord", true, () => new Fjord()),
        new("FrostGrid", true, () => new FrostGrid()),
        new("Graphite", false, () => new Graphite()),
        new("Harbor", false, () => new Harbor()),
        new("HarborBold", false, () => new HarborBold()),
        new("Helios", true, () => new Helios()),
        new("HighContrastDark", true, () => new HighContrastDark()),
        new("HighContrastLight", false, () => new HighContrastLight()),
        new("Ion", true, () => new Ion()),
        new("Nebula", true, () => new Nebula()),
        new("Singularity", true, () => new Singularity()),
        new("Solar", true, () => new Solar()),
        new("StarFleet", true, () => new StarFleet()),
    };

    /// <summary>Returns the swatch with this id, or null when there is none.</summary>
    public static CustomSwatch? FindById(string id) => All.FirstOrDefault(s => s.Id == id);
}
