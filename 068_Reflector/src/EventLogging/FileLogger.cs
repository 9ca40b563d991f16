using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using App.Resources;

namespace EventLogging
{
    /// <summary>
    /// Basic Disk Appender
    /// </summary>
    [DebuggerNonUserCode]
    internal abstract class FileLogger : ILogWriter, IDisposable
    {
        //Static for multi-instances
        private static readonly String DefaultLoggingPath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ZalriLio"), "Logging");

        private readonly string loggingRoot;
        protected string logFilePath;
        protected string logDirectory;
        protected bool canWrite;
        protected FileStream fileStream;
        protected StreamWriter streamWriter;
        protected LogLevel level;
        protected bool writerReady;
        private bool disposed;
        private string _loggingFileName;
        private int writeCount;

        /// <summary>
        /// Writes a formated logtext
        /// </summary>
        /// <param name="loggingLevel"></param>
        /// <param name="logwriter"></param>
        /// <param name="logtext"></param>
        protected abstract void WriteEntry(LogLevel loggingLevel, string logwriter, string logtext);

        protected abstract string FileExtension
        {
            get;
        }

        protected abstract Encoding GetEncoding();

        /// <summary>
        /// Log files whose dated names are older than this many days are deleted; 0 or less turns
        /// deletion off.
        /// </summary>
        private int _maxWarehousingDays = 30;
        /// <summary>
        /// 52428800 bytes is 50 * 1048576, i.e. 50 MB per file before a new file is started.
        /// </summary>
        private long _maxLogFileSize = 52428800;  // 50mb
        /// <summary>
        /// 500 * 1048576 = 524288000 bytes; when the folder grows past this, the oldest files are
        /// removed.
        /// </summary>
        private long _maxDirectorySize = 500 *  // 500mb
            1048576;  // 1mb
        protected DateTime lastInitialized = DateTime.MinValue;
        protected readonly object syncRoot = new object();

        protected FileLogger()
        {
            loggingRoot = DefaultLoggingPath;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // The writer and stream are released only on an explicit Dispose, and only when
                // both exist.
                if (disposing && streamWriter != null && fileStream != null)
                {
                    streamWriter.Dispose();
                    fileStream.Dispose();
                    streamWriter = null;
                    fileStream = null;
                }
            }
            // Set outside the check so that repeated Dispose calls do nothing.
            disposed = true;
        }

        protected virtual void GetLogPaths(out string loggingPath, out string loggingFileName)
        {
            loggingPath = Path.Combine(loggingRoot, _loggingFileName);
            loggingFileName = BuildLogFileName(_loggingFileName, true);
        }

        protected virtual void Initialize(string executableName)
        {
            lock (syncRoot)
            {
                _loggingFileName = executableName;
                // Any open stream is closed before a new one is opened, so the file lock is
                // released first.
                if (fileStream != null)
                {
                    fileStream.Flush();
                    fileStream.Close();
                    fileStream = null;
                }

                try
                {
                    // The paths must be set first, because the cleanup and rotation below read
                    // logDirectory and logFilePath.
                    GetLogPaths(out logDirectory, out logFilePath);
                    DeleteExpiredFiles(executableName);
                    RotateIfNeeded();
                    // Append keeps earlier entries. FileShare.Read lets other tools read the log
                    // while it is open.
                    fileStream = new FileStream(logFilePath, FileMode.Append, FileAccess.Write, FileShare.Read, 8, false);
                    if (!fileStream.CanWrite)
                    {
                        writerReady = false;
                    }
                    else
                    {
                        streamWriter = new StreamWriter(fileStream, GetEncoding());
                        writerReady = true;
                    }
                }
                catch (Exception ex)
                {
                    // Out-of-memory is rethrown; any other failure only leaves the logger unable
                    // to write.
                    if (ex is OutOfMemoryException) throw;
                    writerReady = false;
                }

                // canWrite false makes the next Log call try Initialize again.
                canWrite = fileStream != null && fileStream.CanWrite;
                // Records the time so that Log can spot a change of day and start a new dated
                // file.
                lastInitialized = DateTime.Now;
            }
        }

