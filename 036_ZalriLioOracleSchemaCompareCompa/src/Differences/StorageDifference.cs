/*
 * Requires both storage objects before comparing. Compare throws InvalidOperationException when
 * either side is null; otherwise it stores the subclass's CompareProperties result as
 * ComparisonStatus, so subclasses never handle a missing side.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
    public abstract class StorageDifference<T> : DifferenceBase<T>
        where T : class
    {
        internal StorageDifference(DatabaseComparison comparison, T source, T target)
            : base(comparison, source, target)
        {
        }

        /// <summary>
        /// Sealed, so no derived type can skip these checks.
        /// </summary>
        internal sealed override void Compare(ComparisonState state)
        {
            if (ObjectInSource == null)
                throw new System.InvalidOperationException("ObjectInSource should not be null");
            if (ObjectInTarget == null)
                throw new System.InvalidOperationException("ObjectInTarget should not be null");

            ComparisonStatus = CompareProperties(state);
        }

        protected abstract ComparisonStatus CompareProperties(ComparisonState state);
    }
}
