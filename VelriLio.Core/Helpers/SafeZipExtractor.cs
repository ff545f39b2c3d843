using System;
using System.IO;
using System.IO.Compression;

namespace VelriLio.Core.Helpers;

/// <summary>
/// Defense-in-depth ZIP extraction helpers:
///   1) Zip-bomb detection: entry count, aggregate uncompressed size + aggregate compressed ratio caps.
///   2) Extraction re-check: after extraction, verify every extracted file's full path is inside the
///      intended output directory.
/// </summary>
public static class SafeZipExtractor
{
    /// <summary>
    /// Max total uncompressed size across the whole archive. Protects against zip bombs
    /// that would fill disk or memory.
    /// </summary>
    public const long MaxTotalUncompressedBytes = 1L * 1024 * 1024 * 1024; // 1 GB

    /// <summary>
    /// Max overall compression ratio; anything higher is treated as a possible zip bomb.
    /// </summary>
    public const double MaxCompressionRatio = 100.0;

    /// <summary>
    /// Max number of entries.
    /// </summary>
    public const int MaxEntryCount = 100_000;

    /// <summary>
    /// Validate a ZIP archive BEFORE extracting. Throws InvalidDataException if it looks
    /// malicious or absurdly large.
    /// </summary>
    public static void ValidateArchive(
        string zipPath,
        long maxTotalUncompressedBytes = MaxTotalUncompressedBytes,
        double maxCompressionRatio = MaxCompressionRatio,
        int maxEntryCount = MaxEntryCount)
    {
        using var archive = ZipFile.OpenRead(zipPath);

        // The entry count is checked before any sizes are summed, so an archive with a huge table
        // of entries is rejected without walking it.
        if (archive.Entries.Count > maxEntryCount)
        {
            throw new InvalidDataException(
                $"ZIP contains {archive.Entries.Count} entries (max {maxEntryCount}). Refusing to extract.");
        }

        long totalUncompressed = 0;
        long totalCompressed = 0;

        foreach (var entry in archive.Entries)
        {
            // Length and CompressedLength come from the archive's own headers, so these totals are
            // what the archive declares, not measured output.
            totalUncompressed += entry.Length;
            totalCompressed += entry.CompressedLength;

            // Early bail-out so we never even begin a multi-GB extract.
            if (totalUncompressed > maxTotalUncompressedBytes)
            {
                throw new InvalidDataException(
                    $"ZIP uncompressed size exceeds {maxTotalUncompressedBytes / (1024 * 1024)} MB. Refusing to extract.");
            }
        }

        // The ratio is checked over the whole archive, not per entry. Example: 5 MB compressed to
        // 600 MB uncompressed is 120x and is refused, while 10 MB to 600 MB is 60x and passes. A
        // zero compressed total skips the check, which avoids dividing by zero.
        if (totalCompressed > 0 && (double)totalUncompressed / totalCompressed > maxCompressionRatio)
        {
            throw new InvalidDataException(
                $"ZIP compression ratio exceeds {maxCompressionRatio:0}x (possible zip bomb). Refusing to extract.");
        }
    }

    /// <summary>
    /// After extraction, walk the extracted files and verify each one's full
    /// path is inside the intended output directory. Throws InvalidDataException
    /// for any file that lies outside it.
    /// </summary>
    public static void AssertExtractedPathsWithin(string extractPath)
    {
        string root = Path.GetFullPath(extractPath);
        // A trailing separator stops a sibling folder such as "out2" from passing a prefix match
        // on "out".
        string rootWithSep = root.EndsWith(Path.DirectorySeparatorChar)
            ? root
            : root + Path.DirectorySeparatorChar;

        // Symbolic links are not resolved, so only the lexical full path of each file is compared.
        foreach (var file in Directory.EnumerateFiles(extractPath, "*", SearchOption.AllDirectories))
        {
            string full = Path.GetFullPath(file);
            // The case-insensitive comparison treats paths that differ only by case as inside the
            // root.
            if (!full.StartsWith(rootWithSep, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidDataException(
                    $"Extracted file escaped output directory: {full}");
            }
        }
    }
}
