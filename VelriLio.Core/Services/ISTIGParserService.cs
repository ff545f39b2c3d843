using VelriLio.Core.Models;
using System.Text.Json.Nodes;

namespace VelriLio.Core.Services;

/// <summary>
/// Service for parsing STIG XML files (.zip, .xml) and extracting benchmark information.
/// </summary>
public interface ISTIGParserService
{
    /// <summary>
    /// Parses a single STIG XML file and returns the benchmark information.
    /// </summary>
    /// <param name="filePath">Full path to the STIG XML file</param>
    /// <returns>STIG benchmark information</returns>
    Task<STIGBenchmark> ParseSTIGFileAsync(string filePath);

    /// <summary>
    /// Quick parse to extract only benchmark metadata without loading all rules.
    /// </summary>
    /// <param name="filePath">Full path to the STIG XML file</param>
    /// <returns>STIG benchmark metadata</returns>
    Task<STIGBenchmark> ParseSTIGMetadataAsync(string filePath);

    /// <summary>
    /// Parses all STIG files from a .zip file (bulk import).
    /// </summary>
    /// <param name="zipPath">Full path to the .zip file</param>
    /// <returns>List of STIG benchmark information</returns>
    Task<List<STIGBenchmark>> ParseSTIGZipAsync(string zipPath);

    /// <summary>
    /// Creates a checklist file (.ckl - XML format) from a STIG benchmark.
    /// </summary>
    /// <param name="stigFileName">Filename of the STIG in the library</param>
    /// <param name="outputPath">Full path where the checklist should be saved</param>
    /// <param name="hostInfo">Optional host information to include in the checklist (hostname, IP, etc.)</param>
    /// <returns>True if successful</returns>
    Task<bool> GenerateCKLAsync(string stigFileName, string outputPath, Dictionary<string, string>? hostInfo = null);

    /// <summary>
    /// Creates a checklist file (.ckl) containing multiple STIG benchmarks.
    /// </summary>
    /// <param name="stigFileNames">List of STIG filenames in the library to combine</param>
    /// <param name="outputPath">Full path where the checklist should be saved</param>
    /// <param name="hostInfo">Optional host information to include in the checklist</param>
    /// <returns>True if successful</returns>
    Task<bool> GenerateCKLMultipleAsync(List<string> stigFileNames, string outputPath, Dictionary<string, string>? hostInfo = null);

    /// <summary>
    /// Creates a checklist file (.cklb - JSON format) from a STIG benchmark.
    /// </summary>
    /// <param name="stigFileName">Filename of the STIG in the library</param>
    /// <param name="outputPath">Full path where the checklist should be saved</param>
    /// <param name="hostInfo">Optional host information to include in the checklist</param>
    /// <returns>True if successful</returns>
    Task<bool> GenerateCKLBAsync(string stigFileName, string outputPath, Dictionary<string, string>? hostInfo = null);

    /// <summary>
    /// Creates a checklist file (.cklb) containing multiple STIG benchmarks.
    /// </summary>
    /// <param name="stigFileNames">List of STIG filenames in the library to combine</param>
    /// <param name="outputPath">Full path where the checklist should be saved</param>
    /// <param name="hostInfo">Optional host information to include in the checklist</param>
    /// <returns>JSON object of the combined checklist</returns>
    Task<JsonObject> GenerateCKLBMultipleAsync(List<string> stigFileNames, string outputPath, Dictionary<string, string>? hostInfo = null);
}
