using System.IO;

namespace ZalriLio.DalbeBex.Engine.Sources
{
    /// <summary>
    /// File helpers for script sources.
    /// </summary>
    internal static class FileUtils
    {
        /// <summary>
        /// Copies a file over any existing one, then clears the read-only flag on the copy so it
        /// can be written or deleted later (files from source control are often read-only).
        /// </summary>
        internal static void CopyAndThenSetDestinationReadWrite(string sourcePath, string destinationPath)
        {
            File.Copy(sourcePath, destinationPath, true);
            var attributes = File.GetAttributes(destinationPath);
            if ((attributes & FileAttributes.ReadOnly) != 0)
                File.SetAttributes(destinationPath, attributes & ~FileAttributes.ReadOnly);
        }
    }
}
