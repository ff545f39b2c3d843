namespace STIGreviewerMAUI.ViewModels;

/// <summary>One chart segment (label, value, fill).</summary>
public class ChartSegment
{
    public string Label { get; set; }
    public int Value { get; set; }
    /// <summary>
    /// Gray is used until a caller assigns a status color.
    /// </summary>
    public Microsoft.Maui.Graphics.Color Fill { get; set; } = Microsoft.Maui.Graphics.Colors.Gray;
}
