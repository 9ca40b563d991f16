/*
 * Sends an already-serialized payload through IApiClient at a fixed API version, after encoding it
 * and passing the encoder's content-encoding value, which NullContentEncoder leaves null.
 */
using ZalriLio.Analytics.Sender.ApiClient;

namespace ZalriLio.Analytics.Sender.EventClient
{
	public class EventEndpointClient : IEventClient
	{
		private readonly IApiClient m_ApiClient;
		private readonly IContentEncoder m_ContentEncoder;
		private readonly int m_ApiVersion;

		public EventEndpointClient(IApiClient apiClient, IContentEncoder contentEncoder, int apiVersion)
		{
			m_ApiClient = apiClient;
			m_ContentEncoder = contentEncoder;
			m_ApiVersion = apiVersion;
		}

		public ReporterResult Send(byte[] payload)
		{
			// ApiResponse's Successful and Message values map straight onto ReporterResult, with
			// no retry here.
			var apiResponse = m_ApiClient.Send(m_ApiVersion, m_ContentEncoder.Encode(payload),
												m_ContentEncoder.ContentEncodingHeader);
			return new ReporterResult(apiResponse.Successful, apiResponse.Message);
		}
	}
}
