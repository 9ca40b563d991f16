/*
 * Builds and runs an analytics reporter that caches events in files on disk and hands them to an
 * event client from a background uploader. CachingReporterBuilder gathers settings and wires one
 * file service, one locked writer and one shared session file list into a reader, cache, uploader,
 * sender and shutdown service, then starts the cache and uploader on one cancellation token. The
 * writer appends events as a JSON array per file and records each closed file in the session list.
 * Each uploader pass rotates the writer, sends those files, and deletes each one once it is sent
 * or out of retries.
 */
namespace ZalriLio.Analytics.Sender
{
    /// <summary>
    /// Forwards every call to one of three collaborators: sends go to the event sender, waits go to
    /// the flush service, and Dispose goes to the shutdown service. It keeps no other state.
    /// </summary>
    public class CachingReporter : IReporter, System.IDisposable
    {
        private readonly EventSender.IEventSender m_EventSender;
        private readonly EventCache.IShutdownService m_ShutdownService;
        private readonly Util.IFlushable m_FlushService;

        public CachingReporter(EventSender.IEventSender eventSender, EventCache.IShutdownService shutdownService, Util.IFlushable flushService)
        {
            m_EventSender = eventSender;
            m_ShutdownService = shutdownService;
            m_FlushService = flushService;
        }

        /// <summary>
        /// Dispose only triggers the shutdown service, which in Build holds the reporter mutex, the
        /// cache writer and the cancellation source; the sender and flush service are not disposed
        /// here.
        /// </summary>
        public void Dispose()
        {
            m_ShutdownService.Shutdown();
        }

        public void Send(string eventName)
        {
            Send(eventName, null);
        }

        public void Send(string eventName, System.Collections.Generic.IDictionary<string, object> properties)
        {
            m_EventSender.Send(eventName, properties);
        }

        public System.Threading.Tasks.Task<ReporterResult> SendImmediately(string eventName)
        {
            return SendImmediately(eventName, null);
        }

        /// <summary>
        /// Runs the event sender's blocking SendImmediately on a thread-pool task, so the caller
        /// gets a task at once; an exception thrown by the sender surfaces through that task.
        /// </summary>
        public System.Threading.Tasks.Task<ReporterResult> SendImmediately(string eventName, System.Collections.Generic.IDictionary<string, object> properties)
        {
            return System.Threading.Tasks.Task.Factory.StartNew(() => m_EventSender.SendImmediately(eventName, properties));
        }

        public void WaitForPendingEvents()
        {
            // Blocks with no time limit until the flush service returns; the overload below passes
            // on the flush service's bool instead.
            m_FlushService.Flush();
        }

        public bool WaitForPendingEvents(System.TimeSpan timeout)
        {
            return m_FlushService.Flush(timeout);
        }
    }

    /// <summary>
    /// Fluent builder: each With method stores one setting and returns the same builder so calls
    /// chain. Fields with initializers hold the defaults, and Build checks that the mandatory
    /// values were set before creating anything.
    /// </summary>
    public class CachingReporterBuilder
    {
        /// <summary>
        /// Defaults: version 2 goes into the Accept header, 128 events fill one cache file, and a
        /// retry count of 10 lets a file fail up to 11 sends before it is deleted unsent.
        /// </summary>
        private const int c_DefaultApiVersion = 2;
        private const string c_DefaultFileExtention = ".dat";
        private const int c_DefaultMaxEventsPerCacheFile = 128;
        private const int c_DefaultRetryCount = 10;
        private const EventCache.CacheFiles.FileSystem.FileService.FileServiceOptions c_DefaultFileServiceOptions = EventCache.CacheFiles.FileSystem.FileService.FileServiceOptions.None;

        /// <summary>
        /// Fifteen minutes, which the uploader passes on as 900000 ms between timer passes when no
        /// flush wakes it earlier.
        /// </summary>
        private static readonly System.TimeSpan s_DefaultCacheUploadInterval = System.TimeSpan.FromMinutes(15d);

        private ApiClient.IApiClient m_ApiClient;
        private IUserIdentifier m_UserIdentifier;
        private string m_ProductName;
        private string m_ProductVersion;
        private string m_GlobalMutexName;
        private string m_CacheFolder;
        private IEventTypeProvider m_EventTypeProvider;
        private EventCache.CacheFiles.FileSystem.FileService.FileServiceOptions m_FileServiceOptions;
        private int m_ApiVersion = c_DefaultApiVersion;
        /// <summary>
        /// These default collaborators are created once per builder, so a builder that calls Build
        /// twice hands the same instances to both reporters.
        /// </summary>
        private ISessionIdentifier m_SessionIdentifier = new SimpleSessionIdentifier();
        private ApiClient.ITimeProvider m_TimeProvider = new ApiClient.TimeProvider();
        private ApiClient.IJsonSerializer m_JsonSerializer = new ApiClient.JsSerializer();
        private string m_CacheFileExtension = c_DefaultFileExtention;
        private System.TimeSpan m_CacheUploadInterval = s_DefaultCacheUploadInterval;
        private EventClient.IContentEncoder m_ContentEncoder = new EventClient.GzipContentEncoder();
        private int m_MaxEventsPerCacheFile = c_DefaultMaxEventsPerCacheFile;
        private int m_RetryCount = c_DefaultRetryCount;
        private IUniqueIdProvider m_UniqueIdProvider = new GuidUniqueIdProvider();

