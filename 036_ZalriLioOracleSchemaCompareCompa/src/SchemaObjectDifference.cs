/*
 * Adds an Include flag, exposes the typed source and target as ISchemaObject through
 * ISchemaObjectDifference, and brackets each comparison with started and finished notifications to
 * the owning DatabaseComparison.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
    public abstract class SchemaObjectDifference<T> : ObjectDifference<T>, ISchemaObjectDifference where T : ISchemaObject
    {
        internal SchemaObjectDifference(DatabaseComparison comparison, T source, T target) : base(comparison, source, target) {}

        public virtual bool Include { get; set; }

        ISchemaObject ISchemaObjectDifference.ObjectInSource { get { return ObjectInSource; } }
        ISchemaObject ISchemaObjectDifference.ObjectInTarget { get { return ObjectInTarget; } }

        /// <summary>
        /// The finished notification fires after the base has set the status, so listeners can read
        /// the result. An exception in base.Compare skips that notification.
        /// </summary>
        internal override void Compare(ComparisonState state)
        {
            Comparison.OnComparisonStarted(this);
            base.Compare(state);
            Comparison.OnComparisonFinished(this);
        }
    }
}
