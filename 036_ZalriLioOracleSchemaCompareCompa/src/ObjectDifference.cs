/*
 * Compares one model object that may be present in the source, the target, or both. Compare first
 * resets the status and then sets it from which sides are present. Subclasses supply the property
 * checks for each case.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
    public abstract class ObjectDifference<T> : DifferenceBase<T>
    {
        protected abstract ComparisonStatus CompareProperties(ComparisonState state);
        protected abstract void CompareSourceProperties(ComparisonState state);
        protected abstract void CompareTargetProperties(ComparisonState state);

        internal ObjectDifference(DatabaseComparison comparison, T source, T target)
            : base(comparison, source, target)

        {
        }

        /// <summary>
        /// If both sides are null the result is Equal and no hook runs. If only one side is
        /// present, OnlyInSource or OnlyInTarget is set before the one-sided hook runs, so that
        /// hook already sees the status. If both are present, the status is whatever
        /// CompareProperties returns.
        /// </summary>
        internal override void Compare(ComparisonState state)
        {
            ComparisonStatus = ComparisonStatus.Unknown;

            if (ObjectInSource == null && ObjectInTarget == null)
                ComparisonStatus = ComparisonStatus.Equal;
            else if (ObjectInTarget == null)
            {
                ComparisonStatus = ComparisonStatus.OnlyInSource;
                CompareSourceProperties(state);
            }
            else if (ObjectInSource == null)
            {
                ComparisonStatus = ComparisonStatus.OnlyInTarget;
                CompareTargetProperties(state);
            }
            else
                ComparisonStatus = CompareProperties(state);
        }
    }
}
