#region Using directives

using System;

#endregion

namespace ZalriLio.Shared.Utils.IO
{
    /// <summary>
    /// A directory manager creates empty temporary folders.  All methods
    /// are synchronized and can be called from multiple threads safely.
    /// </summary>
    public interface IDirectoryManager
    {
        void Copy(string fromFilePath, string toFilePath, bool overwrite);
        /// <summary>
        /// By default, existing files at the destination are not overwritten.
        /// </summary>
        void CopyDirectory(string sourcePath, string destinationPath, bool overwriteFiles = false);
        
        /// <summary>
        /// Creates a new, empty temporary directory.  It will be deleted when
        /// the returned object is disposed.
        /// </summary>
        /// <returns>A new, unique temporary directory.</returns>
        ITempDir CreateTempDir();

        /// <summary>
        /// Deletes the contents of a directory that the program is responsible for
        /// e.g. a temporary directory in the system temporary location
        /// that was created by this program.
        /// </summary>
        /// <param name="directoryPath">The directory to have its contents deleted.</param>
        void DeleteContents(string directoryPath);
    }

    /// <summary>
    /// An existing, empty temporary directory.
    /// </summary>
    public interface ITempDir : IDisposable
    {
        /// <summary>
        /// Consumers of this interface must take care to ensure that Dispose is called,
        /// otherwise the temporary directory will still exist after the process has terminated.
        /// </summary>
        string Path { get; }
    }
}
