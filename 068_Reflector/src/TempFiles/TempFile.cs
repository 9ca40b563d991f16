/*
 * Manages temporary files under a shared directory and tracks their paths in a static set. The
 * static constructor picks the directory once, through GetTempDirectory. Delete removes a file and
 * forgets its path, and Dispose calls Delete only when deleteOnDispose is set.
 */
namespace TempFiles
{
    using ZalriLio.Shared.Utils.Collections;
    using App.Resources;
    using System;
    using System.IO;

    internal class TempFile : IDisposable
    {
        private static string tempDirectory;
        private static readonly ISet<string> trackedFiles;
        private string filePath;
        private readonly bool deleteOnDispose;
        private bool disposed;

        static TempFile()
        {
            TempFile.trackedFiles = new Set<string>();
            TempFile.InitializeTempDirectory();
        }

        private static void InitializeTempDirectory()
        {
            TempFile.tempDirectory = TempFile.GetTempDirectory();
        }

        public static string GetTempDirectory()
        {
            // An environment variable overrides the location; otherwise a named subfolder of the
            // system temp path is used.
            string path = Environment.GetEnvironmentVariable(StringTable2.TextAt229158Len12()) ?? Path.Combine(Path.GetTempPath(), StringTable2.TextAt10752Len18());
            if (!Directory.Exists(path))
            {
                try
                {
                    Directory.CreateDirectory(path);
                }
                catch
                {
                    path = Path.GetTempPath();
                }
            }
            // The directory is accepted only if a GUID-named probe file can be created and deleted
            // there. Any failure falls back to the system temp path, which is not probed again.
            try
            {
                string fileName = Path.Combine(path, Guid.NewGuid().ToString());
                FileStream stream = null;
                try
                {
                    stream = File.Create(fileName);
                }
                finally
                {
                    if (stream != null)
                    {
                        stream.Close();
                        File.Delete(fileName);
                    }
                }
            }
            catch
            {
                path = Path.GetTempPath();
            }
            return path;
        }

        public bool Delete()
        {
            bool flag = false;
            if (this.filePath != null)
            {
                try
                {
                    // Attributes are reset to Normal first so that a read-only file can still be
                    // deleted.
                    File.SetAttributes(this.filePath, FileAttributes.Normal);
                    File.Delete(this.filePath);
                    TempFile.trackedFiles.Remove(this.filePath);
                    // The path is cleared only after a successful delete. A failure leaves it
                    // tracked and returns false, and a second call also returns false.
                    this.filePath = null;
                    flag = true;
                }
                catch
                {
                }
            }
            return flag;
        }

        protected void Dispose(bool disposing)
        {
            // Only the first call does any work. With disposing false the file may still be
            // deleted, but the path is left as is.
            if (!this.disposed)
            {
                if (this.deleteOnDispose)
                {
                    this.Delete();
                }
                if (disposing)
                {
                    this.filePath = null;
                }
                this.disposed = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// This returns null once the file has been deleted or disposed.
        /// </summary>
        public override string ToString()
        {
            return this.filePath;
        }
    }
}
