using System.Security.Cryptography;
using System.Text;

namespace VelriLio.Core.Helpers
{
    public static class WorkingCopyPaths
    {
        /// <summary>
        /// A stable short slot for a file path (the first 8 hex digits of the SHA-256 of its full
        /// path), so same-named files in different folders get different backup names.
        /// </summary>
        public static string SlotFor(string filePath) =>
            Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(Path.GetFullPath(filePath))))[..8].ToLowerInvariant();
    }
}
