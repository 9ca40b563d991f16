/*
 * Maps an event name to the event type written into the envelope.
 */
namespace ZalriLio.Analytics.Sender
{
	public interface IEventTypeProvider
	{
		string GetEventType(string eventName);
	}
}
