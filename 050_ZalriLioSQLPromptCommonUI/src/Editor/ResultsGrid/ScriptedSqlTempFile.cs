/*
 * Names a random .sql path in the temp folder and deletes that file on Dispose; the caller creates
 * and writes the file.
 */
using System;
using System.IO;
using ZalriLio.SqlPrompt.Logging;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid
{
    public class ScriptedSqlTempFile : IDisposable
    {
        static readonly ILog _log = LogService.GetLogger();

        public FileInfo FileInfo { get; private set; }

        /// <summary>
        /// More than 5,000,000 bytes counts as too big; FileInfo.Length throws if the file does not
        /// exist yet.
        /// </summary>
        public bool IsFileTooBigForSsms => FileInfo.Length > 5000000;

        public ScriptedSqlTempFile()
        {
            FileInfo = new FileInfo(Path.GetTempPath() + Path.GetRandomFileName() + ".sql");
        }

        public void Dispose()
        {
            // A failure to delete is logged as a warning and not rethrown.
            try
            {
                File.Delete(FileInfo.FullName);
            }
            catch (Exception ex)
            {
                _log.Warn(ex, $"An error occurred while deleting the temporary file: {FileInfo.FullName}");
            }
        }
    }
}
