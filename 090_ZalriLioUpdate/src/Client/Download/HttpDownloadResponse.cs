/*
 * Wraps an HttpWebResponse together with the byte offset the request started at, and answers
 * DownloadManager's questions about redirects, completion and total length.
 */
using System.Net;
using System.IO;
using System;

namespace ZalriLio.Update.Client.Download
{
    internal sealed class HttpDownloadResponse
    {
        private readonly HttpWebResponse m_Response;
        private readonly int m_StartPoint;

        public HttpDownloadResponse(HttpWebResponse response, int startPoint)
        {
            m_StartPoint = startPoint;
            m_Response = response;
        }

        /// <summary>
        /// True when the final URI is missing or differs, ignoring case, from the URL that was
        /// requested.
        /// </summary>
        internal bool HasRedirected(string requestedUrl)
        {
            if (m_Response.ResponseUri != null && string.Equals(m_Response.ResponseUri.ToString(), requestedUrl, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            return true;
        }

        internal string ResponseUrl()
        {
            if (m_Response.ResponseUri != null)
            {
                return m_Response.ResponseUri.ToString();
            }
            return String.Empty;
        }

        internal void Close()
        {
            m_Response.Close();
        }

        internal Stream GetResponseStream()
        {
            var stream = m_Response.GetResponseStream();
            //We have seen the download just hang for ever, due to a problem on some not discovered transparent proxy issue.
            stream.WriteTimeout = stream.ReadTimeout = 30000; //30 seconds, should be plenty
            return m_Response.GetResponseStream();
        }

        /// <summary>
        /// Equal only when Content-Length is 0, because TotalLength adds the start point back; e.g.
        /// start 4096 plus length 0 gives 4096.
        /// </summary>
        internal bool HasCompleted()
        {
            if (m_StartPoint == TotalLength())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Start point plus remaining bytes, e.g. 4096 + 10000 = 14096; an unknown length of -1
        /// gives the start minus one.
        /// </summary>
        internal int TotalLength()
        {
            return Convert.ToInt32(m_Response.ContentLength) + m_StartPoint;
        }
    }
}
