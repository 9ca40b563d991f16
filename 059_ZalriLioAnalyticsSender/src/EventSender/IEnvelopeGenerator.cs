/*
 * Wraps an event name and its property map into an envelope object.
 */
using System.Collections.Generic;

namespace ZalriLio.Analytics.Sender.EventSender
{
    public interface IEnvelopeGenerator
    {
        object WrapEventInEnvelope(string eventName, IDictionary<string, object> properties);
    }
}
