/*
 * Declares an internal disposable contract that hands out new temporary file paths and
 * directories, with flags tying some to disposal.
 */
using System.IO;
using System;

namespace ZalriLio.Shared.Controls.Utils.IO
{
    internal interface ITemporaryFileManager : IDisposable
    {
        string GetNewTempFile();
        string GetNewTempFile(string extension);
        /// <summary>
        /// The only file overload exposing subdirectory, creation and dispose-time deletion
        /// choices.
        /// </summary>
        string GetNewTempFile(string subDir, string extension, bool createFile, bool deleteOnDispose);
        DirectoryInfo GetNewTempDirectory();
        DirectoryInfo GetNewTempDirectory(bool deleteOnDispose);
        void RegisterFileOrDirectory(string path);
        bool DeleteFile(string filename);
    }
}