        public IReporter Build()
        {
            // Throws InvalidOperationException before any mutex, file or task is created. With
            // several settings missing, the message names the first in check order.
            CheckForMandatoryArguments();

            // Whether the named mutex was won goes to uploader.Start, which uploads leftover files
            // from the whole cache folder only when acquired is true; building continues either
            // way.
            var reporterMutex = new EventCache.ReporterMutex(m_GlobalMutexName);
            bool acquired = reporterMutex.Acquire();

            var fileService = new EventCache.CacheFiles.FileSystem.FileService(m_FileServiceOptions);
            var cancellationTokenSource = new System.Threading.CancellationTokenSource();
            // One session file list, behind a lock, is shared by the writer, which adds each
            // closed file, and the reader, which lists those files for the uploader.
            var sessionCacheFiles = new EventCache.CacheFiles.ConcurrentSessionCacheFiles(new EventCache.CacheFiles.SessionCacheFiles());
            // This single locked writer is shared by the event cache, which writes, the uploader,
            // which rotates, and the shutdown service, so its one lock orders all three.
            var eventCacheWriter = new EventCache.CacheFiles.ConcurrentEventCacheWriter(new EventCache.CacheFiles.EventCacheWriter(fileService, sessionCacheFiles, m_CacheFolder, m_CacheFileExtension, m_MaxEventsPerCacheFile));
            var eventCacheReader = new EventCache.CacheFiles.EventCacheReader(fileService, sessionCacheFiles, m_CacheFolder, m_CacheFileExtension);
            var eventClient = new EventClient.EventEndpointClient(m_ApiClient, m_ContentEncoder, m_ApiVersion);
            var eventCache = new EventCache.FileBackedEventCache(eventCacheWriter);
            var uploader = new EventCache.BackgroundEventCacheUploader(eventClient, eventCacheWriter, eventCacheReader, m_CacheUploadInterval, m_RetryCount);
            var envelopeGenerator = new EventSender.EnvelopeGenerator(m_EventTypeProvider, m_UserIdentifier, m_SessionIdentifier, m_TimeProvider, m_UniqueIdProvider, m_ProductName, m_ProductVersion);
            // The same eventClient is given to the uploader and to the sender, so immediate sends
            // and background uploads go through one endpoint client.
            var eventSender = new EventSender.CachingEventSender(envelopeGenerator, m_JsonSerializer, eventCache, eventClient);
            // The token source is handed only to the shutdown service, so it is the one place that
            // can cancel the background workers started below.
            var shutdownService = new EventCache.CallOnceShutdownService(new EventCache.ShutdownService(reporterMutex, eventCacheWriter, cancellationTokenSource));
            // The array lists the event cache before the uploader.
            var flushService = new Util.SequentialFlushable(new Util.IFlushable[] { eventCache, uploader });

            var reporter = new CachingReporter(eventSender, shutdownService, flushService);

            // Background work starts only after every object is built; both workers watch the same
            // token.
            eventCache.Start(cancellationTokenSource.Token);
            uploader.Start(cancellationTokenSource.Token, acquired);

            return reporter;
        }

        public CachingReporterBuilder WithApiClient(ApiClient.IApiClient apiClient)
        {
            m_ApiClient = apiClient;
            return this;
        }

        public CachingReporterBuilder WithUserIdentifier(IUserIdentifier userIdentifier)
        {
            m_UserIdentifier = userIdentifier;
            return this;
        }

        public CachingReporterBuilder WithProductName(string productName)
        {
            m_ProductName = productName;
            return this;
        }

        public CachingReporterBuilder WithProductVersion(string productVersion)
        {
            m_ProductVersion = productVersion;
            return this;
        }

        public CachingReporterBuilder WithGlobalMutex(string mutexName)
        {
            m_GlobalMutexName = mutexName;
            return this;
        }

        public CachingReporterBuilder WithCacheFolder(string folderPath)
        {
            m_CacheFolder = folderPath;
            return this;
        }

        public CachingReporterBuilder WithApiVersion(int apiVersion)
        {
            m_ApiVersion = apiVersion;
            return this;
        }

        public CachingReporterBuilder WithSessionIdentifier(ISessionIdentifier sessionIdentifier)
        {
            m_SessionIdentifier = sessionIdentifier;
            return this;
        }

