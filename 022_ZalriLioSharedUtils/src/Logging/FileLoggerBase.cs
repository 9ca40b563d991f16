/*
 * Manages a rolling set of text log files in a per-product folder and leaves line formatting to
 * subclasses through the abstract Log, FileExtension and FileEncoding members. The public Log
 * filters by level, opens a file on first use and again when the day of month changes, and runs
 * size and age checks every hundredth call. Each open makes a new name from the product and the
 * current time, removes files older than DaysToKeep, and starts another file when the current one
 * exceeds MaxFileSize. When the folder's files total more than MaxTotalSize, it deletes the oldest
 * until the total drops to 80 percent of that limit. Shared state is guarded by m_LockableObject,
 * which FileLogger also takes while writing.
 */
namespace ZalriLio.Shared.Utils.Logging
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;
    using System.Runtime.InteropServices;
    using System.Text;

    using Microsoft.Win32.SafeHandles;
    using System.Diagnostics;



    [DebuggerNonUserCode]
    public abstract class FileLoggerBase : DisposableBase, ILogger
    {
        /// <summary>
        /// Lengths of the fixed character fields in the Win32 find record; the struct below must
        /// keep this field order and these lengths to match what FindFirstFile fills in.
        /// </summary>
        private const int MAX_PATH = 260;
        private const int MAX_ALTERNATE = 14;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct WIN32_FIND_DATA
        {
            public FileAttributes dwFileAttributes;
            public System.Runtime.InteropServices.ComTypes.FILETIME ftCreationTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME ftLastAccessTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME ftLastWriteTime;
            public uint nFileSizeHigh;
            public uint nFileSizeLow;
            public uint dwReserved0;
            public uint dwReserved1;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
            public string cFileName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_ALTERNATE)]
            public string cAlternate;
        }


        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr FindFirstFile(string lpFileName, out WIN32_FIND_DATA lpFindFileData);
        /// <summary>
        /// The value FindFirstFile returns when nothing matches or the folder cannot be read.
        /// </summary>
        private readonly static IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool FindNextFile(IntPtr hFindFile, out WIN32_FIND_DATA lpFindFileData);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool FindClose(IntPtr hFindFile);

        /// <summary>
        /// A Logs folder under the user's local application-data folder, used when no folder is
        /// passed to the constructor.
        /// </summary>
        private static readonly string c_DefaultLogFolder = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ZalriLio"), "Logs");


        /// <summary>
        /// File names carry this timestamp. It contains no '-', so the separator between product
        /// and timestamp stays the last '-' in the name, which CleanupOldLoggingFiles relies on.
        /// </summary>
        protected const string c_DateTimeFormat = "yyyy_MM_dd_HH_mm_ss";
        protected const string c_LogDateTimeFormat = "yyyy-MM-dd HH:mm:ss.fff";
        private readonly string m_BaseLogPath;

        /// <summary>
        /// The defaults are 50 MiB per file and 500 MiB for the folder; they are assigned directly,
        /// so the scaling in the property setters does not apply to them.
        /// </summary>
        private long m_MaxFileSize = 52428800L;
        private long m_MaxTotalSize = 524288000L;
        protected string m_LoggingFileName;
        protected string m_LoggingPath;
        protected bool m_Initialized = false;
        protected FileStream m_FileStream;
        protected StreamWriter m_Stream;
        protected LogLevel m_Level;
        /// <summary>
        /// Time of the last Initialize, used to open a new file when the day of month changes.
        /// </summary>
        protected DateTime m_DateInitialized = DateTime.MinValue;
        /// <summary>
        /// Set only by Initialize; FileLogger skips writing while it is false.
        /// </summary>
        protected bool m_CanLogToFile = false;
        private string m_ProductName;
        private int m_DaysToKeep = 30;
        protected readonly object m_LockableObject = new object();
        /// <summary>
        /// Counts public Log calls that pass the level filter and is reset to 0 every 100.
        /// </summary>
        private int m_LogCount = 0;

        protected FileLoggerBase()
        {
            m_BaseLogPath = c_DefaultLogFolder;
        }

        protected FileLoggerBase(string folder)
        {
            m_BaseLogPath = folder;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (null != m_Stream)
                {
                    m_Stream.Dispose();
                    m_Stream = null;
                }
                if (null != m_FileStream)
                {
                    m_FileStream.Dispose();
                    m_FileStream = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Flushes only the FileStream; text still buffered in m_Stream is not included.
        /// </summary>
        public void Flush()
        {
            m_FileStream.Flush();
        }

        /// <summary>
        /// Subclasses may override this to choose another folder or name; the base places files in
        /// a subfolder named after the product.
        /// </summary>
        protected virtual void InitializePaths(out string loggingPath, out string loggingFileName)
        {
            // When called from Initialize, loggingPath is an out reference to m_LoggingPath, so
            // the folder is already stored before LoggingFileName reads LogFolder; swapping these
            // two lines would make LoggingFileName use the previous folder value.
            loggingPath = Path.Combine(m_BaseLogPath, m_ProductName);
            loggingFileName = LoggingFileName(m_ProductName, true);

        }

        /// <summary>
        /// Holds the lock for the whole reopen. The lock is a re-entrant Monitor, so the nested
        /// path HandleLogSize -&gt; PerformFileRollover -&gt; NewFile -&gt; Initialize on the same
        /// thread does not block.
        /// </summary>
        protected virtual void Initialize(string productName)
        {
            lock (m_LockableObject)
            {
                m_ProductName = productName;
                if (null != m_FileStream)
                {
                    m_FileStream.Flush();
                    m_FileStream.Close();
                    m_FileStream = null;
                }
                try
                {
                    // The new name and folder must be set before the cleanup and size checks,
                    // which work on LogFolder and Filename.
                    InitializePaths(out m_LoggingPath, out m_LoggingFileName);
                    CleanupOldLoggingFiles(productName);
                    HandleLogSize();
                    // Append mode continues a file if the generated name already exists;
                    // FileShare.Read lets other readers open the log while it is being written.
                    m_FileStream = new FileStream(m_LoggingFileName, FileMode.Append, FileAccess.Write, FileShare.Read);
                    if (!m_FileStream.CanWrite)
                    {
                        m_CanLogToFile = false;
                    }
                    else
                    {
                        m_Stream = new StreamWriter(m_FileStream, FileEncoding);
                        m_CanLogToFile = true;
                    }
                }
                catch (Exception e)
                {
                    // Any failure other than out-of-memory leaves file logging disabled instead of
                    // throwing.
                    if (e is OutOfMemoryException)
                    {
                        throw;
                    }
                    m_CanLogToFile = false;
                }
                // m_DateInitialized is set even when opening failed, but m_Initialized stays
                // false, so the next Log call tries to open the file again.
                m_Initialized = null != m_FileStream && m_FileStream.CanWrite;
                m_DateInitialized = DateTime.Now;

            }
        }
        /// <summary>
        /// Starts a fresh file with a new timestamped name for the current product.
        /// </summary>
        public void NewFile()
        {
            Initialize(m_ProductName);
        }

        public void Log(LogLevel level, string productName, string component, string message)
        {
            // An entry passes only if its level and Level share a bit after both are truncated to
            // a byte.
            if (0 == (byte)((byte)Level & (byte)level))
                return;

            lock (m_LockableObject)
            {
                if (!m_Initialized)
                {
                    Initialize(productName);
                }
                // Compares the day of month only; a different day opens a new file.
                if (m_DateInitialized.Day != DateTime.Now.Day)
                {
                    //Changed days
                    Initialize(productName);
                }
            }
            // m_LogCount isn't thread safe, but that's ok since we're just throttling how often.
            if (0 == (++m_LogCount % 100))
            {
                // These checks run outside the public lock; each one takes the lock itself where
                // it reopens the file or deletes files.
                HandleLogSize();
                CleanupOldLoggingFiles(productName);
                m_LogCount = 0;
            }
            // productName is used only for opening and cleanup and does not appear in the line
            // itself.
            Log(level, component, message);
        }

        public string Filename
        {
            get { return m_LoggingFileName; }
        }

        public string LogFolder
        {
            get { return m_LoggingPath; }
        }

        public LogLevel Level
        {
            get
            {
                return m_Level;
            }
            set
            {
                m_Level = value;
            }
        }

        public int DaysToKeep
        {
            get
            {
                return m_DaysToKeep;
            }
            set
            {
                m_DaysToKeep = value;
            }
        }

        public long MaxFileSize
        {
            get
            {
                return m_MaxFileSize;
            }
            set
            {
                // Stores 95 percent of the given size, e.g. 1000 becomes 950, so reading the
                // property back returns the reduced value and rollover triggers below the
                // requested size.
                m_MaxFileSize = (long)(value * 0.95);
            }
        }

        public long MaxTotalSize
        {
            get
            {
                return m_MaxTotalSize;
            }
            set
            {
                // Stores 105 percent of the given size, e.g. 1000 becomes 1050, and the value read
                // back is the enlarged one.
                m_MaxTotalSize = (long)(value * 1.05);
            }
        }

        /// <summary>
        /// Rollover may open a new file before the folder total is measured.
        /// </summary>
        protected void HandleLogSize()
        {
            PerformFileRollover();
            DeleteOlderFiles();
        }

        private void PerformFileRollover()
        {
            // A zero or negative size turns rollover off.
            if (MaxFileSize <= 0)
                return;

            try
            {

                if (!File.Exists(Filename))
                {
                    return;
                }

                var fileinfo = new FileInfo(Filename);

                // The open file is replaced by a new one, not truncated.
                if (fileinfo.Length > this.MaxFileSize)
                {
                    NewFile();
                }
            }
            catch (Exception)
            {
                //Ignore exceptions.
            }
        }

        private void DeleteOlderFiles()
        {
            // A zero or negative limit turns the total-size purge off.
            if (MaxTotalSize <= 0)
                return;

            try
            {
                List<DeleteFileInfo> deleteFileList;
                // Counts every file at the top level of LogFolder, whichever product wrote it.
                long totalSize = GetTopLevelFilesSize(out deleteFileList);
                if (totalSize > MaxTotalSize)
                {
                    DeleteOlderFiles(deleteFileList, totalSize);
                }
            }
            catch (Exception)
            {
                //Ignore exceptions
            }
        }

        private long GetTopLevelFilesSize(out List<DeleteFileInfo> filesFoundWithSize)
        {
            long totalSize = 0;

            filesFoundWithSize = new List<DeleteFileInfo>();
            WIN32_FIND_DATA info;

            // The '*' pattern also returns the '.' and '..' entries, which the directory test
            // below skips.
            IntPtr handle = FindFirstFile(LogFolder + @"\*", out info);
            if (handle != INVALID_HANDLE_VALUE)
            {
                try
                {
                    do
                    {
                        // Check if this is a file and not a directory
                        if ((info.dwFileAttributes & FileAttributes.Directory) == 0)
                        {
                            // Example: a 5 GiB file reports high 1 and low 0x40000000.
                            long fileLength = ConvertToLong(info.nFileSizeLow, info.nFileSizeHigh);
                            totalSize += fileLength;

                            filesFoundWithSize.Add(new DeleteFileInfo(
                            info.cFileName,
                            fileLength,
                            info.ftLastWriteTime));
                        }
                    } while (FindNextFile(handle, out info));
                }
                finally
                {
                    // The search handle is closed even if building a record throws.
                    FindClose(handle);
                }
            }
            return totalSize;
        }

        internal static long ConvertToLong(uint lowWord, uint highWord)
        {
            return lowWord | (((long)highWord) << 32);
        }

        private void DeleteOlderFiles(List<DeleteFileInfo> files, long size)
        {
            lock (m_LockableObject)
            {
                // Sorts oldest last write first, through DeleteFileInfo.CompareTo.
                files.Sort();
                // Deletes until the total is at most 80 percent of MaxTotalSize; e.g. with a limit
                // of 1000 and a total of 1200, deletion stops once 800 or less remains.
                long bufferSize = (long)(MaxTotalSize * 0.8);
                if (bufferSize < 0)
                {
                    bufferSize = MaxFileSize;
                }
                foreach (DeleteFileInfo info in files)
                {
                    if (size <= bufferSize)
                    {
                        //Reached a reasonable total size of all log files.
                        break;
                    }
                    try
                    {
                        long fileSize = info.Length;
                        //Some files may be locked, ignore errors and carry on in case one is deleted.
                        File.Delete(Path.Combine(LogFolder, info.Name));
                        // Only a successful delete lowers the running total, so a file that cannot
                        // be removed, including one still held open, keeps its size counted.
                        size -= fileSize;
                    }
                    catch (Exception)
                    {
                        //Ignore errors
                    }
                }
            }
        }
        protected void CleanupOldLoggingFiles(string productName)
        {
            // code to cleanup old log files if they are old enough
            try
            {
                // A zero or negative DaysToKeep turns age cleanup off.
                if (m_DaysToKeep > 0) //Delete old log files
                {
                    if (!Directory.Exists(LogFolder))
                    {
                        Directory.CreateDirectory(LogFolder);
                    }
                    // Matches only this product's files, using the same '-' to '_' mapping as
                    // LoggingFileName.
                    var searchPattern = string.Format("{0}-*", productName.Replace('-', '_'));
                    var files = Directory.GetFiles(LogFolder, searchPattern, SearchOption.TopDirectoryOnly);
                    if (null != files && files.Length != 0)
                    {
                        var now = DateTime.Now;
                        var daysPriorDateTime = now.Subtract(new TimeSpan(m_DaysToKeep, 0, 0, 0, 0));

                        lock (m_LockableObject)
                        {
                            foreach (var file in files)
                            {
                                // Takes the 19 characters after the last '-', which is the
                                // timestamp in a generated name; a name that is too short or has
                                // another format throws, and the outer catch then ends the pass.
                                var dateString = file.Substring(file.LastIndexOf('-') + 1, c_DateTimeFormat.Length);
                                var fileTime = DateTime.ParseExact(dateString, c_DateTimeFormat, null);
                                // Age comes from the time in the file name, not from the file
                                // system.
                                if (fileTime < daysPriorDateTime)
                                {
                                    try
                                    {
                                        File.Delete(file);
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (e is OutOfMemoryException)
                {
                    throw;
                }
            }
        }

        protected string LoggingFileName(string productName, bool fullPath)
        {
            // Dashes in the product become underscores, so the name holds a single '-', just
            // before the timestamp.
            var fileNameDateBit = string.Format("{0}-{1}", productName.Replace('-','_'), DateTime.Now.ToString(c_DateTimeFormat));
            if (!Directory.Exists(LogFolder))
                Directory.CreateDirectory(LogFolder);
            // Files made in the same second share this prefix. With none the suffix is 0,
            // otherwise it is the count plus one, e.g. two existing files give _3.
            var existing = Directory.GetFiles(LogFolder, string.Format("{0}*", fileNameDateBit), SearchOption.TopDirectoryOnly);

            var loggingFileName = string.Format("{0}_{1}.{2}",
                fileNameDateBit,
                (null == existing || 0 == existing.Length) ? 0 : existing.Length + 1,
                FileExtension);

            // Initialize asks for the full path, which it opens directly.
            return fullPath ? Path.Combine(LogFolder, loggingFileName) : loggingFileName;
        }

        protected abstract void Log(LogLevel level, string component, string message);
        protected abstract string FileExtension { get; }
        protected abstract Encoding FileEncoding { get; }
    }
}
