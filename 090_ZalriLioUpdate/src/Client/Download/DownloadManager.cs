/*
 * Downloads a list of updates one after another into a per-user temp folder, resuming partial
 * files with HTTP range requests and reporting combined progress. Download drives the loop.
 * DownloadFile builds an HttpDownloadRequest, follows redirects by calling itself, and hands the
 * response stream to a FileWriter whose write events are throttled into progress callbacks. The
 * current response and writer are held in fields shared by these methods, so CloseOutputStreams
 * must run before a redirect retry and after each file. Finished files get their write time
 * refreshed so that DeleteOldFiles, which runs after every batch, keeps them for a month.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Cache;
using System.Security.Cryptography.X509Certificates;
using ZalriLio.Update.Client.Interfaces;
using ZalriLio.Update.Download;
using ZalriLio.Update.Client.Interfaces.Download;

namespace ZalriLio.Update.Client.Download
{
    /// <summary>
    /// Download failure that carries the local file and URL involved; the constructors without
    /// those arguments leave both properties null.
    /// </summary>
    internal sealed class DownloadException : Exception
    {
        internal string LocalFile
        {
            get;
            private set;
        }

        internal string Url
        {
            get;
            private set;
        }

        public DownloadException(string message, string localFile, string url) : base(message)
        {
            LocalFile = localFile;
            Url = url;
        }

        public DownloadException(string message, string localFile, string url, Exception inner) : base(message, inner)
        {
            LocalFile = localFile;
            Url = url;
        }

        public DownloadException()
        {}

        public DownloadException(string message) : base(message)
        {}

        public DownloadException(string message, Exception inner) : base(message, inner)
        {}
    }

    public sealed class DownloadManager : IDownloadManager
    {
        private readonly IUpdateLogger m_UpdateLogger;
        /// <summary>
        /// Response and writer for the file in progress, assigned by DownloadFile and set back to
        /// null by CloseOutputStreams from the finally block and from each completion.
        /// </summary>
        private HttpDownloadResponse m_WebResponse;
        private FileWriter m_LocalFile;
        /// <summary>
        /// Earliest UTC time at which the next throttled progress report may go out; it is shared
        /// by all files of a batch, not reset per file.
        /// </summary>
        private DateTime m_NextProgressUpdate = DateTime.MinValue;

        public DownloadManager(IUpdateLogger updateLogger)
        {
            if (updateLogger == null)
                throw new ArgumentNullException("updateLogger");

            m_UpdateLogger = updateLogger;
        }

        private delegate void FileDownloadProgress(long bytes);

        /// <summary>
        /// Fetches one update into TempPath, resuming from the bytes already on disk, and returns
        /// an Update bound to that local path; a redirect closes the streams and recurses with the
        /// new URL, and each finish goes through RaiseCompletedEvent.
        /// </summary>
        private IUpdate DownloadFile(FileDownloadProgress progress, IUpdate update, string updateUrl)
        {
            if (update == null)
                throw new ArgumentNullException("update");

            if (updateUrl == null)
                throw new ArgumentNullException("updateUrl");

            var updateInstance = new Update(update, CreateFullDownloadPathandFile(updateUrl));
            // A file already on disk gives a non-zero start; for example, 4096 bytes on disk asks
            // the server for byte 4096 onward.
            var startPoint = GetStartPointForDownload(updateInstance.InstallerPath);
            m_UpdateLogger.LogInfo(string.Format("Downloading {0} to {1} starting at {2}", updateUrl, updateInstance.InstallerPath, startPoint));
            if (startPoint > 0)
            {
                // An existing file that passes the Authenticode check is returned as finished
                // without any request; one that fails is deleted and fetched again from 0.
                if (!AuthenticodeTools.IsTrusted(updateInstance.InstallerPath))
                {
                    m_UpdateLogger.LogInfo("Download " + updateInstance.InstallerPath + " failed authenticode check");
                    File.Delete(updateInstance.InstallerPath);
                    startPoint = 0;
                }
                else
                {
                    RaiseCompletedEvent(progress, updateInstance);
                    return updateInstance;
                }
            }

            try
            {
                var request = new HttpDownloadRequest(updateUrl, startPoint, m_UpdateLogger);

                try
                {
                    m_WebResponse = request.GetResponse();
                }
                catch (DownloadAlreadyCompletedException)
                {
                    RaiseCompletedEvent(progress, updateInstance);
                    return updateInstance;
                }

                // HasRedirected is also true when the response carries no URI at all.
                if (m_WebResponse.HasRedirected(updateUrl))
                {
                    var originalRequest = updateUrl;
                    updateUrl = m_WebResponse.ResponseUrl();
                    m_UpdateLogger.LogInfo("Download " + originalRequest + " redirected to " +updateUrl);
                    CloseOutputStreams();
                    // Streams are closed before recursing because the nested call reassigns the
                    // same two fields.
                    return DownloadFile(progress, update, updateUrl);
                }

                // No bytes left to receive, e.g. start 4096 with Content-Length 0, means the file
                // on disk is already whole.
                if (m_WebResponse.HasCompleted())
                {
                    RaiseCompletedEvent(progress, updateInstance);
                    return updateInstance;
                }

                try
                {
                    // TotalLength is start point plus Content-Length, that is, the full file size
                    // that FileWriter compares against free disk space.
                    m_LocalFile = new FileWriter(updateInstance.InstallerPath, m_WebResponse.TotalLength(), m_UpdateLogger);
                    m_LocalFile.WriteProgressEvent +=
                        delegate(string file, long amountCompleted)
                            {
                                // The writer passes the file's total length on disk, so progress
                                // includes bytes kept from an earlier partial download.
                                RaiseDownloadProgressEvent(progress, update, amountCompleted);
                            };

                    if (m_WebResponse != null)
                    {
                        m_LocalFile.WriteStreamToFile(m_WebResponse.GetResponseStream());
                        RaiseCompletedEvent(progress, updateInstance);
                    }
                }
                catch (UnauthorizedAccessException ex)
                {
                    m_UpdateLogger.LogError("There is a problem saving the download file to your computer.", ex);
                    throw new DownloadException("There is a problem saving the download file to your computer.", ex);
                }
                catch (IOException ex)
                {
                    // Messages are compared as exact strings: a remote reset becomes a network
                    // error, the WSACancelBlockingCall message is neither logged nor rethrown so
                    // the method goes on to return the instance, and any other IOException is
                    // reported as a save problem.
                    if (ex.Message.Equals("Unable to read data from the transport connection: An existing connection was forcibly closed by the remote host."))
                    {
                        m_UpdateLogger.LogError("There is a problem with the network connection.Try checking for updates later.", ex);
                        throw new DownloadException("There is a problem with the network connection.Try checking for updates later.", ex);
                    }
                    else if (ex.Message != "Unable to read data from the transport connection: A blocking operation was interrupted by a call to WSACancelBlockingCall.")
                    {
                        m_UpdateLogger.LogError("There is a problem saving the download file to your computer.", ex);
                        throw new DownloadException("There is a problem saving the download file to your computer.", ex);
                    }
                }
                catch (WebException webException)
                {
                    // A closed connection is reported as a failure too, leaving a partial file
                    // that the next call resumes from.
                    m_UpdateLogger.LogError("There is a problem with the network connection.Try checking for updates later.", webException);
                    throw new DownloadException("There is a problem with the network connection.Try checking for updates later.", webException);
                }
            }
            finally
            {
                // Runs on every way out of the try, including the recursive redirect return and
                // thrown DownloadExceptions.
                CloseOutputStreams();
            }

            return updateInstance;
        }

        private void RaiseDownloadProgressEvent(FileDownloadProgress progess, IUpdate update, long amountCompleted)
        {
            // Allows one report per 500 ms; for example, writes at t=0, 0.2 s and 0.6 s produce
            // reports at 0 and 0.6 s only.
            if (DateTime.UtcNow > m_NextProgressUpdate)
            {
                m_UpdateLogger.LogInfo(string.Format("Download progress {0} {1}", update.InstallerPath, amountCompleted));
                if (progess != null)
                    progess(amountCompleted);
                m_NextProgressUpdate = DateTime.UtcNow.AddMilliseconds(500);
            }
        }

        /// <summary>
        /// Returns the size of an existing download to resume from, or 0 when no file exists or the
        /// name holds a character from GetInvalidFileNameChars; sizes above Int32.MaxValue make
        /// Convert.ToInt32 throw OverflowException.
        /// </summary>
        private static int GetStartPointForDownload(string fileLocation)
        {
            var startPoint = 0;
            var invalidPath = false;

            var fileLocationPart = Path.GetFileName(fileLocation);
            if (fileLocationPart == null)
                invalidPath = true;
            else
            {
                foreach (var invalidFileNameChar in Path.GetInvalidFileNameChars())
                {
                    invalidPath |= fileLocationPart.Contains(invalidFileNameChar.ToString());
                }
            }
            if (!invalidPath)
            {
                if (File.Exists(fileLocation))
                    startPoint = Convert.ToInt32(new FileInfo(fileLocation).Length);
            }
            return startPoint;
        }

        private void CloseOutputStreams()
        {
            // The lock makes the close-then-null sequence for both fields one step for each
            // caller.
            lock (this)
            {
                if (m_LocalFile != null)
                {
                    m_LocalFile.Close();
                    m_LocalFile = null;
                }

                if (m_WebResponse != null)
                {
                    m_WebResponse.Close();
                    m_WebResponse = null;
                }
            }
        }

        private void RaiseCompletedEvent(FileDownloadProgress progress, IUpdate downloadedUpdate)
        {
            CloseOutputStreams();
            // Stamping the write time now keeps a reused or just-finished installer out of the
            // month-old sweep in DeleteOldFiles.
            File.SetLastWriteTime(downloadedUpdate.InstallerPath, DateTime.Now);
            m_UpdateLogger.LogInfo("Download completed " + downloadedUpdate.DownloadUrl.AbsoluteUri + " to " + downloadedUpdate.InstallerPath);
            // This final callback is not throttled and passes the real file length, so lastSize in
            // Download ends at this file's size.
            var downloadComplete = new FileInfo(downloadedUpdate.InstallerPath).Length;
            if (progress != null)
                progress(downloadComplete);
        }

        private static string CreateFullDownloadPathandFile(string url)
        {
            // The last URL segment names the local file, e.g. a URL ending in /v2/setup.exe gives
            // setup.exe inside the CFU temp folder.
            var @file = Path.GetFileName(url);
            return Path.Combine(TempPath.GetTempPath(), file);
        }

        /// <summary>
        /// Best-effort removal: any failure is logged and swallowed, never thrown to the caller.
        /// </summary>
        public void AttemptToDeleteDownload(IUpdate update)
        {
            if (update == null)
                throw new ArgumentNullException("update");

            try
            {
                File.Delete(update.InstallerPath);
                m_UpdateLogger.LogInfo("Deleted update " + update.InstallerPath);
            } 
            catch (Exception ex)
            {
                m_UpdateLogger.LogError("Failed to delete update " + update.InstallerPath, ex);
            }
        }

        public IEnumerable<IUpdate> Download(IEnumerable<IUpdate> requestedDownloads, DownloadProgress progress)
        {
            if (requestedDownloads == null)
                throw new ArgumentNullException("requestedDownloads");

            var result = new List<IUpdate>();
            try
            {
                var files = new List<IUpdate>(requestedDownloads);
                long lastSize = 0;
                // Holds the bytes of files already finished; the callback adds the current file's
                // size to it to give progress across the whole batch.
                var completedSize = new long[1];
                long totalSize = 0;
                foreach (var update in files)
                {
                    // The total comes from each update's declared Size, not from lengths reported
                    // by the server.
                    totalSize += update.Size;
                }

                var fileProgress = new FileDownloadProgress(size =>
                {
                    if (progress != null)
                        progress(completedSize[0] + size, totalSize);
                    lastSize = size;
                });

                foreach (var update in files)
                {
                    // With sizes 100 and 200, finishing the first leaves completedSize at 100, so
                    // a report 50 bytes into the second shows 150 of 300.
                    result.Add(DownloadFile(fileProgress, update, update.DownloadUrl.AbsoluteUri));
                    completedSize[0] += lastSize;
                }
                return result;
            }
            catch (DownloadException e)
            {
                // The failure is logged and rethrown unchanged, so the list of files finished so
                // far is not returned.
                m_UpdateLogger.LogError("Download failure", e);
                throw;
            }
            finally
            {
                // Old-file cleanup runs after success and failure alike.
                DeleteOldFiles();
            }
        }

        private void DeleteOldFiles()
        {
            foreach (var file in Directory.GetFiles(TempPath.GetTempPath()))
            {
                // Files in the temp folder last written more than one month ago are deleted one by
                // one; a failed delete is logged and the sweep goes on.
                if (File.GetLastWriteTime(file) < DateTime.Now.AddMonths(-1))
                {
                    m_UpdateLogger.LogInfo("Deleting old installer: " + file);
                    try
                    {
                        File.Delete(file);
                    }
                    catch (Exception ex)
                    {
                        m_UpdateLogger.LogError("Failed to delete update " + file, ex);
                    }
                }
            }
        }
    }
}
