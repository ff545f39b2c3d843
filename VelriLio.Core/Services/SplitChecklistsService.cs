using System;
using System.IO;
using System.Threading.Tasks;

namespace VelriLio.Core.Services
{
    /// <summary>
    /// Service for splitting checklist files (.ckl and .cklb) by STIG.
    /// </summary>
    public class SplitChecklistsService : ISplitChecklistsService
    {
        /// <inheritdoc />
        public async Task<string> SplitFileAsync(Models.GridFileItem file, string outputDirectory)
        {
            // A null, blank or missing path is rejected before the extension is inspected.
            if (file == null) throw new ArgumentNullException(nameof(file));
            if (string.IsNullOrWhiteSpace(file.FilenamePath) || !File.Exists(file.FilenamePath))
                throw new FileNotFoundException("File not found.", file.FilenamePath);

            // Lower-casing makes ".CKL" and ".Ckl" route the same way as ".ckl".
            var extension = Path.GetExtension(file.FilenamePath)?.ToLowerInvariant();
            string firstFile;

            switch (extension)
            {
                case ".ckl":
                    firstFile = await Helpers.SplitCKL.SplitAsync(file.FilenamePath, outputDirectory);
                    break;
                case ".cklb":
                    firstFile = await Helpers.SplitCKLB.SplitAsync(file.FilenamePath, outputDirectory);
                    break;
                default:
                    // Any other extension, including a file with none, throws instead of returning
                    // an error string.
                    throw new InvalidOperationException($"Unsupported file type: {extension}");
            }

            // The split helpers throw when a file cannot be split, so only a written file's path
            // comes back here.
            return firstFile;
        }
    }
}
