namespace VelriLio.Core.Helpers
{
    public static class filePathFunctions
    {
        /// <summary>Path to the application data directory (replaceable by tests).</summary>
        public static string AppDataDirectory { get; set; } =
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

        /// <summary>
        /// Creates the library folder on demand, so callers can assume it exists.
        /// </summary>
        public static string stiglibPath()
        {
            var directoryPath = Path.Combine(AppDataDirectory, "STIGReviewer", "STIGLibrary");

            // Ensure the directory exists
            if (!Directory.Exists(directoryPath)) Directory.CreateDirectory(directoryPath);

            // Ensure the path ends with a directory separator
            if (!directoryPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                directoryPath = directoryPath + Path.DirectorySeparatorChar;

            return directoryPath;
        }
        /// <summary>
        /// Gets a list of all XCCDF STIG files stored in the STIG library directory.
        /// </summary>
        /// <returns>Array of file paths to all XML files in the library, or empty array if directory doesn't exist.</returns>
        public static string[] GetAllSTIGFiles()
        {
            var libraryPath = stiglibPath();
            // stiglibPath has just created the folder, so this branch is reached only if it is
            // deleted in between.
            if (!Directory.Exists(libraryPath))
                return Array.Empty<string>();

            return Directory.GetFiles(libraryPath, "*.xml", SearchOption.TopDirectoryOnly);
        }

        /// <summary>
        /// Copies a STIG file to the library directory.
        /// </summary>
        /// <param name="sourceFile">Full path to the source STIG file.</param>
        /// <returns>The full path where the file was copied.</returns>
        public static string CopySTIGToLibrary(string sourceFile)
        {
            if (!File.Exists(sourceFile))
                throw new FileNotFoundException("Source STIG file not found", sourceFile);

            // Only the file name is kept, so same-named files from different folders overwrite
            // each other in the library.
            var fileName = Path.GetFileName(sourceFile);
            var destinationPath = Path.Combine(stiglibPath(), fileName);
            
            File.Copy(sourceFile, destinationPath, overwrite: true);
            return destinationPath;
        }

        /// <summary>
        /// Removes a STIG file from the library.
        /// </summary>
        /// <param name="fileName">Name of the file to remove (without path).</param>
        /// <returns>True if file was removed, false if it didn't exist.</returns>
        public static bool RemoveSTIGFromLibrary(string fileName)
        {
            // A name that contains directory parts or is rooted is resolved by Path.Combine
            // outside the plain library file name. A failed delete reports false instead of
            // throwing.
            var filePath = Path.Combine(stiglibPath(), fileName);
            if (File.Exists(filePath))
            {
                try
                {
                    File.Delete(filePath);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Creates a filename by appending an available copy counter as in Explorer.
        /// </summary>
        /// <param name="fullPath">The original full path of the file.</param>
        /// <returns>A new full path with duplicate counter if necessary.</returns>
        public static string NewFilenameFromDuplicate(string fullPath)
        {
            if (string.IsNullOrWhiteSpace(fullPath))
                throw new ArgumentException("Path is required.", nameof(fullPath));

            // An unused path is returned unchanged. Only an existing file triggers the counter.
            if (!File.Exists(fullPath))
                return fullPath;

            string? directory = Path.GetDirectoryName(fullPath);
            string fileNameWithoutExt = Path.GetFileNameWithoutExtension(fullPath);
            string extension = Path.GetExtension(fullPath);  // includes the dot or empty

            // A relative bare name has no directory, so candidates are resolved against the
            // current directory.
            if (string.IsNullOrWhiteSpace(directory))
                directory = ".";

            // Try up to "maxSteps" copies
            const int maxSteps = int.MaxValue;

            // Returns the first free slot. For example, with "a.xml" and "a (1).xml" present, the
            // result is "a (2).xml". A gap is filled before higher numbers.
            for (int i = 1; i < maxSteps; i++)
            {
                // Build "file (i).ext"
                string candidateFileName = $"{fileNameWithoutExt} ({i}){extension}";
                string candidatePath = Path.Combine(directory, candidateFileName);

                if (!File.Exists(candidatePath))
                    return candidatePath;
            }

            // If we never found a free name, fallback or throw:
            throw new IOException(
                "Unable to generate a unique filename for '" + fullPath + "'."
            );
        }
    }
}
