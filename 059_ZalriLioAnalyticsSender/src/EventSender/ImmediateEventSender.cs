/*
 * Serializes each event the same way CachingEventSender does and sends it straight to
 * IEventClient, with no cache. Both Send and SendImmediately block on the network call.
 */
using System.Collections.Generic;
using System.Text;
using ZalriLio.Analytics.Sender.ApiClient;
using ZalriLio.Analytics.Sender.EventClient;

namespace ZalriLio.Analytics.Sender.EventSender
{
	public class ImmediateEventSender : IEventSender
	{
		private readonly IEnvelopeGenerator m_EnvelopeGenerator;
		private readonly IJsonSerializer m_JavaScriptSerializer;
		private readonly IEventClient m_EventEndpointClient;

		public ImmediateEventSender(IEnvelopeGenerator envelopeGenerator, IJsonSerializer javaScriptSerializer, IEventClient eventEndpointClient)
		{
			m_EnvelopeGenerator = envelopeGenerator;
			m_JavaScriptSerializer = javaScriptSerializer;
			m_EventEndpointClient = eventEndpointClient;
		}

		public void Send(string eventName, IDictionary<string, object> properties)
		{
			// The send still runs synchronously; only the ReporterResult is discarded, so the
			// caller of Send never sees a failure.
			SendImmediately(eventName, properties);
		}

		public ReporterResult SendImmediately(string eventName, IDictionary<string, object> properties)
		{
			byte[] eventMessage = SerializeEvent(eventName, properties);

			return m_EventEndpointClient.Send(eventMessage);
		}

		private byte[] SerializeEvent(string eventName, IDictionary<string, object> properties)
		{
			var envelope = m_EnvelopeGenerator.WrapEventInEnvelope(eventName, properties);
			var messageBodyString = m_JavaScriptSerializer.Serialize(envelope);
			// These are the UTF-8 bytes of the JSON string, which the client may encode again
			// before sending.
			var bytes = Encoding.UTF8.GetBytes(messageBodyString);
			return bytes;
		}
	}
}