        public CachingReporterBuilder WithTimeProvider(ApiClient.ITimeProvider timeProvider)
        {
            m_TimeProvider = timeProvider;
            return this;
        }

        public CachingReporterBuilder WithJsonSerializer(ApiClient.IJsonSerializer jsonSerializer)
        {
            m_JsonSerializer = jsonSerializer;
            return this;
        }

        public CachingReporterBuilder WithCacheFileExtension(string fileExtension)
        {
            m_CacheFileExtension = fileExtension;
            return this;
        }

        public CachingReporterBuilder WithCacheUploadInterval(System.TimeSpan interval)
        {
            m_CacheUploadInterval = interval;
            return this;
        }

        public CachingReporterBuilder WithContentEncoder(EventClient.IContentEncoder contentEncoder)
        {
            m_ContentEncoder = contentEncoder;
            return this;
        }

        public CachingReporterBuilder WithMaxEventsPerCacheFile(int maxEventsPerCacheFile)
        {
            m_MaxEventsPerCacheFile = maxEventsPerCacheFile;
            return this;
        }

        public CachingReporterBuilder WithRetryCount(int retryCount)
        {
            m_RetryCount = retryCount;
            return this;
        }

        public CachingReporterBuilder WithCacheFileMode(EventCache.CacheFiles.FileSystem.FileService.FileServiceOptions mode)
        {
            m_FileServiceOptions = mode;
            return this;
        }

        public CachingReporterBuilder WithUniqueIdProvider(IUniqueIdProvider uniqueIdProvider)
        {
            m_UniqueIdProvider = uniqueIdProvider;
            return this;
        }

        public CachingReporterBuilder WithEventTypeProvider(IEventTypeProvider eventTypeProvider)
        {
            m_EventTypeProvider = eventTypeProvider;
            return this;
        }

        private void CheckForMandatoryArguments()
        {
            if (m_ApiClient == null)
            {
                throw new System.InvalidOperationException("Caller must provide an IApiClient instance by calling WithApiClient()");
            }
            if (m_UserIdentifier == null)
            {
                throw new System.InvalidOperationException("Caller must provide an IUserIdentifier instance by calling WithUserIdentifier()");
            }
            if (m_ProductName == null)
            {
                throw new System.InvalidOperationException("Caller must provide a produce name by calling WithProductName()");
            }
            if (m_ProductVersion == null)
            {
                throw new System.InvalidOperationException("Caller must provide a product version by calling WithProductVersion()");
            }
            if (m_GlobalMutexName == null)
            {
                throw new System.InvalidOperationException("Caller must provide a mutex name by calling WithGlobalMutex()");
            }
        }
    }
}

namespace ZalriLio.Analytics.Sender.EventCache
{
    /// <summary>
    /// Uploads cache files from a thread-pool wait that fires every upload interval or whenever
    /// Flush sets m_SchedulerEvent. m_WorkLock keeps an upload pass and a Flush setup from
    /// overlapping. m_FileUploadAttempts counts failed sends per file path across passes.
    /// </summary>
    public class BackgroundEventCacheUploader : IEventCacheUploader, Util.IFlushable
    {
        private readonly EventClient.IEventClient m_EventClient;
        private readonly CacheFiles.IEventCacheWriter m_EventCacheWriter;
        private readonly CacheFiles.IEventCacheReader m_FileCache;
        private readonly System.TimeSpan m_UploadInterval;
        private readonly int m_RetryCount;
        private System.Threading.CancellationToken m_CancellationToken;
        private System.Threading.RegisteredWaitHandle m_SchedulerHandle;
        /// <summary>
        /// A plain Dictionary: after the startup upload, it is touched only inside TimerCallback's
        /// lock.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string, int> m_FileUploadAttempts = new System.Collections.Generic.Dictionary<string, int>();
        /// <summary>
        /// Both events are auto-reset, so a Set releases one waiter and then clears.
        /// m_SchedulerEvent wakes the registered wait early, and m_FlushEvent tells Flush that a
        /// pass has finished.
        /// </summary>
        private readonly System.Threading.AutoResetEvent m_SchedulerEvent = new System.Threading.AutoResetEvent(false);
        private readonly System.Threading.AutoResetEvent m_FlushEvent = new System.Threading.AutoResetEvent(false);
        private readonly object m_WorkLock = new object();

        public BackgroundEventCacheUploader(EventClient.IEventClient eventClient, CacheFiles.IEventCacheWriter eventCacheWriter, CacheFiles.IEventCacheReader eventCacheReader, System.TimeSpan uploadInterval, int retryCount)
        {
            m_EventClient = eventClient;
            m_EventCacheWriter = eventCacheWriter;
            m_UploadInterval = uploadInterval;
            m_RetryCount = retryCount;
            m_FileCache = eventCacheReader;
        }

