/*
 * Returns the one event type given at construction for every event name, whatever the name is.
 */
namespace ZalriLio.Analytics.Sender
{
	public class ConstantEventTypeProvider : IEventTypeProvider
	{
		private readonly string m_EventType;

		public ConstantEventTypeProvider(string eventType)
		{
			m_EventType = eventType;
		}

		public string GetEventType(string eventName)
		{
			return m_EventType;
		}
	}
}
