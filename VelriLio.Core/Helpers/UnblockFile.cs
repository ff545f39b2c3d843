namespace VelriLio.Core.Helpers
{
    /// <summary>
    /// Removes the Mark of the Web (the Zone.Identifier stream) from a file. Only Windows has
    /// such streams; elsewhere this does nothing.
    /// </summary>
    public class UnblockFile
    {
        public void Unblock(string file)
        {
            if (OperatingSystem.IsWindows())
                File.Delete($"{file}:Zone.Identifier");
        }
    }
}