        /// <summary>
        /// The startup upload and the timer registration run on a task, so Start returns at once.
        /// When uploadPendingFiles is true, every matching file in the folder is sent first. The
        /// counts are then cleared, so failures from that upload do not count against later passes.
        /// </summary>
        public void Start(System.Threading.CancellationToken cancellationToken, bool uploadPendingFiles)
        {
            m_CancellationToken = cancellationToken;
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                if (uploadPendingFiles)
                {
                    var files = System.Linq.Enumerable.ToList(m_FileCache.GetAllCacheFiles());
                    UploadEventFiles(files);
                    m_FileUploadAttempts.Clear();
                }
                // executeOnlyOnce is false, so the callback repeats: timedOut is true after each
                // interval and false when m_SchedulerEvent is set. With the 15-minute default the
                // timeout is 900000 ms.
                m_SchedulerHandle = System.Threading.ThreadPool.RegisterWaitForSingleObject(m_SchedulerEvent, TimerCallback, null, (int)m_UploadInterval.TotalMilliseconds, false);
            });
        }

        public bool Flush(System.TimeSpan timeout)
        {
            // The TimeSpan is cut to whole milliseconds; Flush() passes -1, which both
            // Monitor.TryEnter and WaitAny treat as no limit.
            return Flush((int)timeout.TotalMilliseconds);
        }

        public void Flush()
        {
            Flush(-1);
        }

        private bool Flush(int timeoutInMs)
        {
            // Taking the lock waits out a running pass, and Reset then discards its signal, so the
            // wait below ends only when a pass that starts after this call sets the event.
            var watch = System.Diagnostics.Stopwatch.StartNew();
            if (!System.Threading.Monitor.TryEnter(m_WorkLock, timeoutInMs))
            {
                // The lock was not won in time, so no pass was requested.
                return false;
            }
            try
            {
                m_FlushEvent.Reset();
            }
            finally
            {
                System.Threading.Monitor.Exit(m_WorkLock);
            }
            // Wakes the registered wait, so TimerCallback runs now instead of at the next
            // interval.
            m_SchedulerEvent.Set();
            // Worked case: a 5000 ms timeout with 1200 ms spent waiting for the lock leaves 3800
            // ms. Once the budget is spent the value is 0, so WaitAny only polls.
            int remainingMs = timeoutInMs < 0 ? -1 : System.Math.Max(0, timeoutInMs - (int)watch.ElapsedMilliseconds);
            // Index 0 is m_FlushEvent, so the result is true only when a pass completes. A
            // cancelled token gives index 1 and a timeout gives WaitHandle.WaitTimeout, and both
            // give false.
            return System.Threading.WaitHandle.WaitAny(new System.Threading.WaitHandle[] { m_FlushEvent, m_CancellationToken.WaitHandle }, remainingMs) == 0;
        }

        /// <summary>
        /// Every pass runs under m_WorkLock, whether a timer or a flush triggered it, so two passes
        /// never share the attempts dictionary.
        /// </summary>
        private void TimerCallback(object state, bool timedOut)
        {
            lock (m_WorkLock)
            {
                // After cancellation the wait is unregistered and m_FlushEvent is not set again. A
                // Flush made after that ends on the cancelled token and returns false.
                if (m_CancellationToken.IsCancellationRequested)
                {
                    m_SchedulerHandle.Unregister(null);
                    return;
                }
                // Rotation closes the open file first, so events written up to now join the
                // session list and go out in this pass; a rotation with no open file does nothing.
                m_EventCacheWriter.RotateFile();
                // ToList opens every session file now, inside the lock; paths that fail to open
                // are dropped by the reader.
                var files = System.Linq.Enumerable.ToList(m_FileCache.GetSessionCacheFiles());
                UploadEventFiles(files);
                // Set only after the files are handled, so a waiting Flush returns after the pass,
                // even when some sends failed.
                m_FlushEvent.Set();
            }
        }

        /// <summary>
        /// An exception from one file is caught so the others are still tried. Afterwards every
        /// file in the list is disposed, whether it was sent, deleted or kept.
        /// </summary>
        private void UploadEventFiles(System.Collections.Generic.List<CacheFiles.IReadableEventCacheFile> files)
        {
            foreach (var file in files)
            {
                try
                {
                    UploadEventFile(file);
                }
                catch
                {
                }
            }
            foreach (var file in files)
            {
                file.Dispose();
            }
        }

        /// <summary>
        /// A file is read and sent while its failed count is at most the retry count; a failed send
        /// raises the count and keeps the file for a later pass. With retry count 10, a file gets
        /// up to 11 failed sends, and on the next pass its count of 11 makes it deleted unsent. A
        /// successful send or empty content also deletes the file and drops its count.
        /// </summary>
        private void UploadEventFile(CacheFiles.IReadableEventCacheFile file)
        {
            if (!m_FileUploadAttempts.ContainsKey(file.FilePath))
            {
                m_FileUploadAttempts.Add(file.FilePath, 0);
            }
            if (m_FileUploadAttempts[file.FilePath] <= m_RetryCount)
            {
                byte[] content = file.Read();
                if (content.Length > 0)
                {
                    ReporterResult result = m_EventClient.Send(content);
                    if (!result.Success)
                    {
                        m_FileUploadAttempts[file.FilePath]++;
                        return;
                    }
                }
            }
            file.Delete();
            if (m_FileUploadAttempts.ContainsKey(file.FilePath))
            {
                m_FileUploadAttempts.Remove(file.FilePath);
            }
        }
    }
}

