using System.Security.Cryptography;
using System.Text;

namespace VelriLio.Core.Helpers
{
    public class STIGfunctions
    {
        /// <summary>
        /// The uuid of a STIG benchmark: derived from its id, version and release-info, so the same
        /// benchmark release always gets the same uuid.
        /// </summary>
        public static string GetSTIGUUID(string xccdfXml)
        {
            var root = SafeXml.ParseXDocument(xccdfXml).Root!;
            var ns = root.Name.Namespace;
            var releaseInfo = root.Elements(ns + "plain-text").FirstOrDefault(e => (string?)e.Attribute("id") == "release-info")?.Value;
            var key = $"{root.Attribute("id")?.Value}|{root.Element(ns + "version")?.Value}|{releaseInfo}";
            return new Guid(MD5.HashData(Encoding.UTF8.GetBytes(key))).ToString();
        }
    }
}
