/*
 * Builds the shared state of a compressed-file writer: a list of file records, one data stream per
 * installer key, an output stream and the header fields. Close runs once: it closes every data
 * stream, then the output stream, and then tries to delete the file at m_StartingFilePath.
 * GenerateReport reads only the record list, grouping records by file name, so it can run before
 * or after Close as long as the output stream was set. Pump is the chunked copy that subclasses
 * use to move bytes between streams.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.CompressEngine.Helper;
using ZalriLio.CompressEngine.Reporting;
using ZalriLio.Installer.Logging;

namespace ZalriLio.CompressEngine
{
    public class BaseCompressFile : IBaseCompressFile
    {
        /// <summary>
        /// Written into the header as a 16-bit value, right after the identifier.
        /// </summary>
        protected const int MajorVersion = 2;
        /// <summary>
        /// Written as the first two bytes of the header, cast to ushort.
        /// </summary>
        protected const uint FileIdentifier = 0xECDCu;

        /// <summary>
        /// Disposes the output stream, then each data stream; the null-conditional skips any
        /// dictionary entry whose value is null.
        /// </summary>
        public virtual void Dispose()
        {
            m_StartingFileStream.Dispose();
            foreach (var dataStream in m_DataStreams)
            {
                dataStream.Value?.Dispose();
            }
        }
        public bool IsClosed => !m_IsOpen;

        /// <summary>
        /// The IsClosed check makes repeated calls do nothing. Streams are closed before the
        /// delete, and the flag is cleared before it, so a failed delete still leaves the object
        /// closed. An IOException from the delete is logged, not rethrown.
        /// </summary>
        public virtual void Close()
        {
            if (IsClosed) return;

            foreach (var dataStream in m_DataStreams)
                dataStream.Value.Stream.Close();
            m_StartingFileStream.Close();
            m_IsOpen = false;
            try
            {
                File.Delete(m_StartingFilePath);
            }
            catch (IOException ex)
            {
                s_Log.Error("Failed to delete file '" + m_StartingFilePath, ex);
            }
        }

        /// <summary>
        /// Emits one start, detail and end sequence per file-name group. Each detail gets every
        /// record in the full list that IsEqual reports as matching, parented records included.
        /// Throws if no output stream was ever set.
        /// </summary>
        public void GenerateReport(ICompressReporter compressionReporter)
        {
            if (m_StartingFileStream == null)
                throw new InvalidOperationException();

            foreach (var fileRecords in MapFileNames)
            {
                compressionReporter.ReportCompressedFileStart ( fileRecords.Key , fileRecords.Value.Count );
                foreach ( var fileRecord in fileRecords.Value )
                {
                    var copy = fileRecord;
                    compressionReporter.ReportCompressedFileDetail ( fileRecord.FileName , fileRecord.Version, fileRecord.FileLength,
                                                                     m_FileRecords.Where(compressedItem => compressedItem.IsEqual(copy)).ToList());
                }
                compressionReporter.ReportCompressedFileEnd();
            }
        }

        /// <summary>
        /// Keyed by installer name; each installer gets one backing stream that its files are
        /// appended to.
        /// </summary>
        protected readonly Dictionary<string, NamedCompressionStream> m_DataStreams = new Dictionary<string, NamedCompressionStream>();

        // when loading, restore the CompressFileData
        // when compressing, generate the CompressFileData
        // when allocating new ones, reuse ones we already have
        protected readonly List<FileRecord> m_FileRecords = new List<FileRecord>();

        protected uint m_CompressionFlags;
        protected CompressionStyle m_CompressionStyle;
        protected uint m_Flags;
        protected string m_StartingFilePath;
        protected FileStream m_StartingFileStream;
        private bool m_IsOpen = true;
        private static readonly ILog s_Log = LogManager.GetLogger("BaseCompressFile");

        /// <summary>
        /// Rebuilt on every access. Parented records are left out, and names are grouped
        /// case-insensitively, so "Setup.exe" and "setup.EXE" fall into one list under the key
        /// "setup.exe".
        /// </summary>
        private Dictionary<string, List<FileRecord>> MapFileNames
            =>
                m_FileRecords.Where(file => (file.Flag & FileRecord.FileFlag.Parented) == 0)
                             .GroupBy(file => file.FileName.ToLowerInvariant()).ToDictionary(files => files.Key,
                                                                                             files => files.ToList());

        /// <summary>
        /// Copies in 4096-byte chunks from each stream's current position until Read returns 0;
        /// neither stream is rewound, so callers must position both first.
        /// </summary>
        protected void Pump(Stream inStream, Stream outStream)
        {
            var buffer = new byte[4096];
            int bytesRead;
            while ((bytesRead = inStream.Read(buffer, 0, buffer.Length)) != 0)
            {
                outStream.Write(buffer, 0, bytesRead);
            }
        }
    }

    public interface IBaseCompressFile : IDisposable
    {
        bool IsClosed { get; }
        void Close ();
        void GenerateReport ( ICompressReporter compressionReporter );
    }
}
