/*
 * Sends named events with their property maps through two entry points.
 */
using System.Collections.Generic;

namespace ZalriLio.Analytics.Sender.EventSender
{
    public interface IEventSender
    {
        void Send(string eventName, IDictionary<string, object> properties);
        /// <summary>
        /// Unlike Send, this method returns a ReporterResult to the caller.
        /// </summary>
        ReporterResult SendImmediately(string eventName, IDictionary<string, object> properties);
    }
}
