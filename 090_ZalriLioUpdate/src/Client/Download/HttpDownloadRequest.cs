/*
 * Issues one ranged HTTP GET through the system proxy with the user's default credentials and
 * wraps the result in HttpDownloadResponse. Errors are turned into exceptions that DownloadManager
 * handles: a 416 reply becomes DownloadAlreadyCompletedException, and a proxy authentication
 * failure or any network or server failure becomes DownloadException. A response is returned only
 * when none of these apply.
 */
using System;
using System.Net;
using System.Net.Cache;
using ZalriLio.Update.Client.Interfaces;
using ZalriLio.Update.Download;

namespace ZalriLio.Update.Client.Download
{
    internal sealed class HttpDownloadRequest
    {
        private readonly string m_Url;
        private readonly int m_StartPoint;
        private readonly IUpdateLogger m_UpdateLogger;

        internal HttpDownloadRequest(string url, int startPoint, IUpdateLogger updateLogger)
        {
            m_Url = url;
            m_StartPoint = startPoint;
            m_UpdateLogger = updateLogger;
        }

        internal HttpDownloadResponse GetResponse()
        {
            HttpWebResponse response = null;
            var webProxy = WebRequest.GetSystemWebProxy();
            webProxy.Credentials = CredentialCache.DefaultCredentials;
            HttpWebRequest request = null;
            try
            {
                request = (HttpWebRequest)WebRequest.Create(m_Url);
                // Asks for bytes from m_StartPoint to the end, e.g. Range: bytes=4096-; a start of
                // 0 asks for the whole file.
                request.AddRange(m_StartPoint);
                request.Proxy = webProxy;
                request.Credentials = CredentialCache.DefaultCredentials;
                request.KeepAlive = false;
                // The asynchronous call is waited on at once, so GetResponse blocks the calling
                // thread until the server answers.
                var result = request.BeginGetResponse(null, null);
                result.AsyncWaitHandle.WaitOne();
                response = (HttpWebResponse)request.EndGetResponse(result);
            }
            catch (System.Threading.ThreadAbortException)
            {
                // The request is cancelled on abort; the runtime rethrows ThreadAbortException
                // when this catch block ends.
                if (request != null)
                    request.Abort();
            }
            catch (WebException webException)
            {
                // The 416 status is detected by searching the exception's message text.
                if (webException.Message.Contains("(416)"))
                {
                    throw new DownloadAlreadyCompletedException("Download already completed", webException); 
                }
                else
                {
                    var webResponse = webException.Response as HttpWebResponse;
                    if (webResponse != null)
                    {
                        var statusCode = webResponse.StatusCode;
                        webResponse.Close();
                        // Any HTTP error other than 407 closes its response and falls through with
                        // response still null, so the check below turns it into the generic
                        // network error.
                        if (statusCode == HttpStatusCode.ProxyAuthenticationRequired)
                        {
                            throw new DownloadException("Proxy authentication failure.");
                        }
                    }
                    else
                    {
                        m_UpdateLogger.LogError("There is a problem with the network connection.Try checking for updates later.", webException);
                        throw new DownloadException("There is a problem with the network connection.Try checking for updates later.", webException);
                    }
                }
            }

            // Also rejects 404 and 500 responses that arrive without an exception.
            if (response == null || response.StatusCode == HttpStatusCode.NotFound || response.StatusCode == HttpStatusCode.InternalServerError)
            {
                m_UpdateLogger.LogError("There is a problem with the network connection.Try checking for updates later.", new Exception("Error accessing download"));
                throw new DownloadException("There is a problem with the network connection.Try checking for updates later.");
            }

            return new HttpDownloadResponse(response, m_StartPoint);
        }
    }
}