namespace ZalriLio.Analytics.Sender.EventCache.CacheFiles
{
    /// <summary>
    /// One lock serializes writes, rotations and disposal. A rotation from the uploader therefore
    /// never falls between the separator and the event text, which EventCacheWriter writes as two
    /// calls.
    /// </summary>
    public class ConcurrentEventCacheWriter : IEventCacheWriter, System.IDisposable
    {
        private readonly IEventCacheWriter m_EventCacheWriter;
        private readonly object m_Lock = new object();

        public ConcurrentEventCacheWriter(IEventCacheWriter eventCacheWriter)
        {
            m_EventCacheWriter = eventCacheWriter;
        }

        public void Dispose()
        {
            lock (m_Lock)
            {
                m_EventCacheWriter.Dispose();
            }
        }

        public void Write(string message)
        {
            lock (m_Lock)
            {
                m_EventCacheWriter.Write(message);
            }
        }

        public void RotateFile()
        {
            lock (m_Lock)
            {
                m_EventCacheWriter.RotateFile();
            }
        }
    }

    /// <summary>
    /// Locks each Add, Remove and FilePaths call on the wrapped list, which the writer and the
    /// reader use from different threads.
    /// </summary>
    public class ConcurrentSessionCacheFiles : ISessionCacheFiles
    {
        private readonly ISessionCacheFiles m_SessionCacheFiles;
        private readonly object m_Lock = new object();

        public ConcurrentSessionCacheFiles(ISessionCacheFiles sessionCacheFiles)
        {
            m_SessionCacheFiles = sessionCacheFiles;
        }

        public void Add(string filePath)
        {
            lock (m_Lock)
            {
                m_SessionCacheFiles.Add(filePath);
            }
        }

        public void Remove(string filePath)
        {
            lock (m_Lock)
            {
                m_SessionCacheFiles.Remove(filePath);
            }
        }

        public System.Collections.Generic.IEnumerable<string> FilePaths()
        {
            lock (m_Lock)
            {
                return m_SessionCacheFiles.FilePaths();
            }
        }
    }

    /// <summary>
    /// Opens cache files for reading from one of two sources: the paths in the session list, or
    /// every file in the cache folder that matches the extension. Both queries are lazy, so files
    /// open as the caller enumerates; the uploader calls ToList to open them all at once.
    /// </summary>
    public class EventCacheReader : IEventCacheReader
    {
        private readonly FileSystem.IFileService m_FileService;
        private readonly ISessionCacheFiles m_SessionCacheFiles;
        private readonly string m_CacheFolder;
        private readonly string m_FileExtention;

        public EventCacheReader(FileSystem.IFileService fileService, ISessionCacheFiles sessionCacheFiles, string cacheFolder, string fileExtention)
        {
            m_FileService = fileService;
            m_SessionCacheFiles = sessionCacheFiles;
            m_CacheFolder = cacheFolder;
            m_FileExtention = fileExtention;
        }

        public System.Collections.Generic.IEnumerable<IReadableEventCacheFile> GetSessionCacheFiles()
        {
            return System.Linq.Enumerable.Where(System.Linq.Enumerable.Select(m_SessionCacheFiles.FilePaths(), OpenCacheFile), file => file != null);
        }

        public System.Collections.Generic.IEnumerable<IReadableEventCacheFile> GetAllCacheFiles()
        {
            try
            {
                // With the default extension the search pattern is "*.dat".
                var filePaths = m_FileService.ListFilesInFolder(m_CacheFolder, "*" + m_FileExtention);
                return System.Linq.Enumerable.Where(System.Linq.Enumerable.Select(filePaths, OpenCacheFile), file => file != null);
            }
            catch (System.IO.DirectoryNotFoundException)
            {
                // A missing cache folder is treated as having no files.
                return System.Linq.Enumerable.Empty<IReadableEventCacheFile>();
            }
        }

