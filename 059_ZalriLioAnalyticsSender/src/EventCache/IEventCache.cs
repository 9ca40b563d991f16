/*
 * Entry point for storing one event, given as a JSON string.
 */
namespace ZalriLio.Analytics.Sender.EventCache
{
    public interface IEventCache
    {
        void Write(string eventJson);
    }
}
