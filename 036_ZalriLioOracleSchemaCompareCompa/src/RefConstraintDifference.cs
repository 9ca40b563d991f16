/*
 * Records which attributes of a reference constraint differ between a source and a target object,
 * with one boolean flag per attribute. CompareProperties reads both objects and sets the flags for
 * WithRowId, IsScoped, scoped-table schema and scoped-table name, then returns Different if any
 * flag is set and Equal otherwise. CompareSourceProperties and CompareTargetProperties read
 * neither object and set every flag to true. The flags keep the values from the last call so
 * callers can see which attributes changed.
 */
namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
	using System;
	
	using ZalriLio.Oracle.SchemaCompare.ObjectModel;
		
	/// <summary>
	/// Represents difference between two <see cref="IRefConstraint"/> objects.
	/// </summary>
	[DifferenceAttribute(typeof(IRefConstraint))]
	[ComparisonMethodAttribute("ScopedTableSchema", PropertyComparator.Schema)]
	public sealed class RefConstraintDifference : ObjectDifference<IRefConstraint>
	{		
		/// <summary>
		/// creates instance of <see cref="RefConstraintDifference"/>
		/// </summary>
		/// <param name="comparison">Comparison session</param>
		/// <param name="source">Instance in source model</param>
		/// <param name="target">Instance in  target model</param>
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
            ComparisonStatus result = ComparisonStatus.Equal;
            WithRowIdDifferent = ObjectInSource.WithRowId != ObjectInTarget.WithRowId;
            IsScopedDifferent = ObjectInSource.IsScoped != ObjectInTarget.IsScoped;
            // Schema names are not compared with plain inequality: Utils.SchemasDiffer receives
            // the comparison session along with both schema names and decides whether they differ.
            ScopedTableSchemaDifferent = Utils.SchemasDiffer(Comparison, ObjectInSource.ScopedTableSchema, ObjectInTarget.ScopedTableSchema);
            ScopedTableNameDifferent = ObjectInSource.ScopedTableName != ObjectInTarget.ScopedTableName;
            if (result == ComparisonStatus.Equal)
            {
                // One flag is enough to give Different, for example when WithRowId, IsScoped and
                // the schema match but the scoped table names differ.
                if (WithRowIdDifferent || IsScopedDifferent || ScopedTableSchemaDifferent || ScopedTableNameDifferent)
                {
                    result = ComparisonStatus.Different;
                }
            }
            return result;
        }


        protected override void CompareSourceProperties(ComparisonState state)
        {
            // The objects' values are not read here, and all four flags become true so that every
            // attribute reports as changed.
            WithRowIdDifferent = IsScopedDifferent = ScopedTableSchemaDifferent = ScopedTableNameDifferent = true;
        }

        protected override void CompareTargetProperties(ComparisonState state)
        {
            WithRowIdDifferent = IsScopedDifferent = ScopedTableSchemaDifferent = ScopedTableNameDifferent = true;
        }
	}
}
