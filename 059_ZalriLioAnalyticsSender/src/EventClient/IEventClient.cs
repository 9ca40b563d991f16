/*
 * Sends a raw byte payload and returns a ReporterResult for the outcome.
 */
namespace ZalriLio.Analytics.Sender.EventClient
{
    public interface IEventClient
    {
        ReporterResult Send(byte[] payload);
    }
}
