namespace VelriLio.Core.Data;

/// <summary>
/// The checklist file loaded into the editor.
/// </summary>
public class CKLFileInfo
{
    public string STIGID { get; set; } = string.Empty;
}
