/*
 * Compares two foreign-key constraints. The referenced index, delete action, column pairs, and the
 * enabled, deferrable, deferred, rely and validated states each get a flag, and any set flag makes
 * the result Different. Referenced indexes and column pairs go through the custom comparers named
 * in the ComparisonMethod attributes, with column names matched through table column mappings
 * taken from the comparison. After the flags are folded in, CompareNames from the base class
 * receives the result by reference. The source-only and target-only hooks set every flag true.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
	[Difference(typeof (IForeignKeyConstraint))]
	[ComparisonMethod("ReferencedIndex", PropertyComparator.Custom, "IsReferencedIndexDifferent")]
	[ComparisonMethod("Columns", PropertyComparator.Custom, "IsJoinedColumnsDifferent")]
	public sealed class ForeignKeyConstraintDifference : ConstraintDifferenceBase<IForeignKeyConstraint>,
		IConstraintDifference
	{
		internal ForeignKeyConstraintDifference(DatabaseComparison comparison, IForeignKeyConstraint source,
			IForeignKeyConstraint target) : base(comparison, source, target)
		{
		}

		#region Comparators

		/// <summary>
		/// Compares the tables that own the referenced indexes, by schema through
		/// Utils.SchemasDiffer and by name; the indexes' own names play no part. Two missing
		/// indexes are equal, and exactly one missing is a difference.
		/// </summary>
		private bool IsReferencedIndexDifferent(IIndexConstraint a, IIndexConstraint b, ComparisonState state)
		{
			if (a == null && b == null) return false;
			if (a == null || b == null) return true;
			return Utils.SchemasDiffer(Comparison, a.Parent.Schema, b.Parent.Schema) || a.Parent.Name != b.Parent.Name;
		}

		/// <summary>
		/// Exposes both constraints as IConstraint for callers that work through
		/// IConstraintDifference.
		/// </summary>
		IConstraint IConstraintDifference.ObjectInSource
		{
			get { return ObjectInSource; }
		}

		IConstraint IConstraintDifference.ObjectInTarget
		{
			get { return ObjectInTarget; }
		}

		/// <summary>
		/// Each pair holds a referencing column as Key and a referenced column as Value. Two pairs
		/// match only when both halves match, each under its own table's mapping.
		/// </summary>
		private bool IsJoinedColumnsDifferent(IList<KeyValuePair<string, string>> a,
			IList<KeyValuePair<string, string>> b, ComparisonState state)
		{
			if (a == null && b == null) return false;
			if (a == null || b == null) return true;
			// Both mappings come from the source object's tables and are applied to both sides;
			// without a referenced index on the source, referenced names are compared as they stand.
			var referencedMapping = ObjectInSource.ReferencedIndex == null ? new Dictionary<string, string>()
				: Comparison.TableColumnMapping(ObjectInSource.ReferencedIndex.Parent);
			var referencingMapping = Comparison.TableColumnMapping(ObjectInSource.Parent);
			return !Utils.CollectionsEqual(a, b,
				(x, y) => IsJoinedColumnEqual(x, referencingMapping, y, referencedMapping, state));
		}

		private bool IsJoinedColumnEqual(KeyValuePair<string, string> a, IDictionary<string, string> referencingMapping,
			KeyValuePair<string, string> b, IDictionary<string, string> referencedMapping, ComparisonState state)
		{
			return IsTableColumnEqual(a.Key, b.Key, referencingMapping, state) &&
				   IsTableColumnEqual(a.Value, b.Value, referencedMapping, state);
		}

		#endregion

		#region Comparision Methods

		/// <summary>
		/// Runs after the property flags have been folded into s, so the name check receives the
		/// status those flags produced.
		/// </summary>
		private void BothComparison(ComparisonState state, ref ComparisonStatus s)
		{
			CompareNames(state.Options, ref s);
		}

		#endregion

		#region Properties

		public bool ReferencedIndexDifferent { get; private set; }
		public bool OnDeleteActionDifferent { get; private set; }
		public bool ColumnsDifferent { get; private set; }
		public bool EnabledDifferent { get; private set; }
		public bool DeferrableDifferent { get; private set; }
		public bool DeferredDifferent { get; private set; }
		public bool RelyDifferent { get; private set; }
		public bool ValidatedDifferent { get; private set; }

		#endregion

		#region ISchemaObjectDifference implementation

		protected override ComparisonStatus CompareProperties(ComparisonState state)
		{
			var result = ComparisonStatus.Equal;

			ReferencedIndexDifferent = IsReferencedIndexDifferent(ObjectInSource.ReferencedIndex,
				ObjectInTarget.ReferencedIndex, state);
			OnDeleteActionDifferent = ObjectInSource.OnDeleteAction != ObjectInTarget.OnDeleteAction;
			ColumnsDifferent = IsJoinedColumnsDifferent(ObjectInSource.Columns, ObjectInTarget.Columns, state);
			EnabledDifferent = ObjectInSource.Enabled != ObjectInTarget.Enabled;
			DeferrableDifferent = ObjectInSource.Deferrable != ObjectInTarget.Deferrable;
			DeferredDifferent = ObjectInSource.Deferred != ObjectInTarget.Deferred;
			RelyDifferent = ObjectInSource.Rely != ObjectInTarget.Rely;
			ValidatedDifferent = ObjectInSource.Validated != ObjectInTarget.Validated;

			// Any one of the eight flags makes the result Different before the name comparison
			// runs.
			if (result == ComparisonStatus.Equal)
				if (ReferencedIndexDifferent || OnDeleteActionDifferent || ColumnsDifferent || EnabledDifferent ||
					DeferrableDifferent ||
					DeferredDifferent || RelyDifferent || ValidatedDifferent)
					result = ComparisonStatus.Different;
			BothComparison(state, ref result);

			return result;
		}

		protected override void CompareSourceProperties(ComparisonState state)
		{
			// Marks every property as different, so a one-sided constraint shows all properties as
			// changed.
			ReferencedIndexDifferent = true;
			OnDeleteActionDifferent = true;
			ColumnsDifferent = true;
			EnabledDifferent = true;
			DeferrableDifferent = true;
			DeferredDifferent = true;
			RelyDifferent = true;
			ValidatedDifferent = true;
		}

		protected override void CompareTargetProperties(ComparisonState state)
		{
			ReferencedIndexDifferent = true;
			OnDeleteActionDifferent = true;
			ColumnsDifferent = true;
			EnabledDifferent = true;
			DeferrableDifferent = true;
			DeferredDifferent = true;
			RelyDifferent = true;
			ValidatedDifferent = true;
		}

		#endregion
	}
}
