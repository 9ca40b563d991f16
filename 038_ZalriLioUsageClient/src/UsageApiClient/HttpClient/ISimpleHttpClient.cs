/*
 * Disposable HTTP client that posts a JSON body to a fixed endpoint.
 */
using System;

namespace ZalriLio.Usage.Client.UsageApiClient.HttpClient
{
    internal interface ISimpleHttpClient : IDisposable
    {
        Uri EndPoint { get; }

        SimpleHttpResponse PostJson(string body);
    }
}