        public void Reinitialize()
        {
            Initialize(_loggingFileName);
        }

        public void Log(LogLevel loggingLevel, string application, string logwriter, string logText)
        {
            // Levels are bit flags, so an entry is written only if its bit is set in the logger's
            // level.
            if ((GetLevel() & loggingLevel) == 0)
                return;

            // Reopens when writing failed earlier or when the day of the month differs from the
            // last initialization.
            if (!canWrite || lastInitialized.Day != DateTime.Now.Day)
                Initialize(application);

            // Size and age checks run only on every 100th entry to keep disk scans off most
            // writes; the counter then restarts at 0.
            if (++writeCount % 100 == 0)
            {
                RotateIfNeeded();
                DeleteExpiredFiles(application);
                writeCount = 0;
            }

            WriteEntry(loggingLevel, logwriter, logText);
        }

        public string GetLogFilePath()
        {
            return logFilePath;
        }

        public string GetLogDirectory()
        {
            return logDirectory;
        }

        public LogLevel GetLevel()
        {
            return level;
        }

        /// <summary>
        /// Get Maximum file size for a logging file - default 50 Mb
        /// </summary>
        public long GetMaxFileSize()
        {
            return _maxLogFileSize;
        }

        /// <summary>
        /// Get Max size for the Logging directory - default 500Mb
        /// </summary>
        public long GetMaxDirectorySize()
        {
            return _maxDirectorySize;
        }

        /// <summary>
        /// Checks file size of logging files and the size of the logging directory.
        /// Operation is not atomic.
        /// </summary>
        protected void RotateIfNeeded()
        {
            // protect against unreasonable requests
            if (GetMaxFileSize() > 0)
            {
                try
                {
                    // A file over the limit causes a reinitialize, which builds a new numbered
                    // file name for the logging that follows.
                    if (File.Exists(GetLogFilePath()) &&
                        (new FileInfo(GetLogFilePath())).Length > GetMaxFileSize())
                        Reinitialize();
                }
                catch (Exception)
                {
                    // Check silently fails
                }
            }

            // protect against unreasonable requests
            if (GetMaxDirectorySize() <= 0)
                return;

            // Check directory for size issues
            try
            {
                var dirinfo = new DirectoryInfo(GetLogDirectory());
                var files = dirinfo.GetFiles();
                // Go thorough lost count of current file set size		
                Int64 totalSize = 0;
                // Adds up every file in the folder, not just this logger's files.
                foreach (var file in files)
                    totalSize += file.Length;

                //Now process the list if the directory has exceeded out limit. Sort it
                if (totalSize > GetMaxDirectorySize()) DeleteOldestFiles(files, totalSize);
            }
            catch (Exception)
            {
                // Check silently fails
            }
        }

        /// <summary>
        /// Deletes the oldest files until the directory is small enough
        /// </summary>
        /// <param name="fileInfo">The files in the logging directory</param>
        /// <param name="totalSize">The total size of all logs in the directory</param>
        protected void DeleteOldestFiles(FileInfo[] fileInfo, Int64 totalSize)
        {
            // Files are sorted oldest first by last write time, then deleted until the total is at
            // most 80% of the limit, e.g. 419430400 bytes for the default 500 MB. A file that
            // cannot be deleted is skipped and its size still counts.
            lock (syncRoot)
            {
                //Sort into last write time
                Array.Sort(fileInfo, new LastWriteTimeComparer());

                //Work out safe size we need to shrink to
                long safeSize = (long)(GetMaxDirectorySize() * 0.8);
                // A negative safe size can only come from overflow, so the single-file limit is
                // used as the target instead.
                if (safeSize < 0) safeSize = GetMaxFileSize();

                //Delete files til we get below out target directory size
                foreach (var currentFileInfo in fileInfo)
                {
                    // break her when we create enough space
                    if (totalSize <= safeSize) break;
                    try
                    {
                        // get size
                        var currentFileSize = currentFileInfo.Length;
                        // Try and delete file, depends on Security as to success
                        currentFileInfo.Delete();
                        //Adjust totalsize up
                        totalSize -= currentFileSize;
                    }
                    catch (Exception)
                    {
                        // don't care about the result
                    }
                }
            }
        }

