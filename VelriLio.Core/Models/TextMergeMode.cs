namespace VelriLio.Core.Models;

/// <summary>
/// How imported text joins the text already in a field; stored as its int value in the import
/// settings, in the order the import popup lists the modes.
/// </summary>
public enum TextMergeMode
{
    Replace,
    Prepend,
    Append
}
