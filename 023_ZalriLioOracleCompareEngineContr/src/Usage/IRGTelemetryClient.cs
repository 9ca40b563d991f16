/*
 * Contract for sending named events, with or without string properties, and for reporting a
 * DataCompareException the same two ways, plus Flush.
 */
using System.Collections.Generic;

namespace ZalriLio.Oracle.Compare.EngineController.Shared.Usage
{
    public interface IRGTelemetryClient
    {
        void TrackEvent(string eventType, IDictionary<string, string> properties);
        void TrackEvent(string eventType);
        void TrackException(ZalriLio.Shared.Utils.Exceptions.DataCompareException exception, IDictionary<string, string> properties);
        void TrackException(ZalriLio.Shared.Utils.Exceptions.DataCompareException exception);
        void Flush();
    }
}
