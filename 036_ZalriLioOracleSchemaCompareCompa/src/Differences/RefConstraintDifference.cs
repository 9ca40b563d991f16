/*
 * Records which reference-constraint settings differ between a source and a target object: the
 * row-id option, whether it is scoped, and the scoped table's schema and name. CompareProperties
 * fills four flags when both sides exist and returns Different if any flag is set. The source-only
 * and target-only hooks set every flag true without reading either object.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
    [Difference(typeof(IRefConstraint))]
    [ComparisonMethod("ScopedTableSchema", PropertyComparator.Schema)]
    public sealed class RefConstraintDifference : ObjectDifference<IRefConstraint>
    {
        internal RefConstraintDifference(DatabaseComparison comparison, IRefConstraint source, IRefConstraint target)
            : base(comparison, source, target)
        {
        }

        public bool WithRowIdDifferent { get; private set; }
        public bool IsScopedDifferent { get; private set; }
        public bool ScopedTableSchemaDifferent { get; private set; }
        public bool ScopedTableNameDifferent { get; private set; }

        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            ComparisonStatus s = ComparisonStatus.Equal;
            WithRowIdDifferent = ObjectInSource.WithRowId != ObjectInTarget.WithRowId;
            IsScopedDifferent = ObjectInSource.IsScoped != ObjectInTarget.IsScoped;
            // Unlike the other three, the schema goes through Utils.SchemasDiffer with the
            // comparison rather than plain inequality, matching the Schema comparator the class
            // attribute names for ScopedTableSchema.
            ScopedTableSchemaDifferent = Utils.SchemasDiffer(Comparison, ObjectInSource.ScopedTableSchema, ObjectInTarget.ScopedTableSchema);
            ScopedTableNameDifferent = ObjectInSource.ScopedTableName != ObjectInTarget.ScopedTableName;

            // All four flags are assigned before this test, so each one can be read afterward even
            // when an earlier one already makes the result Different. For example, WithRowId true
            // against false yields Different.
            return WithRowIdDifferent || IsScopedDifferent || ScopedTableSchemaDifferent || ScopedTableNameDifferent ? ComparisonStatus.Different : s;
        }

        protected override void CompareSourceProperties(ComparisonState state)
        {
            WithRowIdDifferent = true;
            IsScopedDifferent = true;
            ScopedTableSchemaDifferent = true;
            ScopedTableNameDifferent = true;
        }

        protected override void CompareTargetProperties(ComparisonState state)
        {
            WithRowIdDifferent = true;
            IsScopedDifferent = true;
            ScopedTableSchemaDifferent = true;
            ScopedTableNameDifferent = true;
        }
    }
}