        /// <summary>
        /// An IOException while opening yields null, which both queries filter out, so that file is
        /// left out of the current result.
        /// </summary>
        private IReadableEventCacheFile OpenCacheFile(string filePath)
        {
            try
            {
                return m_FileService.OpenEvenCacheFileForReading(filePath);
            }
            catch (System.IO.IOException)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Appends events to one open file at a time, framed as a JSON array: "[" before the first
    /// event, "," before each later one, and "]" when the file closes. m_EventsInThisCacheFile
    /// counts the events in the open file and decides both the separator and when the file is full.
    /// </summary>
    public class EventCacheWriter : IEventCacheWriter, System.IDisposable
    {
        private readonly FileSystem.IFileService m_FileService;
        private readonly ISessionCacheFiles m_SessionCacheFiles;
        private readonly string m_CacheFolder;
        private readonly string m_FileExtention;
        private readonly int m_MaxEventsPerCacheFile;
        private IWritableEventCacheFile m_EventCacheFile;
        private int m_EventsInThisCacheFile;

        public EventCacheWriter(FileSystem.IFileService fileService, ISessionCacheFiles sessionCacheFiles, string cacheFolder, string fileExtention, int maxEventsPerCacheFile)
        {
            m_FileService = fileService;
            m_SessionCacheFiles = sessionCacheFiles;
            m_CacheFolder = cacheFolder;
            m_FileExtention = fileExtention;
            m_MaxEventsPerCacheFile = maxEventsPerCacheFile;
        }

        public void Dispose()
        {
            CloseCurrentCacheFile();
        }

        /// <summary>
        /// With the default of 128, the first 128 events fill one file. The 129th finds the count
        /// at 128, so it closes that file with "]", opens a new one and starts it with "[". A limit
        /// of 0 or 1 gives one event per file.
        /// </summary>
        public void Write(string message)
        {
            if (m_EventsInThisCacheFile >= m_MaxEventsPerCacheFile)
            {
                CloseCurrentCacheFile();
            }
            IWritableEventCacheFile cacheFile = GetCacheFile();
            cacheFile.Write(IsStartOfFile ? "[" : ",");
            cacheFile.Write(message);
            m_EventsInThisCacheFile++;
        }

        public void RotateFile()
        {
            // Closes the open file without opening another; the next Write creates a new file.
            CloseCurrentCacheFile();
        }

        private bool IsStartOfFile
        {
            get { return m_EventsInThisCacheFile == 0; }
        }

        private IWritableEventCacheFile GetCacheFile()
        {
            if (m_EventCacheFile == null)
            {
                CreateNewCacheFile();
            }
            return m_EventCacheFile;
        }

        /// <summary>
        /// The field is cleared before anything else, so even if writing "]" throws, the next Write
        /// opens a new file instead of reusing this one. This is the only place in the writer that
        /// adds to the session list, so the uploader sees a file only after it has closed.
        /// </summary>
        private void CloseCurrentCacheFile()
        {
            if (m_EventCacheFile == null)
            {
                return;
            }
            IWritableEventCacheFile cacheFile = m_EventCacheFile;
            m_EventCacheFile = null;
            // IsStartOfFile still describes the file being closed, because the count is reset only
            // when the next file is created.
            if (!IsStartOfFile)
            {
                cacheFile.Write("]");
            }
            m_SessionCacheFiles.Add(cacheFile.FilePath);
            cacheFile.Dispose();
        }

        private void CreateNewCacheFile()
        {
            // Called before each new file rather than once at construction, so the folder need not
            // exist when the writer is built.
            m_FileService.CreateFolder(m_CacheFolder);
            string filePath = m_FileService.GenerateRandomFilePath(m_CacheFolder, m_FileExtention);
            m_EventCacheFile = m_FileService.OpenEventCacheFileForWriting(filePath);
            m_EventsInThisCacheFile = 0;
        }
    }
}

namespace ZalriLio.Analytics.Sender.EventCache.CacheFiles.FileSystem
{
    /// <summary>
    /// Thin wrapper over the given StreamReader: ReadFile returns everything from the current
    /// position to the end, and Close closes the reader along with its stream.
    /// </summary>
    public class CacheFileReader : ICacheFileReader
    {
        private readonly System.IO.StreamReader m_Reader;

        public CacheFileReader(System.IO.StreamReader reader)
        {
            m_Reader = reader;
        }

        public string ReadFile()
        {
            return m_Reader.ReadToEnd();
        }

        public void Close()
        {
            m_Reader.Close();
        }
    }

    /// <summary>
    /// Wrapper over the given StreamWriter: written text stays in its buffer until Flush or Close,
    /// and Close also closes the underlying stream.
    /// </summary>
    public class CacheFileWriter : ICacheFileWriter
    {
        private readonly System.IO.StreamWriter m_Writer;

        public CacheFileWriter(System.IO.StreamWriter writer)
        {
            m_Writer = writer;
        }

