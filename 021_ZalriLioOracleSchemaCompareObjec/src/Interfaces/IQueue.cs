/*
 * Defines the Normal, Exception and NonPersistent queue kinds and a read-only queue contract
 * linked to its queue table.
 */
namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces
{
    public enum QueueType
    {
        Normal,
        Exception,
        NonPersistent
    }

    public interface IQueue : ISchemaObject
    {
        /// <summary>
        /// The queue table link is tagged ComparisonType.None, all other members are tagged Parent,
        /// and Retention is nullable.
        /// </summary>
        [Comparison(ComparisonType.None)] IQueueTable QueueTable { get; }
        [Comparison(ComparisonType.Parent)] QueueType QueueType { get; }
        [Comparison(ComparisonType.Parent)] int MaxRetries { get; }
        [Comparison(ComparisonType.Parent)] int RetryDelay { get; }
        [Comparison(ComparisonType.Parent)] decimal? Retention { get; }
        [Comparison(ComparisonType.Parent)] string Comment { get; }
    }
}
