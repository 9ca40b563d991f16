/*
 * Sends JSON bodies by POST to one fixed HTTP or HTTPS endpoint over a single HttpClient,
 * optionally gzip-compressing them. The constructor validates its arguments and fills default
 * headers, including a user agent that names this client with its assembly's informational version
 * and the calling product with its version. PostJson encodes the body through GetBodyContentBytes,
 * sends it synchronously and wraps the status and body text in a SimpleHttpResponse. It returns
 * null after disposal or on a transport failure.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;

namespace ZalriLio.Usage.Client.UsageApiClient.HttpClient
{
    internal class SimpleHttpClient : ISimpleHttpClient, IDisposable
    {
        private readonly System.Net.Http.HttpClientHandler m_ClientHandler;
        private readonly System.Net.Http.HttpClient       m_Client;
        /// <summary>
        /// Counts Dispose calls: any value above zero means disposed, and only the call that raises
        /// it to 1 frees the client and handler.
        /// </summary>
        private int                                  m_DisposedCount;
        private readonly bool                             m_UseCompression;
        public const string UnknownVersionString = "unknown-version";

        public Uri EndPoint { get; }

        public SimpleHttpClient(Uri endPoint, string productId, Version productVersion, bool ignoreServerCertificateIssues, bool useCompression)
        {
            if (endPoint == null)
            {
                throw new ArgumentNullException(nameof(endPoint));
            }
            if (productId == null)
            {
                throw new ArgumentNullException(nameof(productId));
            }
            if (productVersion == null)
            {
                throw new ArgumentNullException(nameof(productVersion));
            }

            if (endPoint.Scheme != Uri.UriSchemeHttp && endPoint.Scheme != Uri.UriSchemeHttps)
            {
                throw new ArgumentException("Scheme must be HTTP or HTTPS. " + $"Uri was {endPoint}", nameof(endPoint));
            }

            EndPoint = endPoint;
            m_UseCompression = useCompression;
            ServicePointManager.FindServicePoint(EndPoint).ConnectionLeaseTimeout = (int)TimeSpan.FromMinutes(1)
                                                                                                  .TotalMilliseconds;

            // The version is escaped because it becomes a user-agent product token; if the
            // assembly has no such attribute, the constant fallback is used.
            string clientVersionString =
                GetType()
                    .Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyInformationalVersionAttribute), false)
                    .Cast<System.Reflection.AssemblyInformationalVersionAttribute>()
                    .Select(attribute => Uri.EscapeDataString(attribute.InformationalVersion))
                    .FirstOrDefault() ?? UnknownVersionString;

            m_ClientHandler = new System.Net.Http.HttpClientHandler
                             {
                                 UseDefaultCredentials = true
                             };
            // With this flag set, the callback accepts every server certificate regardless of
            // policy errors.
            if (ignoreServerCertificateIssues)
            {
                m_ClientHandler.ServerCertificateCustomValidationCallback += (message, certificate2, chain, policyError) => true;
            }

#pragma warning disable CA2000 // Dispose objects before losing scope, the handler is disposed when this class is.
            m_Client = new System.Net.Http.HttpClient(m_ClientHandler);
#pragma warning restore CA2000

            HttpRequestHeaders requestHeaders = m_Client.DefaultRequestHeaders;

            requestHeaders.ExpectContinue = false;
            requestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            requestHeaders.AcceptCharset.Add(new StringWithQualityHeaderValue("UTF-8"));
            requestHeaders.AcceptEncoding.Add(new StringWithQualityHeaderValue("identity"));
            requestHeaders.UserAgent.Add(new ProductInfoHeaderValue("ZalriLio.Usage.Client", clientVersionString));
            requestHeaders.UserAgent.Add(new ProductInfoHeaderValue(productId, productVersion.ToString()));
        }

        public SimpleHttpResponse PostJson(string body)
        {
            if (body == null)
            {
                throw new ArgumentNullException(nameof(body));
            }

            // After Dispose no request is attempted, and the caller gets null, the same result as
            // a transport failure.
            if (m_DisposedCount > 0)
            {
                return null;
            }

            byte[] contentBytes = GetBodyContentBytes(body);

            using (var content = new ByteArrayContent(contentBytes))
            {
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json") { CharSet = "UTF-8" };
                // The length is that of the bytes actually sent, which are the compressed bytes
                // when compression is on.
                content.Headers.ContentLength = contentBytes.Length;

                if (m_UseCompression)
                {
                    content.Headers.ContentEncoding.Add("gzip");
                }

                using (var message = new HttpRequestMessage(HttpMethod.Post, EndPoint) { Content = content })
                {
                    // Non-success status codes come back as responses, not exceptions. Only an
                    // AggregateException wrapping an HttpRequestException becomes null; any other
                    // exception propagates.
                    try
                    {
                        // Result blocks the calling thread until the send and the body read
                        // finish; a failed send surfaces as an AggregateException.
                        using (HttpResponseMessage response = m_Client.SendAsync(message).Result)
                        {
                            string content2 = response.Content.ReadAsStringAsync().Result;
                            return new SimpleHttpResponse(response.StatusCode, content2);
                        }
                    }
                    catch (Exception e) when (e is AggregateException forEx &&
                                              forEx.InnerExceptions.Any(ex => ex is HttpRequestException))
                    {
                        return null;
                    }
                }
            }
        }

        private byte[] GetBodyContentBytes(string body)
        {
            // No byte-order mark is written, so the body starts directly with the JSON text.
            var utf8Encoding = new UTF8Encoding(false);

            using (var memoryStream = new MemoryStream())
            {
                if (m_UseCompression)
                {
                    // leaveOpen keeps the memory stream alive after the gzip stream is disposed.
                    // Disposing the writers before ToArray flushes all buffered and compressed
                    // bytes.
                    using (var compressionStream = new GZipStream(memoryStream, CompressionMode.Compress, true))
                    using (var compressionStreamWriter = new StreamWriter(compressionStream, utf8Encoding))
                    {
                        compressionStreamWriter.Write(body);
                    }
                }
                else
                {
                    using (var streamWriter = new StreamWriter(memoryStream, utf8Encoding))
                    {
                        streamWriter.Write(body);
                    }
                }

                // ToArray still works on a closed MemoryStream. This matters in the uncompressed
                // branch, where disposing the writer closes it.
                return memoryStream.ToArray();
            }
        }

        public void Dispose()
        {
            if (Interlocked.Increment(ref m_DisposedCount) == 1)
            {
                m_Client?.Dispose();
                m_ClientHandler?.Dispose();
            }
        }
    }
}
