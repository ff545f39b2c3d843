using VelriLio.Core.Models;

namespace VelriLio.Core.Services;

/// <summary>
/// Reads SCAP XCCDF results XMLs (xccdf-*.xml) into <see cref="ScapScan"/>.
/// </summary>
public interface IScapReader
{
    /// <summary>
    /// Reads one SCAP XCCDF results XML into a scan model, and the token can cancel the read.
    /// </summary>
    Task<ScapScan> ReadAsync(string scapXmlFilePath, CancellationToken cancellationToken = default);
}
