/*
 * Chooses a random .sql path in the temp folder and deletes that file on Dispose, logging a
 * warning instead of throwing if deletion fails. The constructor only picks the path and does not
 * create a file.
 */
using System;
using System.IO;
using log4net;
using ZalriLio.SqlPrompt.Core.Logging;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid
{
    public class ScriptedSqlTempFile : IDisposable
    {
        static readonly ILog s_Log = LogService.GetLogger(typeof(ScriptedSqlTempFile));
        public FileInfo FileInfo { get; private set; }
        
        /// <summary>
        /// True above 5,000,000 bytes; reading Length requires the file to exist.
        /// </summary>
        public bool IsFileTooBigForSsms => FileInfo.Length > 5 * 1000 * 1000;  // using 1000 * 1000 not 1024 * 1024 to be confident that we're not exceeding the limit.  

        public ScriptedSqlTempFile()
        {
            FileInfo = new FileInfo(Path.GetTempPath() + Path.GetRandomFileName() + ".sql");
        }

        public void Dispose()
        {
            try
            {
                File.Delete(FileInfo.FullName);
            }
            catch (Exception ex)
            {
                s_Log.Warn("An error occurred while deleting the temporary file: " + FileInfo.FullName, ex);
            }
        }
    }
}
