/*
 * Names product-level usage events. AppInsightsUsageReporter sends their EventType to the usage
 * session, not to the telemetry client.
 */
namespace ZalriLio.Oracle.Compare.EngineController.Shared.Usage
{
    public class ProductUsageEventType
    {
        public static ProductUsageEventType DatabaseCompared = new ProductUsageEventType("database.compared");

        public ProductUsageEventType(string eventType)
        {
            EventType = eventType;
        }

        public string EventType { get; }
    }
}
