/*
 * Compares two queue tables: a nested segment-storage comparison plus ten scalar settings. A fresh
 * SegmentStorageDifference is built and compared on each call, and its status is folded into the
 * result before the scalar flags are checked. The final check can only raise Equal to Different.
 * For a table on one side only, Storage is built with null for the missing side and every flag is
 * set.
 */
using System;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
    [Difference(typeof (IQueueTable))]
    public sealed class QueueTableDifference : SchemaObjectDifference<IQueueTable>
    {

        internal QueueTableDifference(DatabaseComparison comparison, IQueueTable source, IQueueTable target)
            : base(comparison, source, target)
        {
        }

        public bool PayloadTypeNameDifferent { get; private set; }

        /// <summary>
        /// Holds the nested storage comparison. Its contents depend on which of the three
        /// comparison methods ran last.
        /// </summary>
        public SegmentStorageDifference Storage { get; private set; }

        public bool SortKey1Different { get; private set; }

        public bool SortKey2Different { get; private set; }

        public bool MultipleConsumersDifferent { get; private set; }

        public bool TransactionalGroupingDifferent { get; private set; }

        public bool CommentDifferent { get; private set; }

        public bool PrimaryInstanceDifferent { get; private set; }

        public bool SecondaryInstanceDifferent { get; private set; }

        public bool CompatibleStringDifferent { get; private set; }

        public bool SecureDifferent { get; private set; }

        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            ComparisonStatus return1 = ComparisonStatus.Equal;

            // Rebuilt on every comparison, so a result from an earlier run is never reused.
            Storage = new SegmentStorageDifference(this.Comparison, ObjectInSource.Storage, ObjectInTarget.Storage);

            PayloadTypeNameDifferent = ObjectInSource.PayloadTypeName != ObjectInTarget.PayloadTypeName;
            // Compare has to run before the status fold below, which reads the result of this
            // call.
            Storage.Compare(state);
            // A non-Equal storage status is carried into return1. The check at the end keeps it,
            // because that check only acts on Equal.
            Utils.SetParentComparisonStatus(Storage, ref return1);
            SortKey1Different = ObjectInSource.SortKey1 != ObjectInTarget.SortKey1;
            SortKey2Different = ObjectInSource.SortKey2 != ObjectInTarget.SortKey2;
            MultipleConsumersDifferent = ObjectInSource.MultipleConsumers != ObjectInTarget.MultipleConsumers;
            TransactionalGroupingDifferent = ObjectInSource.TransactionalGrouping != ObjectInTarget.TransactionalGrouping;
            CommentDifferent = ObjectInSource.Comment != ObjectInTarget.Comment;
            PrimaryInstanceDifferent = ObjectInSource.PrimaryInstance != ObjectInTarget.PrimaryInstance;
            SecondaryInstanceDifferent = ObjectInSource.SecondaryInstance != ObjectInTarget.SecondaryInstance;
            CompatibleStringDifferent = ObjectInSource.CompatibleString != ObjectInTarget.CompatibleString;
            SecureDifferent = ObjectInSource.Secure != ObjectInTarget.Secure;


            // Example: storage Equal and only SortKey2 differing gives Different. If storage
            // already made return1 something other than Equal, that value is returned unchanged.
            if (return1 == ComparisonStatus.Equal && (PayloadTypeNameDifferent || SortKey1Different || SortKey2Different || MultipleConsumersDifferent || TransactionalGroupingDifferent || CommentDifferent || PrimaryInstanceDifferent || SecondaryInstanceDifferent || CompatibleStringDifferent || SecureDifferent))
            {
                return1 = ComparisonStatus.Different;
            }

            return return1;
        }

        protected override void CompareSourceProperties(ComparisonState state)
        {
            PayloadTypeNameDifferent = true;
            // The target side is passed as null, and Compare is not called here, so only the
            // construction of the storage difference runs.
            Storage = new SegmentStorageDifference(this.Comparison, ObjectInSource.Storage, null);
            SortKey1Different = true;
            SortKey2Different = true;
            MultipleConsumersDifferent = true;
            TransactionalGroupingDifferent = true;
            CommentDifferent = true;
            PrimaryInstanceDifferent = true;
            SecondaryInstanceDifferent = true;
            CompatibleStringDifferent = true;
            SecureDifferent = true;
        }

        protected override void CompareTargetProperties(ComparisonState state)
        {
            PayloadTypeNameDifferent = true;
            Storage = new SegmentStorageDifference(this.Comparison, null, ObjectInTarget.Storage);
            SortKey1Different = true;
            SortKey2Different = true;
            MultipleConsumersDifferent = true;
            TransactionalGroupingDifferent = true;
            CommentDifferent = true;
            PrimaryInstanceDifferent = true;
            SecondaryInstanceDifferent = true;
            CompatibleStringDifferent = true;
            SecureDifferent = true;
        }
    }
}
