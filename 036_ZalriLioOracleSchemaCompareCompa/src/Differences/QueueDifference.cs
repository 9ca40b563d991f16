/*
 * Compares two queues on type, retry settings, retention and comment, and then checks the queue
 * table separately. The queue table check runs last and can set Different on its own, whatever the
 * earlier checks found. When the queue is on one side only, every flag is set without comparing.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
    [Difference(typeof (IQueue))]
    public sealed class QueueDifference : SchemaObjectDifference<IQueue>
    {
        internal QueueDifference(DatabaseComparison comparison, IQueue source, IQueue target)
            : base(comparison, source, target)
        {
        }

        public bool QueueTableDifferent { get; private set; }

        /// <summary>
        /// Queue tables match only when both are present and have equal names. If either is null,
        /// including both being null, QueueTableDifferent is set and the status becomes Different.
        /// A match returns early and leaves QueueTableDifferent as it was.
        /// </summary>
        private void BothComparison(ComparisonState state, ref ComparisonStatus s)
        {
            if (ObjectInTarget.QueueTable != null && ObjectInSource.QueueTable != null && ObjectInSource.QueueTable.Name == ObjectInTarget.QueueTable.Name)
            {
                return;
            }
            QueueTableDifferent = true;
            s = ComparisonStatus.Different;
        }

        public bool QueueTypeDifferent { get; private set; }

        public bool MaxRetriesDifferent { get; private set; }

        public bool RetryDelayDifferent { get; private set; }

        public bool RetentionDifferent { get; private set; }

        public bool CommentDifferent { get; private set; }

        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            var s = ComparisonStatus.Equal;
            QueueTypeDifferent = ObjectInSource.QueueType != ObjectInTarget.QueueType;
            MaxRetriesDifferent = ObjectInSource.MaxRetries != ObjectInTarget.MaxRetries;
            RetryDelayDifferent = ObjectInSource.RetryDelay != ObjectInTarget.RetryDelay;
            // Retention is nullable. Comparing values and HasValue together treats a missing value
            // as different from every value. Example: null against 0 gives equal values (both
            // default to 0), but HasValue differs, so the flag is true.
            var decimal1 = ObjectInSource.Retention;
            var decimal2 = ObjectInTarget.Retention;
            RetentionDifferent = decimal1.GetValueOrDefault() != decimal2.GetValueOrDefault() || decimal1.HasValue != decimal2.HasValue;
            CommentDifferent = ObjectInSource.Comment != ObjectInTarget.Comment;
            if (s == ComparisonStatus.Equal && (QueueTypeDifferent || MaxRetriesDifferent || RetryDelayDifferent || RetentionDifferent || CommentDifferent))
            {
                s = ComparisonStatus.Different;
            }
            // Called after the status is computed, so a queue table mismatch overrides an Equal
            // result.
            BothComparison(state, ref s);
            return s;
        }

        protected override void CompareSourceProperties(ComparisonState state)
        {
            QueueTableDifferent = true;
            QueueTypeDifferent = true;
            MaxRetriesDifferent = true;
            RetryDelayDifferent = true;
            RetentionDifferent = true;
            CommentDifferent = true;
        }

        protected override void CompareTargetProperties(ComparisonState state)
        {
            QueueTableDifferent = true;
            QueueTypeDifferent = true;
            MaxRetriesDifferent = true;
            RetryDelayDifferent = true;
            RetentionDifferent = true;
            CommentDifferent = true;
        }
    }
}
