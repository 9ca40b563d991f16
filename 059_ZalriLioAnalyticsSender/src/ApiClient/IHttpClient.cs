/*
 * Posts a string or byte body with typed request headers to a URI, either blocking or as a task,
 * and returns the response body as a stream.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace ZalriLio.Analytics.Sender.ApiClient
{
	public interface IHttpClient
	{
		Task<Stream> PostAsync(System.Uri uri, string body, IDictionary<HttpRequestHeader, string> headers);
		Task<Stream> PostAsync(System.Uri uri, byte[] body, IDictionary<HttpRequestHeader, string> headers);
		Stream Post(System.Uri uri, string body, IDictionary<HttpRequestHeader, string> headers);
		Stream Post(System.Uri uri, byte[] body, IDictionary<HttpRequestHeader, string> headers);
	}
}