        public void Write(string data)
        {
            m_Writer.Write(data);
        }

        public void Close()
        {
            m_Writer.Close();
        }

        public void Flush()
        {
            m_Writer.Flush();
        }
    }
}

namespace ZalriLio.Analytics.Sender.ApiClient
{
    /// <summary>
    /// Result of one post: either success with an empty message, or failure with a status-and-body
    /// text or exception text. The properties are set only in the constructor.
    /// </summary>
    public class ApiResponse
    {
        public bool Successful { get; private set; }

        public string Message { get; private set; }

        public ApiResponse(bool successful, string message)
        {
            Successful = successful;
            Message = message;
        }
    }

    /// <summary>
    /// Posts to one fixed endpoint and tags each request with the API version in the Accept header.
    /// A WebException becomes a failed ApiResponse, while any other exception propagates to the
    /// caller.
    /// </summary>
    public class DefaultApiClient : IApiClient
    {
        /// <summary>
        /// Version 2 yields the header value "application/json;version=2".
        /// </summary>
        private const string c_AcceptHeaderBase = "application/json;version=";

        private readonly IHttpClient m_HttpClient;
        private readonly System.Uri m_Endpoint;

        public DefaultApiClient(IHttpClient httpClient, System.Uri endpoint)
        {
            if (httpClient == null)
            {
                throw new System.ArgumentNullException("httpClient");
            }
            if (endpoint == null)
            {
                throw new System.ArgumentNullException("endpoint");
            }
            m_HttpClient = httpClient;
            m_Endpoint = endpoint;
        }

        public System.Threading.Tasks.Task<ApiResponse> SendAsync(int version, string message)
        {
            // String messages are encoded as UTF-8 and sent with no content encoding.
            return SendAsync(version, System.Text.Encoding.UTF8.GetBytes(message), null);
        }

        public System.Threading.Tasks.Task<ApiResponse> SendAsync(int version, byte[] message, string contentEncoding = null)
        {
            // Runs the synchronous Send on a thread-pool task.
            return System.Threading.Tasks.Task.Factory.StartNew(() => Send(version, message, contentEncoding));
        }

        public ApiResponse Send(int version, string message)
        {
            return Send(version, System.Text.Encoding.UTF8.GetBytes(message), null);
        }

        public ApiResponse Send(int version, byte[] message, string contentEncoding = null)
        {
            var headers = new System.Collections.Generic.Dictionary<System.Net.HttpRequestHeader, string>
            {
                { System.Net.HttpRequestHeader.Accept, c_AcceptHeaderBase + version }
            };
            // A null or blank encoding adds no Content-Encoding header.
            if (!Extensions.IsNullOrWhiteSpace(contentEncoding))
            {
                headers.Add(System.Net.HttpRequestHeader.ContentEncoding, contentEncoding);
            }
            try
            {
                // The response stream is disposed at once; success means only that Post returned
                // without a WebException.
                using (m_HttpClient.Post(m_Endpoint, message, headers))
                {
                }
            }
            catch (System.Net.WebException exception)
            {
                return HandleErrorResponse(exception);
            }
            return new ApiResponse(true, string.Empty);
        }

        private ApiResponse HandleErrorResponse(System.Net.WebException exception)
        {
            // Response is null when no HTTP reply arrived, for example when the connection failed;
            // in that case the full exception text becomes the message.
            var response = exception.Response as System.Net.HttpWebResponse;
            if (response != null)
            {
                string body = GetBody(response);
                // For example, a 500 reply with body "oops" gives the message
                // "InternalServerError: oops".
                return new ApiResponse(false, string.Format("{0}: {1}", response.StatusCode, body));
            }
            return new ApiResponse(false, exception.ToString());
        }

        private string GetBody(System.Net.HttpWebResponse response)
        {
            try
            {
                // Passing true lets the reader pick the encoding from a byte order mark, and it
                // falls back to UTF-8 when there is none.
                using (var reader = new System.IO.StreamReader(response.GetResponseStream(), true))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (System.Exception exception)
            {
                // A failure while reading the body is folded into the message instead of being
                // thrown.
                return "Error getting the error message exception: " + exception;
            }
        }
    }

