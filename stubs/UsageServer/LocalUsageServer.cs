// Stands in for the usage and analytics collection web services that the usage client and the
// analytics sender post to. It is a plain listener on this machine (a free localhost port) that
// accepts each POST, undoes gzip content encoding, and keeps the request for inspection. Usage
// event batches (a JSON array of events) are checked as a collector would check them: an event
// whose eventType is not lower-case words joined by '-' or '.', or that lacks the productId,
// eventUuid, sessionUuid or createdTimeUtc header, is rejected with 400 and a JSON object of
// rejected indexes and reasons; otherwise the answer is 200.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UsageServerStandIn
{
    public sealed class ReceivedPost
    {
        public string Path { get; }
        public IDictionary<string, string> Headers { get; }
        public string Body { get; }
        public int StatusCode { get; }

        public ReceivedPost(string path, IDictionary<string, string> headers, string body, int statusCode)
        {
            Path = path;
            Headers = headers;
            Body = body;
            StatusCode = statusCode;
        }
    }

    public sealed class LocalUsageServer : IDisposable
    {
        private static readonly Regex s_EventType = new Regex("^[a-z0-9]+([\\-\\.][a-z0-9]+)*$");
        private static readonly string[] s_RequiredHeaders = { "productId", "eventUuid", "sessionUuid", "createdTimeUtc" };

        private readonly HttpListener m_Listener = new HttpListener();
        private readonly List<ReceivedPost> m_Received = new List<ReceivedPost>();
        private readonly Thread m_Thread;

        /// <summary>
        /// Starts listening on a free port of localhost.
        /// </summary>
        public LocalUsageServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUri = new Uri($"http://localhost:{port}/");
            m_Listener.Prefixes.Add(BaseUri.ToString());
            m_Listener.Start();
            m_Thread = new Thread(Serve) { IsBackground = true, Name = "LocalUsageServer" };
            m_Thread.Start();
        }

        public Uri BaseUri { get; }

        public IList<ReceivedPost> Received
        {
            get { lock (m_Received) { return m_Received.ToList(); } }
        }

        /// <summary>
        /// Waits until at least count posts have arrived, or the timeout ends.
        /// </summary>
        public bool WaitForPosts(int count, TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            while (DateTime.UtcNow < end)
            {
                if (Received.Count >= count)
                {
                    return true;
                }
                Thread.Sleep(20);
            }
            return Received.Count >= count;
        }

        private void Serve()
        {
            while (m_Listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = m_Listener.GetContext();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception)
                {
                    context.Response.StatusCode = 500;
                    context.Response.Close();
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            string body = ReadBody(request);
            int status = 200;
            string answer = "{}";
            if (request.HttpMethod != "POST")
            {
                status = 405;
                answer = "";
            }
            else if (request.Url.AbsolutePath.EndsWith("/usageevents", StringComparison.Ordinal))
            {
                var rejected = CheckUsageEvents(body);
                if (rejected == null)
                {
                    status = 400;
                    answer = "Body is not a JSON array of usage events";
                }
                else if (rejected.Count > 0)
                {
                    status = 400;
                    answer = JsonConvert.SerializeObject(rejected);
                }
            }

            var headers = request.Headers.AllKeys.ToDictionary(key => key, key => request.Headers[key]);
            lock (m_Received)
            {
                m_Received.Add(new ReceivedPost(request.Url.AbsolutePath, headers, body, status));
            }

            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private static string ReadBody(HttpListenerRequest request)
        {
            Stream stream = request.InputStream;
            if (string.Equals(request.Headers["Content-Encoding"], "gzip", StringComparison.OrdinalIgnoreCase))
            {
                stream = new GZipStream(stream, CompressionMode.Decompress);
            }
            using (var reader = new StreamReader(stream, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Null when the body is no JSON array; otherwise the rejected indexes and reasons.
        /// </summary>
        private static Dictionary<string, string> CheckUsageEvents(string body)
        {
            JArray events;
            try
            {
                events = JToken.Parse(body) as JArray;
            }
            catch (JsonException)
            {
                return null;
            }
            if (events == null)
            {
                return null;
            }

            var rejected = new Dictionary<string, string>();
            for (int index = 0; index < events.Count; index++)
            {
                var usageEvent = events[index] as JObject;
                string eventType = (string)usageEvent?["eventType"];
                var headers = usageEvent?["headers"] as JObject;
                if (eventType == null || !s_EventType.IsMatch(eventType))
                {
                    rejected[index.ToString()] = "invalid eventType";
                }
                else if (headers == null || s_RequiredHeaders.Any(name => headers[name] == null))
                {
                    rejected[index.ToString()] = "missing header";
                }
            }
            return rejected;
        }

        public void Dispose()
        {
            m_Listener.Close();
        }
    }
}