        /// <summary>
        /// Deletes old warehoused(archived) logging files
        /// </summary>
        protected void DeleteExpiredFiles(string executableName)
        {
            //if no file cleanup is requested then ignore the JOB!
            if (_maxWarehousingDays <= 0)
                return;

            //Safe call windows even if user happens to be tinkering
            try
            {
                if (!Directory.Exists(GetLogDirectory()))
                    Directory.CreateDirectory(GetLogDirectory());

                // Only files that start with this executable's name and an underscore are considered, so
                // other programs' logs in the folder are kept.
                var fileNamePattern = string.Format("{0}_*.log-*", executableName.Replace('-', '_'));
                // get the list of files in the warehouse directory
                var warehousedFiles = Directory.GetFiles(GetLogDirectory(), fileNamePattern, SearchOption.TopDirectoryOnly);
                // if there are no files to clean up then return now
                if (warehousedFiles == null || warehousedFiles.Length == 0)
                    return;

                //Calculate what day was
                var clearBefore = DateTime.Now.Subtract(new TimeSpan(_maxWarehousingDays, 0, 0, 0, 0));
                //Lock before changing static dir path
                lock (syncRoot)
                {
                    // delete the files
                    foreach (var fileEntry in warehousedFiles)
                    {
                        try
                        {
                            // Get the file write date from the filename
                            var fileDate = Path.GetFileName(fileEntry).Substring(executableName.Length + 1, StringTable2.TextAt186642Len38().Length);
                            var writeDate = DateTime.ParseExact(fileDate, StringTable2.TextAt186642Len38(), null);
                            // if the write time was before the clear before time ...
                            if (writeDate < clearBefore)
                            {
                                try
                                {
                                    // Try and delete file
                                    File.Delete(fileEntry);
                                }
                                catch { }
                            }
                        }
                        catch (Exception)
                        {
                            // Ignore file, just get on and do next one
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                //ignore any exception, we don't care
                if (ex is OutOfMemoryException) throw;
            }
        }

        /// <summary>
        /// Get the logging file name for the logging file
        /// </summary>
        /// <param name="executableName">The name of the executable.</param>
        /// <param name="formerUsed">Whether to return the full path rather than the file name alone.</param>
        /// <returns>The logging file name.</returns>
        protected string BuildLogFileName(string executableName, bool formerUsed)
        {
            // get a logging file name based on the executable name (underscores rather than dashes) and a date
            var name = string.Format("{0}_{1}.log", executableName.Replace('-', '_'), DateTime.Now.ToString(StringTable2.TextAt186642Len38()));

            //Scan disk to make sure this file name is correct
            if (!Directory.Exists(GetLogDirectory()))
                Directory.CreateDirectory(GetLogDirectory());

            // OK, try and change the name if we can
            var files = Directory.GetFiles(GetLogDirectory(), string.Format("{0}*", name), SearchOption.TopDirectoryOnly);

            // The counter is 0 when no file with this date prefix exists, otherwise one more than
            // the number found, e.g. two existing files give "-003".
            var warehouseNameScan = (files != null && files.Length != 0) ? files.Length + 1 : 0;

            // The final name is the dated base name, the three-digit counter and the extension
            // from the subclass.
            var directoryName = string.Format("{0}-{1:000}.{2}", name, warehouseNameScan, FileExtension);

            return formerUsed ? Path.Combine(GetLogDirectory(), directoryName) : directoryName;
        }

        /// <summary>
        /// A compare class for two file infos to aid in warehouse sorting
        /// </summary>
        internal class LastWriteTimeComparer : IComparer<FileInfo>
        {
            #region IComparer<FileInfo> Members

            public int Compare(FileInfo x, FileInfo y)
            {
                // Ascending order puts the oldest file first, which is the order DeleteOldestFiles
                // relies on.
                return x.LastWriteTime.CompareTo(y.LastWriteTime);
            }

            #endregion
        }
    }
}
