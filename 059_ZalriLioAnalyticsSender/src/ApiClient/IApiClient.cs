/*
 * Sends a message at a given API version, as text or as bytes with an optional content-encoding
 * value, either blocking or as a task.
 */
using System.Threading.Tasks;

namespace ZalriLio.Analytics.Sender.ApiClient
{
	public interface IApiClient
	{
		Task<ApiResponse> SendAsync(int version, string message);
		Task<ApiResponse> SendAsync(int version, byte[] message, string contentEncoding = null);
		ApiResponse Send(int version, string message);
		ApiResponse Send(int version, byte[] message, string contentEncoding = null);
	}
}
