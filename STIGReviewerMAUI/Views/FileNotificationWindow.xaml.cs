/*
 * Holds a mutable name and value pair, both starting as empty strings.
 */
namespace STIGreviewerMAUI.Views;

public sealed class RevisionField
{
    public string Name { get; set; } = "";
    public string Value { get; set; } = "";
}
