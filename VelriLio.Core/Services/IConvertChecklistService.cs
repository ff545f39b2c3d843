namespace VelriLio.Core.Services;

/// <summary>
/// Service for converting checklist files between XML (.ckl) and JSON (.cklb) formats
/// </summary>
public interface IConvertChecklistService
{
    /// <summary>
    /// Converts an XML checklist (.ckl) file to JSON (.cklb) format
    /// </summary>
    /// <param name="xmlFilePath">Path to the input .ckl file</param>
    /// <param name="jsonFilePath">Path to the output .cklb file</param>
    void ConvertXmlFileToJsonFile(string xmlFilePath, string jsonFilePath);
}
