/*
 * Immutable result of a POST: the HTTP status code and the response body read as a string.
 */
using System.Net;

namespace ZalriLio.Usage.Client.UsageApiClient.HttpClient
{
    internal class SimpleHttpResponse
    {
        internal HttpStatusCode StatusCode { get; }

        internal string Body { get; }

        internal SimpleHttpResponse(HttpStatusCode statusCode, string body)
        {
            StatusCode = statusCode;
            Body       = body;
        }
    }
}
