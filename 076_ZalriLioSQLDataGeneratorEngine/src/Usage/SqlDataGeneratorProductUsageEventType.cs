/*
 * Wraps the event name sent with product usage reports; the private constructor means instances
 * come only from static fields of this class.
 */
namespace ZalriLio.SQLDataGenerator.Engine.Usage
{
    public sealed class SqlDataGeneratorProductUsageEventType
    {
        private SqlDataGeneratorProductUsageEventType(string eventType)
        {
            EventType = eventType;
        }

        public string EventType { get; }

        public static SqlDataGeneratorProductUsageEventType DataGenerationCompleted = new SqlDataGeneratorProductUsageEventType("database.data.generation.completed");
    }
}
