/*
 * Opens a packed file, reads its header and file records, and decompresses its data into temporary
 * files that single records can be copied out of. The constructor does all of the reading and
 * decompression. A version 1 file holds one compressed block, which is decompressed into one temp
 * file. Later versions hold one block per installer: each is copied to its own temp file and
 * decompressed on a pool thread into a stream registered in m_DataStreams under the installer
 * name. ExtractAll then groups the non-deleted records by product and copies them out on one
 * thread per product, locking each stream because extraction seeks it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using ZalriLio.CompressEngine.Helper;
using ZalriLio.CompressEngine.Reporting;
using ZalriLio.Installer.CompressionInterfaces;
using ZalriLio.Installer.Logging;
using ZalriLio.Installer.LongFileName;
using ZalriLio.Installer.ThreadHelper;
using File = System.IO.File;
using FileStream = System.IO.FileStream;
using Path = System.IO.Path;

namespace ZalriLio.CompressEngine
{
    /// <summary>
    /// A class that will decompress a file that has been made up of 
    /// multiple files into a compressed file. The look of the file is open,
    /// it's just that no one has ever written down what it 
    /// looks like.
    /// 
    /// This class also allows the files to be read and extracted to disk.
    /// </summary>
    /// <remarks>
    /// Decompresses to a stream;
    /// Can then extract the decompressed data from the stream.
    /// </remarks>
    public class DecompressFile : BaseCompressFile
    {
        static readonly ILog Log = LogManager.GetLogger("DecompressFile");

        /// <summary>
        /// Temp file behind m_DataStream; set only for version 1 files, and deleted in Dispose.
        /// </summary>
        string m_DataStreamFileName;

        /// <summary>
        /// Names of records whose extraction failed; several extraction threads add to it, so every
        /// addition is locked.
        /// </summary>
        readonly List<string> m_FilesSkippedOnExtraction = new List<string>();

        /// <summary>
        /// A dictionary so that we can open the hidden file stream to extract the file
        /// </summary>
        readonly Dictionary<string, List<FileRecord>> m_ProductRecords = new Dictionary<string, List<FileRecord>>();


        /// <summary>
        /// An event that will be fired when the data stream is being decompressed to a 
        /// filestream. The event can be used to drive a progress indicator.
        /// </summary>
        public event DecompressionEventArgs.DecompressionHandler DecompressionEvent;

        /// <summary>
        /// Single decompressed data stream for version 1 files; it stays null for later versions,
        /// which makes ExtractFile use the per-installer streams instead.
        /// </summary>
        FileStream m_DataStream;
        /// <summary>
        /// Number of non-deleted records, set by ExtractAll and used as the divisor for progress
        /// percentages.
        /// </summary>
        int m_MaxRecords;

        /// <summary>
        /// Constructor for the class
        /// </summary>
        /// <param name="fileName">The name of the formatted file</param>
        /// <remarks>
        /// Opens the file, and decompresses the file header.
        /// Also decompresses the full datastream
        /// </remarks>
        public DecompressFile(string fileName)
        {
            if (File.Exists(fileName) == false)
                throw new ApplicationException("Compressed file does not exist");

            // Relative names are made absolute against the current directory before the
            // long-file-name check, and before the .data temp prefix is derived from the name.
            fileName = RootPath(fileName);

            if (Installer.LongFileName.File.Exists(fileName) == false)
                throw new FileNotFoundException(fileName);

            // Temp files are named by appending to this prefix, e.g. C:\pkg\setup.cmp gives
            // C:\pkg\setup.data followed by a stream index or a GUID and .txt.
            m_StartingFilePath = Path.ChangeExtension(fileName, ".data");
            OpenFileWithRetry(fileName, 5);

            // If the header or any stream fails to decompress, the input stream is released before
            // the exception leaves the constructor, because the caller never receives an object to
            // dispose.
            try
            {
                DecompressToStream();
            }
            catch
            {
                m_StartingFileStream.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Opens the file for exclusive sequential reading and sleeps one second after each
        /// failure; with maxNumberOfAttempts 5, failures on attempts 1 to 4 are logged and retried,
        /// and a failure on the fifth is rethrown.
        /// </summary>
        private void OpenFileWithRetry(string fileName, int maxNumberOfAttempts)
        {
            for (var i = 1; i < maxNumberOfAttempts + 2; i++)
            {
                try
                {
                    m_StartingFileStream = Installer.LongFileName.File.Open(fileName,
                        FileMode.Open, FileAccess.Read, FileShare.None, 4096, FileOptions.SequentialScan);
                }
                catch (Exception e)
                {
                    if (i >= maxNumberOfAttempts)
                        throw;

                    Log.Error("Failed to open file " + fileName, e);

                    Thread.Sleep(1000);
                    continue;
                }
                break;
            }

            if (m_StartingFileStream == null)
                throw new FileNotFoundException(fileName);
        }

        /// <summary>
        /// Absolute paths are returned unchanged; relative ones are joined to the current
        /// directory.
        /// </summary>
        private string RootPath(string fileName)
        {
            if (Path.IsPathRooted(fileName))
                return fileName;

            return Path.Combine(Environment.CurrentDirectory, fileName);
        }


        /// <summary>
        /// First record's folder path, or ??? when there are no records; used only to label timing
        /// log messages.
        /// </summary>
        private string GuessAtProductName
        {
            get
            {
                if (m_FileRecords != null && m_FileRecords.Count > 0)
                    return m_FileRecords[0].FilePath;
                return "???";
            }
        }
        /// <summary>
        /// Uncompress the image file, and extract all the files
        /// </summary>
        /// <param name="expansionDestination"></param> 
        public ExtractionReport ExtractAll(string expansionDestination)
        {
            var decompress = new Stopwatch();
            decompress.Start();

            expansionDestination = RootPath(expansionDestination);

            // this is used for reporting back progress information
            m_MaxRecords = InfoFileRecords().Count();

            // Groups records by Product so that each product's files are extracted by their own
            // thread; records read from older formats all carry the default product *.
            foreach (var file in InfoFileRecords())
            {
                if (!m_ProductRecords.ContainsKey(file.Product))
                    m_ProductRecords.Add(file.Product, new List<FileRecord>());
                m_ProductRecords[file.Product].Add(file);
            }

            // With no records no thread starts, so a zero m_MaxRecords is never used as a divisor.
            if (m_ProductRecords.Any())
            {
                var completedFiles = 0;

                var threadList = new List<Thread>();
                foreach (var recordList in m_ProductRecords)
                {
                    // All threads share completedFiles through the ref capture and raise it with
                    // Interlocked.Increment, which gives one count across all products for
                    // progress.
                    Thread thread = ThreadCreator.Create(() => ExtractAllItemsFromQueue(expansionDestination, recordList.Value, ref completedFiles));
                    thread.Start();
                    threadList.Add(thread);
                }

                // Every thread is joined before the report is built, so FilesSkippedOnExtraction
                // is complete when it is returned.
                foreach (var thread in threadList)
                {
                    thread.Join();
                }

            }

            Log.Info($"Extraction of Data for '{GuessAtProductName}' took {decompress.Elapsed.TotalSeconds} seconds");

            return new ExtractionReport
            {
                FilesSkippedOnExtraction = m_FilesSkippedOnExtraction
            };
        }

        /// <summary>
        /// Returns a list of CompressedListItems from the files stored in the Compressed File.
        /// </summary>
        /// <returns></returns>
        public List<CompressedListItem> ListItems()
        {
            // Version is built as (major, minor, patch, build), so the patch number fills the
            // third Version field, matching how FileVersion stores the file build part as Patch.
            return InfoFileRecords()
                .Select(file => new CompressedListItem
                                    {
                                        FileName = Path.Combine(file.FilePath, file.FileName),
                                        OriginalSize = file.OriginalFileLength,
                                        CompressedSize = file.FileLength,
                                        Version =
                                            new Version(file.MajorVersion, file.MinorVersion,
                                                        file.PatchVersion, file.BuildVersion)
                                    }).ToList();
        }

        /// <summary>
        /// Close the file down
        /// </summary>
        public override void Close()
        {
            m_DataStream?.Close();

            base.Close();
        }

        /// <summary>
        /// Clean up by Closing and then deleting the datastream
        /// </summary>
        public override void Dispose()
        {
            // Close runs first so the stream is shut before its temp file is deleted; only version
            // 1 files have this file.
            Close();

            if (m_DataStream != null)
            {
                m_DataStream.Dispose();
                File.Delete(m_DataStreamFileName);
            }

            m_StartingFileStream?.Dispose();

            base.Dispose();
        }

        /// <summary>
        /// Returns the list of InfoFileRecords that don't have a FileFlag of deleted
        /// </summary>
        /// <returns></returns>
        public IEnumerable<FileRecord> InfoFileRecords()
        {
            // Filtered lazily, so each enumeration walks m_FileRecords again and yields every
            // record without the Deleted bit.
            return m_FileRecords.Where(file => (file.Flag & FileRecord.FileFlag.Deleted) == 0);
        }

        /// <summary>
        /// Extract a <see cref="FileRecord"/> from the decompressed data stream
        /// Drop it off in a path. Will create any missing paths that are necessary
        /// </summary>
        /// <param name="file">The FileRecord that we'd like to extract</param>
        /// <param name="path">The Path where we're going to write it</param>
        internal bool ExtractFile(FileRecord file, string path)
        {
            // Declared outside the try so the error log can show the full target name once it has
            // been built, or else the bare record name.
            string fileName = null;

            try
            {
                fileName = file.ToFileName(path);

                Log.Debug("Extract " + fileName);

                // Version 1 files have one shared stream; the lock keeps extraction threads from
                // moving each other's position between the Seek and the Read inside Extract.
                if (m_DataStream != null)
                {
                    lock (m_DataStream)
                        return file.Extract(fileName, m_DataStream);
                }

                FileStream ourDataStream;
                // The dictionary is also written by the pool threads that register streams, so the
                // lookup by the record's installer is locked separately from the stream it
                // returns.
                lock (m_DataStreams)
                    ourDataStream = m_DataStreams[file.InstallerOriginator].Stream;

                lock (ourDataStream)
                {
                    return file.Extract(fileName, ourDataStream);
                }
            }
            catch (Exception e)
            {
                // Any failure, including a record path that resolves outside the destination, is
                // logged and returned as false, which ExtractAll turns into a skipped-file entry.
                Log.Error("Failed to extract file " + (fileName ?? file.FileName), e);

                return false;
            }
        }

        /// <summary>
        /// Read the header and file records, then decompress all the streams
        /// to temporary files.
        /// </summary>
        /// <returns></returns>
        long DecompressToStream()
        {
            // Header layout read in this order: UInt16 identifier, Int16 major version, Int16
            // record count, three UInt32 values (compression style, flags, compression flags),
            // then that many file records.
            var reader = new BinaryReader(m_StartingFileStream);
            var fileIdentifierValue = reader.ReadUInt16();
            
            if (fileIdentifierValue != 60636)
                throw new ApplicationException($"Did not recognise file as CompressedFile. Expected FileIdentifier {FileIdentifier}; read {fileIdentifierValue}.");

            var majorVersionValue = reader.ReadInt16();
            // Versions above 2 are rejected; version 1 takes the single-stream branch below, and
            // any other accepted value takes the multi-stream branch.
            if (majorVersionValue > 2)
                throw new ApplicationException($"Expected major version 2; read {majorVersionValue}.");

            var numberOfRecords = reader.ReadInt16();
            m_CompressionStyle = (CompressionStyle)reader.ReadUInt32();
            m_Flags = reader.ReadUInt32();
            m_CompressionFlags = reader.ReadUInt32();

            for (var i = 0; i < numberOfRecords; i++)
                m_FileRecords.Add(new FileRecord(reader));

            var sw = new Stopwatch();
            sw.Start();
            // One compressor, chosen from the header's style, serves every stream in the file.
            var compressor = new CompressorFactory().GetCompressor(m_CompressionStyle);
            if (majorVersionValue == 1)
            {
                // Version 1: everything after the records is one compressed block, decompressed
                // into a GUID-named temp file that stays open for reading and writing.
                m_DataStreamFileName = m_StartingFilePath + Guid.NewGuid().ToString("N") + ".txt";
                m_DataStream = Installer.LongFileName.File.Open(m_DataStreamFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                compressor.Decompress(m_StartingFileStream, m_DataStream);
            }
            else
            {
                DecompressAllTheStreams(reader, compressor);
            }
            Log.Info($"*** Decompression '{GuessAtProductName}' {sw.Elapsed}");
            // The return value is always 0.
            return 0;
        }

        /// <summary>
        /// Reads an Int32 stream count, then for each stream a name string, an Int64 length and
        /// that many compressed bytes. The copying happens in file order on this thread because
        /// each block follows the previous one in the input; only the decompression of each copy
        /// goes to the thread pool.
        /// </summary>
        void DecompressAllTheStreams(BinaryReader reader, ICompressor compressor)
        {
            if (compressor == null)
                throw new ArgumentNullException(nameof(compressor));

            var numberOfStreams = reader.ReadInt32();
            var events = new List<ManualResetEvent>();
            var decompressionReUseThreads = new List<ThreadPooledDecompression>();
            var sw = new Stopwatch();
            sw.Start();
            Log.Info("*** Starting");
            for (var i = 0; i < numberOfStreams; i++)
            {
                var installerName = reader.ReadString();
                var lengthOfStream = reader.ReadInt64();

                // Index-based names keep the compressed copies apart, e.g. stream 2 of setup.cmp
                // becomes setup.data2.txt.
                var tempFileName = m_StartingFilePath + i + ".txt";

                ExtractFileFromStream(tempFileName, lengthOfStream);

                // decompress the stream, tell the thread when the stream has been decompressed
                var manualResetEvent = new ManualResetEvent(false);
                var pooledDecompression = new ThreadPooledDecompression(this, compressor, tempFileName, installerName,
                                                                manualResetEvent);
                decompressionReUseThreads.Add(pooledDecompression);
                events.Add(manualResetEvent);
                // decompress the files on worker thread 
                ThreadPool.QueueUserWorkItem(pooledDecompression.ThreadPoolCallback);
            }

            Log.Info($"*** Waiting {sw.Elapsed}");
            if (numberOfStreams > 0)
            {
                Log.Info($"Number of Handles {numberOfStreams}, {events.Count}");
                // Each stream added its event at the same index, so this array mirrors events one
                // to one.
                var waitHandles = new WaitHandle[numberOfStreams];
                for (var i = 0; i < numberOfStreams; i++)
                {
                    Log.Info($"Reset Event Handle {i} is {events[i]?.GetType().FullName ?? "NULL"} ");
                    waitHandles[i] = events[i];
                    Log.Info($"Event Handle {i} is {(waitHandles[i] == null ? "NULL" : "a handle")} ");
                }

                // block on all threads computing the decompression.
                foreach (var handle in waitHandles)
                {
                    // The handles are waited on in turn; the order does not matter because all
                    // must be set before continuing, and each is disposed once its work has
                    // finished.
                    handle.WaitOne();
                    handle.Dispose();
                }

                Log.Info($"*** Finished Waiting {sw.Elapsed}");

                // Failures are only gathered after all work is done, so no stream is still being
                // written. Only the first exception is attached to the error thrown; the others
                // are only logged.
                var decompressionExceptions = new List<Exception>();
                foreach (var thread in decompressionReUseThreads)
                {
                    if (thread.Exception != null)
                    {
                        Log.Error(thread.ToString(), thread.Exception);
                        decompressionExceptions.Add(thread.Exception);
                    }
                }
                if (decompressionExceptions.Any())
                    throw new Exception($"A decompression thread failed", decompressionExceptions.First());
            }
            Log.Info($"*** Finished {sw.Elapsed}");
        }

        /// <summary>
        /// Copies exactly lengthOfStream bytes from the input's current position in 16384-byte
        /// chunks plus a remainder; for 40000 bytes that is two full chunks (32768 bytes) and then
        /// a read of 7232.
        /// </summary>
        void ExtractFileFromStream(string tempFileName, long lengthOfStream)
        {
            Log.Info($"Extract file {tempFileName} from stream");
            var tempfilebuffersize = 16384;
            using (var tempFile = File.Create(tempFileName, tempfilebuffersize, FileOptions.None))
            {
                var bytes = new byte[tempfilebuffersize];
                int count;
                for (var i = 0; i < lengthOfStream / tempfilebuffersize; i++)
                {
                    count = m_StartingFileStream.Read(bytes, 0, tempfilebuffersize);
                    tempFile.Write(bytes, 0, count);
                }

                // When the length is an exact multiple of the chunk size, this read asks for 0
                // bytes and writes nothing.
                count = m_StartingFileStream.Read(bytes, 0, (int)(lengthOfStream % tempfilebuffersize));
                tempFile.Write(bytes, 0, count);

                tempFile.Flush();
                tempFile.Close();
            }
            Log.Info($"Complete Extraction of file {tempFileName} from stream");
        }

        /// <summary>
        /// Decompress a stream back to the m_StartingFile
        /// </summary>
        /// <param name="compressor"></param>
        /// <param name="tempFileName"></param>
        /// <param name="installerName"></param>
        void DecompressStreamAndDeleteFile(ICompressor compressor, string tempFileName, string installerName)
        {
            // Runs on a pool thread. The GUID-named output stream is registered under the
            // installer name before decompression starts, under a lock because several pool
            // threads add entries at the same time.
            using (var tempFile = File.OpenRead(tempFileName))
            {
                tempFile.Seek(0, SeekOrigin.Begin);

                var streamName = m_StartingFilePath + Guid.NewGuid().ToString("N") + ".txt";
                var namedStream = new NamedCompressionStream(installerName, streamName, Installer.LongFileName.File.Open(streamName, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite));
                lock (m_DataStreams)
                    m_DataStreams[installerName] = namedStream;

                try
                {
                    compressor.Decompress(tempFile, namedStream.Stream);
                }
                catch (OutOfMemoryException e)
                {
                    // Out-of-memory is logged as fatal and rethrown, so ThreadPoolCallback records
                    // it as this stream's failure.
                    Log.Fatal("Out of memory", e);

                    throw;
                }
            }
            // The compressed copy is no longer needed once it is decompressed; a failed delete is
            // logged but does not fail the stream.
            try
            {
                File.Delete(tempFileName);
            }
            catch (Exception e)
            {
                Log.Error("Failed to delete " + tempFileName, e);
            }
        }


        /// <summary>
        /// Integer percentage, count * 100 / m_MaxRecords; e.g. 3 of 12 records gives 25.
        /// </summary>
        void OnPercentageChanged(int count, string message)
        {
            var percentage = count * 100 / m_MaxRecords;
            DecompressionEvent?.Invoke(this, new DecompressionEventArgs(message, percentage));
        }


        /// <summary>
        /// Extracts one product's records in order, taking the shared counter by reference so that
        /// progress covers all products; a failed file is recorded as skipped and the loop goes on.
        /// </summary>
        void ExtractAllItemsFromQueue(string expansionDestination, List<FileRecord> fileRecords, ref int counter)
        {
            foreach (var file in fileRecords)
            {
                // The count is read before this file is counted, so the first report is 0.
                OnPercentageChanged(counter, "Extracting " + file.FileName);

                if (!ExtractFile(file, expansionDestination))
                    AddFileSkippedOnExtraction(file);

                Interlocked.Increment(ref counter);
            }
        }

        /// <summary>
        /// Stores the record's relative path; with no root, no directory is checked or created. The
        /// list is locked because every extraction thread may add to it.
        /// </summary>
        void AddFileSkippedOnExtraction(FileRecord fileRecord)
        {
            var info = fileRecord.ToFileName(null);
            lock (m_FilesSkippedOnExtraction)
                m_FilesSkippedOnExtraction.Add(info);

        }

        /// <summary>
        /// Carries one stream's decompression onto a pool thread and keeps any exception it throws,
        /// so the waiting thread can report it.
        /// </summary>
        class ThreadPooledDecompression
        {
            readonly DecompressFile m_CompressedFile;
            readonly ICompressor m_Compressor;
            readonly string m_InstallerName;
            readonly ManualResetEvent m_ManualResetEvent;
            readonly string m_TempFileName;

            public ThreadPooledDecompression(DecompressFile compressedFile, ICompressor compressor, string tempFileName, string installerName, ManualResetEvent manualResetEvent)
            {
                m_CompressedFile = compressedFile;
                m_Compressor = compressor;
                m_TempFileName = tempFileName;
                m_InstallerName = installerName;
                m_ManualResetEvent = manualResetEvent;
                Exception = null;
            }

            public Exception Exception { get; private set; }

            public override string ToString()
            {
                return "ThreadPooledDecompress - " + m_InstallerName;
            }

            public void ThreadPoolCallback(object threadContext)
            {
                try
                {
                    m_CompressedFile.DecompressStreamAndDeleteFile(m_Compressor, m_TempFileName, m_InstallerName);
                }
                catch (Exception e)
                {
                    Log.Error("Unhandled Decompression exception", e);
                    Exception = e;
                }
                finally
                {
                    // Set in finally so the waiting loop wakes even when decompression throws.
                    m_ManualResetEvent.Set();
                }
            }
        }
    }
}
