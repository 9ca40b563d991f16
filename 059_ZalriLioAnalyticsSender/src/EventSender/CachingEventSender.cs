/*
 * Turns an event name and its properties into JSON through IEnvelopeGenerator and IJsonSerializer,
 * then either queues the JSON or sends it at once. Send only writes the JSON to the event cache.
 * SendImmediately skips the cache, encodes the JSON as UTF-8 and blocks on IEventClient for the
 * result.
 */
using System.Collections.Generic;
using System.Text;
using ZalriLio.Analytics.Sender.ApiClient;
using ZalriLio.Analytics.Sender.EventCache;
using ZalriLio.Analytics.Sender.EventClient;

namespace ZalriLio.Analytics.Sender.EventSender
{
	public class CachingEventSender : IEventSender
	{
		private readonly IEnvelopeGenerator m_EnvelopeGenerator;
		private readonly IJsonSerializer m_JavaScriptSerializer;
		private readonly IEventCache m_EventCache;
		private readonly IEventClient m_EventClient;

		public CachingEventSender(IEnvelopeGenerator envelopeGenerator, IJsonSerializer javaScriptSerializer, IEventCache eventCache, IEventClient eventClient)
		{
			m_EnvelopeGenerator = envelopeGenerator;
			m_JavaScriptSerializer = javaScriptSerializer;
			m_EventCache = eventCache;
			m_EventClient = eventClient;
		}

		public void Send(string eventName, IDictionary<string, object> properties)
		{
			var eventMessage = SerializeEvent(eventName, properties);
			// Returns as soon as the cache accepts the string; with FileBackedEventCache that is
			// only an in-memory queue add.
			m_EventCache.Write(eventMessage);
		}

		public ReporterResult SendImmediately(string eventName, IDictionary<string, object> properties)
		{
			var message = SerializeEvent(eventName, properties);
			var payload = Encoding.UTF8.GetBytes(message);

			// Nothing is written to the cache on this path, so a failed send is reported only
			// through the returned result.
			return m_EventClient.Send(payload);
		}

		private string SerializeEvent(string eventName, IDictionary<string, object> properties)
		{
			var envelope = m_EnvelopeGenerator.WrapEventInEnvelope(eventName, properties);
			return m_JavaScriptSerializer.Serialize(envelope);
		}
	}
}
