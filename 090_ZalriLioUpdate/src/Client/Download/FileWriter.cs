/*
 * Writes an HTTP response stream to a local installer file in 2048-byte chunks, appending when the
 * file already exists so that a ranged response continues a partial download. The constructor
 * opens the file exclusively only after confirming the drive has room for the full length. Each
 * written chunk raises WriteProgressEvent with the file's total length on disk. Close must be
 * called to flush and release the file, and I/O failures come out as DownloadException.
 */
using System;
using System.IO;
using ZalriLio.Update.Client.Interfaces;

namespace ZalriLio.Update.Client.Download
{
    internal sealed class FileWriter
    {
        private readonly IUpdateLogger m_UpdateLogger;
        public delegate void WriteProgressHandler(string file, long amountCompleted);

        public event WriteProgressHandler WriteProgressEvent;

        internal long TotalLength
        {
            get;
            private set;
        }

        internal FileWriter(string fileName, long totalLength, IUpdateLogger updateLogger)
        {
            m_UpdateLogger = updateLogger;
            var appendMode = FileMode.Create;
            if (File.Exists(fileName))
                appendMode = FileMode.Append;

            try
            {
                var drive  = new DriveInfo(Path.GetPathRoot(fileName));
                // totalLength is the full file size, so free space is compared against it even
                // when most bytes are already on disk.
                if (drive.AvailableFreeSpace >= totalLength)
                    m_File = new FileStream(fileName, appendMode, FileAccess.Write, FileShare.None);
                else
                    throw new DownloadException("There is a problem saving the download file to your computer.");
            }
            catch (ArgumentException ex)
            {
                m_UpdateLogger.LogError("There is a problem saving the download file to your computer.", ex);
                throw new DownloadException("There is a problem saving the download file to your computer.", ex);
            }

            TotalLength = totalLength;
        }

        private readonly FileStream m_File;

        internal void WriteStreamToFile(Stream steam)
        {
            int bytesRead;
            var bytes = new byte [2048];

            // Read returns 0 at the end of the stream, which ends the loop.
            while ((bytesRead = steam.Read(bytes, 0, bytes.Length)) > 0)
            {
                try
                {
                    m_File.Write(bytes, 0, bytesRead);
                    RaiseProgressEvent(m_File.Name, m_File.Length);
                }
                catch (ObjectDisposedException)
                {
                }
                catch (ArgumentException ex)
                {
                    m_UpdateLogger.LogError("There is a problem saving the download file to your computer.", ex);
                    throw new DownloadException("There is a problem saving the download file to your computer.", ex);
                }
            }
        }

        private void RaiseProgressEvent(string file, long length)
        {
            if (WriteProgressEvent != null)
                WriteProgressEvent(file, length);
        }

        internal void Close()
        {
            try
            {
                // Flush sits in an inner try so Close still runs when flushing fails; an
                // IOException from either one becomes a DownloadException.
                try
                {
                    m_File.Flush();
                }
                finally
                {
                    m_File.Close();
                }
            }
            catch (IOException ex)
            {
                throw new DownloadException("There is a problem saving the download file to your computer.", ex);
            }
        }
    }
}
