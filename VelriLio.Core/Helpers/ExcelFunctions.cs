namespace VelriLio.Core.Helpers
{
    public class ExcelFunctions
    {
        /// Return true if file has a MOTW zone indentifier.
        public static bool isFileBlocked(string file)
        {
            // Probes the NTFS alternate data stream that holds the Mark of the Web. It returns
            // false on file systems without such streams.
            return File.Exists($"{file}:Zone.Identifier");
        }

        /// UnblockFile
        public static async Task unblockFile(string blockedfile) {
            // Runs synchronously even though the method returns a Task.
            var unblock = new UnblockFile();
            unblock.Unblock(blockedfile);

        }
    }
}
