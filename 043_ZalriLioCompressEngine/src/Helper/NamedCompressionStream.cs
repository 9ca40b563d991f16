/*
 * Pairs an installer name with a temporary file and its open stream. Dispose closes the stream and
 * then deletes the file; a failed delete is logged instead of thrown.
 */
using System;
using System.IO;
using ZalriLio.Installer.Logging;

namespace ZalriLio.CompressEngine.Helper
{
    public class NamedCompressionStream : IDisposable
    {
        public NamedCompressionStream(string name, string fileName, FileStream stream)
        {
            Name = name;
            FileName = fileName;
            Stream = stream;
        }

        public string Name { get; }

        public string FileName { get; }

        public FileStream Stream { get; }
        public long Position {get;set;}

        public void Dispose()
        {
            // The stream is disposed first because an open handle would block deleting the file.
            Stream?.Dispose();
            try
            {
                File.Delete(FileName);
            }
            catch (Exception e)
            {
                s_Log.Error("Failed to delete file '" + FileName, e);
            }
        }

        private static readonly ILog s_Log = LogManager.GetLogger("NamedCompressionStream");
    }
}
