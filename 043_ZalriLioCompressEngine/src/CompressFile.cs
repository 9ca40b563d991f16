/*
 * Writes a compressed package in two phases. AddFile and AddFiles store each source file's bytes
 * in a temporary data stream per installer and keep a FileRecord for it. Close then calls
 * CompressToStream, which writes the header and all records, compresses each data stream on the
 * thread pool into a temp file, and appends each result after its key with a length prefix.
 * base.Close runs afterwards, so the data streams are still open while they are being compressed.
 * Dispose calls Close, so disposing also writes the package.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using ZalriLio.CompressEngine.Helper;
using ZalriLio.Installer.CompressionInterfaces;
using ZalriLio.Installer.Compressors.Compressors;
using ZalriLio.Installer.Logging;
using LongFile=ZalriLio.Installer.LongFileName.File;

namespace ZalriLio.CompressEngine
{
    public sealed class CompressFile : BaseCompressFile, ICompressFile
    {
        private readonly ICompressorFactory m_compressorFactory;

        /// <summary>
        /// A relative name is resolved against the current directory first. An existing file is
        /// refused here, and FileMode.CreateNew would also fail on one. The path with its extension
        /// changed to ".data" serves as the prefix for the temporary data-stream files and is the
        /// path base.Close deletes.
        /// </summary>
        public CompressFile(string fileName, CompressionStyle compression, ICompressorFactory compressorFactory = null)
        {
            fileName = RootPath(fileName);
            if(File.Exists(fileName)) throw new ApplicationException("Compressed file already exists");
            m_StartingFilePath = Path.ChangeExtension(fileName,".data");
            m_StartingFileStream = LongFile.Open(fileName, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.ReadWrite);
            m_CompressionStyle = compression;
            m_compressorFactory = compressorFactory ?? new CompressorFactory();
        }

        /// <summary>
        /// Adds a directory's own files before recursing into its subdirectories, extending the
        /// logical path by each child's name. For example, a child "bin" under the logical root
        /// "\\" is added under "\\bin".
        /// </summary>
        public void AddFiles (
            string path, string logicalStart, string installerItCameFrom)
        {
            var directory = new DirectoryInfo ( path );
            foreach ( var file in directory.GetFiles () )
            {
                AddFile ( file.FullName , logicalStart , installerItCameFrom );
            }
            foreach ( var child in directory.GetDirectories () )
            {
                AddFiles ( child.FullName,
                           Path.Combine ( logicalStart , child.Name ) , installerItCameFrom );
            }
        }

        public void AddFiles ( string path , string installerItCameFrom )
        {
            AddFiles ( path , "\\" , installerItCameFrom );
        }

        /// <summary>
        /// CompressToStream has to run before base.Close, because base.Close closes the data
        /// streams it reads. The finally block closes everything even when writing fails, and any
        /// failure is rethrown wrapped in an ApplicationException.
        /// </summary>
        public override void Close()
        {
            if ( IsClosed )
            {
                return;
            }
            try
            {
                CompressToStream();
                m_StartingFileStream.Flush();
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Could not write compressed file", ex);
            }
            finally
            {
                base.Close();
            }
        }

        public override void Dispose()
        {
            Close();
            base.Dispose();
        }

        /// <summary>
        /// True when pointers are 8 bytes, that is, in a 64-bit process.
        /// </summary>
        public bool Is64Bit => Marshal.SizeOf(typeof (IntPtr)) == 8;

        private string RootPath(string fileName)
        {
            if (Path.IsPathRooted(fileName))
                return fileName;

            return Path.Combine(Environment.CurrentDirectory, fileName);
        }

        /// <summary>
        /// A match needs both a case-insensitive name match and IsEqual.
        /// </summary>
        private void AddFile(string fileName, string targetPath,string installerItCameFrom)
        {
            var newItem = new FileRecord(fileName, targetPath) { InstallerOriginator = installerItCameFrom, Product = installerItCameFrom };
            var oldItems = m_FileRecords.Where(file => string.Equals(file.FileName, newItem.FileName,StringComparison.InvariantCultureIgnoreCase))
                             .Where(file => newItem.IsEqual(file)).ToList();

            if (oldItems.Any())
                // then steal the old packageitem with its record of the original data stream
                newItem.ExtractContentsFromPrimaryLocation(oldItems.First());

            m_FileRecords.Add(newItem);
            // add the file contents to the (potentially new) datastream for the installer
            if (!m_DataStreams.ContainsKey(installerItCameFrom))
            {
                var newTempFileName = m_StartingFilePath + Guid.NewGuid().ToString("N") + ".txt";
                var datastream = LongFile.Open(newTempFileName,FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                m_DataStreams[installerItCameFrom] = new NamedCompressionStream(installerItCameFrom,newTempFileName,datastream);
                m_DataStreams[installerItCameFrom].Position = 0;
            }

            // Each installer's stream keeps its own write position. The file is written at the
            // saved position, and the position after it is stored back so the next file for the
            // same installer follows directly.
            var fs = m_DataStreams[installerItCameFrom].Stream;
            fs.Seek(m_DataStreams[installerItCameFrom].Position, SeekOrigin.Begin);
            newItem.FlushDataToDisk(fileName,fs);
            m_DataStreams[installerItCameFrom].Position = fs.Position;
        }

        /// <summary>
        /// Header layout in order: identifier (2 bytes), version (2), record count (2, so written
        /// as 16 bits), compression style, flags and compression flags (4 each), then every
        /// record's structure, then the data-stream count as an int. All data streams share one
        /// compressor instance from the factory.
        /// </summary>
        private void CompressToStream()
        {
            var binaryWriter = new BinaryWriter(m_StartingFileStream);
            binaryWriter.Seek(0, SeekOrigin.Begin);
            binaryWriter.Write((ushort)FileIdentifier);
            binaryWriter.Write((short)MajorVersion);
            binaryWriter.Write((short)m_FileRecords.Count);
            binaryWriter.Write((uint)m_CompressionStyle);
            binaryWriter.Write(m_Flags);
            binaryWriter.Write(m_CompressionFlags);
            foreach (var fileRecord in m_FileRecords)
            {
                fileRecord.WriteStructure(binaryWriter);
            }

            binaryWriter.Write(m_DataStreams.Count);

            var compressor = m_compressorFactory.GetCompressor(m_CompressionStyle);

            var waitHandles = new List<ManualResetEvent>();
            var tpcs = new List<ThreadPooledCompression>();

            var uses64Bit = Is64Bit;

            // In a 32-bit process each job is waited for before the next is queued, so
            // compressions run one at a time. In a 64-bit process all jobs are queued first and
            // waited on together below.
            foreach (var kvp in m_DataStreams)
            {
                var resetEvent = new ManualResetEvent(false);
                var item = new ThreadPooledCompression(compressor, kvp, resetEvent);
                waitHandles.Add(resetEvent);
                tpcs.Add(item);
                ThreadPool.QueueUserWorkItem(item.ThreadPoolCallback);

                if (uses64Bit == false)
                   resetEvent.WaitOne();
            }

            if (uses64Bit)
            {
               var waitHandleArray = waitHandles.ToArray();
               foreach (var waitHandle in waitHandleArray)
                   waitHandle.WaitOne();
            }
            try
            {
            // Results are appended in the order they were queued. The first job that captured an
            // exception stops the write with an ApplicationException naming its installer key.
            foreach (var tpc in tpcs)
            {
                if (tpc.Error != null)
                    throw new ApplicationException("Could not compress " + tpc.InputStream.Key, tpc.Error);
                binaryWriter.Write(tpc.InputStream.Key);
                // An 8-byte zero is written as a placeholder and filled in once the compressed
                // bytes are appended. For example, a placeholder at offset 100 followed by 500
                // compressed bytes ends at 608, and 608 - 100 - 8 = 500 is written back.
                var lengthPosition = m_StartingFileStream.Position;
                binaryWriter.Write((long)0);
                using (var compressed = new FileStream(tpc.CompressedFile, FileMode.Open))
                {
                    Pump(compressed, binaryWriter.BaseStream);
                }
                m_StartingFileStream.Seek(0,SeekOrigin.End);
                var endPosition = m_StartingFileStream.Position;
                m_StartingFileStream.Seek(lengthPosition, SeekOrigin.Begin);
                binaryWriter.Write(endPosition - lengthPosition - 8);
                // Returning to the end keeps the next key from overwriting the data just written.
                m_StartingFileStream.Seek(0, SeekOrigin.End);
                tpc.Dispose();
            }
            }
            finally
            {
                // Runs even after a failure, so every temp file is removed and every event
                // released; on success each job has already been disposed once in the loop.
                foreach (var tpc in tpcs)
                    tpc.Dispose();
            }
        }

        /// <summary>
        /// Compresses one installer's data stream into a fresh temp file on a pool thread. Any
        /// exception is kept in Error instead of escaping the thread, and the reset event signals
        /// completion to the writer.
        /// </summary>
        private class ThreadPooledCompression : IDisposable
        {
            private static readonly ILog s_Log = LogManager.GetLogger("ThreadPoolCallback");

            private readonly ICompressor m_Compressor;
            private readonly ManualResetEvent m_ResetEvent;

            public ThreadPooledCompression(ICompressor compressor, KeyValuePair<string, NamedCompressionStream> inputStream, ManualResetEvent resetEvent)
            {
                m_Compressor = compressor;
                InputStream = inputStream;
                m_ResetEvent = resetEvent;
            }

            public string CompressedFile { get; private set; }

            public Exception Error { get; private set; }

            public KeyValuePair<string, NamedCompressionStream> InputStream { get; }

            /// <summary>
            /// Deletes the temp compressed file if one was created, then disposes the event.
            /// </summary>
            public void Dispose()
            {
                if (File.Exists(CompressedFile))
                {
                    s_Log.InfoFormat("Deleting compressed file {0}", CompressedFile);
                    File.Delete(CompressedFile);
                }
                m_ResetEvent.Dispose();
            }
            public void ThreadPoolCallback(object threadContext)
            {
                // The temp file name is set before compressing, so Dispose can find and delete the
                // file even if compression fails.
                CompressedFile = Path.GetTempFileName();
                
                try
                {
                    using (var outputStream = File.OpenWrite(CompressedFile))
                    {
                        // An exception thrown here is kept in Error for the writer to raise; the finally
                        // block still sets the event so waiters are released.
                        m_Compressor.Compress(InputStream.Value.Stream, outputStream);
                    }
                }
                catch (OutOfMemoryException ex)
                {
                    // Out-of-memory errors are logged here in addition to being stored.
                    s_Log.Error("Out of memory", ex);
                    Error = ex;
                }
                catch (Exception ex)
                {
                    Error = ex;
                }
                finally
                {
                    m_ResetEvent.Set();
                }
            }
        }
    }
}
