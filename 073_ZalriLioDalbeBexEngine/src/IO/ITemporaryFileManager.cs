/*
 * Hands out temporary file paths and directories, accepts extra paths through
 * RegisterFileOrDirectory and deletes single files, with deleteOnDispose flags tied to Dispose.
 * EditorBrowsable(Never) hides it from IntelliSense.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace ZalriLio.DalbeBex.Engine.IO
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface ITemporaryFileManager : IDisposable
    {
        string GetNewTempFile();
        string GetNewTempFile(string extension);
        string GetNewTempFile(string subDir, string extension, bool createFile, bool deleteOnDispose);
        DirectoryInfo GetNewTempDirectory();
        DirectoryInfo GetNewTempDirectory(bool deleteOnDispose);
        void RegisterFileOrDirectory(string path);
        bool DeleteFile(string filename);
    }
}