    public static class Extensions
    {
        /// <summary>
        /// Encodes the string as UTF-8 and then Base64; for example, "ab" gives bytes 0x61 0x62 and
        /// the result "YWI=".
        /// </summary>
        public static string Base64Encode(this string source)
        {
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(source);
            return System.Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// Null, empty and all-whitespace strings return true; the loop returns false at the first
        /// non-whitespace character.
        /// </summary>
        public static bool IsNullOrWhiteSpace(this string str)
        {
            if (str == null)
            {
                return true;
            }
            for (int index = 0; index < str.Length; index++)
            {
                if (!char.IsWhiteSpace(str[index]))
                {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Sends every request as a POST with a form-urlencoded content type through HttpWebRequest;
    /// the caller owns the returned response stream and must dispose it.
    /// </summary>
    public class SimpleHttpClient : IHttpClient
    {
        private const string c_PostMethod = "POST";
        private const string c_ContentType = "application/x-www-form-urlencoded";

        public System.Threading.Tasks.Task<System.IO.Stream> PostAsync(System.Uri uri, string body, System.Collections.Generic.IDictionary<System.Net.HttpRequestHeader, string> headers)
        {
            return PostAsync(uri, System.Text.Encoding.UTF8.GetBytes(body), headers);
        }

        public System.Threading.Tasks.Task<System.IO.Stream> PostAsync(System.Uri uri, byte[] body, System.Collections.Generic.IDictionary<System.Net.HttpRequestHeader, string> headers)
        {
            // Creating the request and adding its headers happen on the caller's thread; only the
            // body write and the wait for the response run on the task.
            System.Net.HttpWebRequest request = CreateRequest(uri);
            AddHeaders(request, headers);
            return PostInternalAsync(request, body);
        }

        public System.IO.Stream Post(System.Uri uri, string body, System.Collections.Generic.IDictionary<System.Net.HttpRequestHeader, string> headers)
        {
            return Post(uri, System.Text.Encoding.UTF8.GetBytes(body), headers);
        }

        public System.IO.Stream Post(System.Uri uri, byte[] body, System.Collections.Generic.IDictionary<System.Net.HttpRequestHeader, string> headers)
        {
            System.Net.HttpWebRequest request = CreateRequest(uri);
            AddHeaders(request, headers);
            return PostInternal(request, body);
        }

        private System.Threading.Tasks.Task<System.IO.Stream> PostInternalAsync(System.Net.HttpWebRequest request, byte[] body)
        {
            return System.Threading.Tasks.Task.Factory.StartNew(() => PostInternal(request, body));
        }

        private static System.IO.Stream PostInternal(System.Net.HttpWebRequest request, byte[] body)
        {
            request.Method = c_PostMethod;
            request.ContentType = c_ContentType;
            using (System.IO.Stream requestStream = request.GetRequestStream())
            {
                requestStream.Write(body, 0, body.Length);
            }
            // GetResponse throws WebException for error status codes, and DefaultApiClient turns
            // that into a failed response.
            System.Net.WebResponse response = request.GetResponse();
            return response.GetResponseStream();
        }

        private void AddHeaders(System.Net.HttpWebRequest request, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Net.HttpRequestHeader, string>> headers)
        {
            foreach (var header in headers)
            {
                AddHeader(header.Key, header.Value, request);
            }
        }

        private System.Net.HttpWebRequest CreateRequest(System.Uri uri)
        {
            return (System.Net.HttpWebRequest)System.Net.WebRequest.Create(uri);
        }

        /// <summary>
        /// Headers that WebHeaderCollection marks restricted must be set through request
        /// properties; any other header replaces an existing entry, or is added when none exists.
        /// </summary>
        private void AddHeader(System.Net.HttpRequestHeader header, string value, System.Net.HttpWebRequest request)
        {
            if (HeaderRestricted(header))
            {
                SetRestrictedHeader(header, value, request);
                return;
            }
            if (HeaderExists(header, request.Headers))
            {
                request.Headers.Set(header, value);
                return;
            }
            request.Headers.Add(header, value);
        }

        private void SetRestrictedHeader(System.Net.HttpRequestHeader header, string value, System.Net.HttpWebRequest request)
        {
            if (header == System.Net.HttpRequestHeader.Accept)
            {
                request.Accept = value;
                return;
            }
            // Accept is the only restricted header handled here; any other restricted header
            // throws ArgumentException.
            throw new System.ArgumentException("Can't handle setting that particular header type");
        }

        private bool HeaderExists(System.Net.HttpRequestHeader header, System.Net.WebHeaderCollection headers)
        {
            // Looks the header up by the enum member's name as text, for example "Accept".
            return System.Linq.Enumerable.Contains(headers.AllKeys, header.ToString());
        }

        private bool HeaderRestricted(System.Net.HttpRequestHeader header)
        {
            // Also checks by the enum member's name, so Accept is reported as restricted and takes
            // the property path above.
            return System.Net.WebHeaderCollection.IsRestricted(header.ToString());
        }
    }

    public class TimeProvider : ITimeProvider
    {
        public System.DateTime UtcNow()
        {
            return System.DateTime.UtcNow;
        }
    }

    public class JsSerializer : IJsonSerializer
    {
        /// <summary>
        /// Uses Json.NET's JsonConvert with its default settings in both directions.
        /// </summary>
        public string Serialize(object toSerialize)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(toSerialize);
        }

        public T Deserialize<T>(string toDeserialize)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(toDeserialize);
        }
    }
}
