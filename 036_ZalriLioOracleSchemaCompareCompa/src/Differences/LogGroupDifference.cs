using System;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.Utils;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
    /// <summary>
    /// Describes a difference in a log group
    /// </summary>
    [Difference(typeof(ILogGroup))]
    [ComparisonExclusion("Always")]
    public sealed class LogGroupDifference : ObjectDifference<ILogGroup>, IHasParentSchemaObjectDifference
    {
        internal LogGroupDifference(DatabaseComparison comparison, ILogGroup source, ILogGroup target)
            : base(comparison, source, target)
        {
        }

        #region IHasParentSchemaObjectDifference Members

        /// <summary>
        /// Gets the parent schema object of the current object that is different.
        /// </summary>
        public ISchemaObjectDifference GetParent()
        {
            // For a one-sided pair one of the objects is null, so the parent comes from whichever
            // side exists.
            return Comparison.GetDifference((ObjectInSource ?? ObjectInTarget).Parent);
        }
        #endregion

        private void BothComparison(ComparisonState state, ref ComparisonStatus s)
        {
            // The Always setting is compared only when both groups are system log groups; for any
            // other combination AlwaysDifferent keeps its previous value and cannot change the
            // status.
            if (ObjectInSource.LogGroupType == LogGroupType.User && ObjectInTarget.LogGroupType == LogGroupType.User)
            {
                // This can turn an Equal status into Different but never back, since s is only
                // ever set to Different here.
                AlwaysDifferent = ObjectInSource.Always != ObjectInTarget.Always;
                if (AlwaysDifferent)
                    s = ComparisonStatus.Different;
            }
        }

        #region Compare methods

        /// <summary>
        /// Gets a value indicating whether the log group types are different between the source and target databases.
        /// </summary>
        public bool LogGroupTypeDifferent { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the Always setting is different between the source and target databases.
        /// </summary>
        public bool AlwaysDifferent { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the log group columns are different between the source and target databases.
        /// </summary>
        public bool UserLogGroupColumnsDifferent { get; private set; }

        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            var s = ComparisonStatus.Equal;

            LogGroupTypeDifferent = ObjectInSource.LogGroupType != ObjectInTarget.LogGroupType;
            // Columns are compared as collections, so two groups with the same type but different
            // column lists are reported as different.
            UserLogGroupColumnsDifferent = !ObjectInSource.UserLogGroupColumns.CollectionsEqual(ObjectInTarget.UserLogGroupColumns);

            if (s == ComparisonStatus.Equal)
                if (LogGroupTypeDifferent || UserLogGroupColumnsDifferent)
                    s = ComparisonStatus.Different;

            // This runs after the type and column checks, so it can only add a difference to the
            // status they produced.
            BothComparison(state, ref s);
            return s;
        }

        /// <summary>
        /// AlwaysDifferent is not set for a one-sided pair; only the type and column flags are
        /// forced true.
        /// </summary>
        protected override void CompareSourceProperties(ComparisonState state)
        {
            LogGroupTypeDifferent = true;
            UserLogGroupColumnsDifferent = true;
        }

        protected override void CompareTargetProperties(ComparisonState state)
        {
            LogGroupTypeDifferent = true;
            UserLogGroupColumnsDifferent = true;
        }

        #endregion
    }
}
