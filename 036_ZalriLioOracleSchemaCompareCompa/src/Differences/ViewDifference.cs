using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
	[Difference(typeof(IView))]
	[ComparisonExclusion("Columns")]
	[ComparisonExclusion("Comment")]
	[ComparisonMethod("Query",PropertyComparator.Sql)]
	[ComparisonKey("IndexConstraints", "GetIndexConstraintKey", "GetIndexConstraintRatedMatch")]
	[ComparisonKey("ForeignKeyConstraints", "GetForeignKeyConstraintKey", "GetForeignKeyConstraintRatedMatch")]
	[Obfuscation(Exclude = false)]
	public sealed class ViewDifference : TableObjectDifference<IView>
	{
		internal ViewDifference(DatabaseComparison comparison, IView source, IView target)
			: base(comparison, source, target)
		{
		}

		/// <summary>
		/// Are the column aliases (comment and name) different?
		/// </summary>
		public bool ColumnAliasesDifferent { get; private set; }

		private void ColumnComparison(ref ComparisonStatus s)
		{
			// If both views use a view type, their columns are defined by the type, not by the view
			// definition, so do not compare columns, because that may cause a re-creation of the view
			// without a reason

			if (!string.IsNullOrEmpty(ObjectInSource.Type) && !string.IsNullOrEmpty(ObjectInTarget.Type))
			{
				// Both views take their columns from a type, so column count, hidden-column and
				// name checks are all skipped and ColumnAliasesDifferent stays false.
				return;
			}

			// Hidden columns in the source must have a column of the same name in the target,
			// and visible columns are compared by name in order.
			if (ObjectInSource.Columns.Count != ObjectInTarget.Columns.Count)
			{
				// if the two don't have the same number of columns, they're different
				ColumnAliasesDifferent = true;
				s = ComparisonStatus.Different;
				return;
			}

			// compare the hidden columns
			var differentAliases =
				from a
				in ObjectInSource.Columns.GroupJoin(
					ObjectInTarget.Columns,
					a => a.Name,
					b => b.Name,
					(a, g) =>
						new { a, g }
					)
				where
					a.a.Hidden
					&& !a.g.Any()					
				select 0;

			// Zip stops at the shorter sequence, so with equal totals but different hidden counts
			// only the leading visible columns are compared by position. For example, visible
			// columns (A, B) against (A, C) mark the aliases different.
			var differentNames = ObjectInSource.Columns.Where(c => !c.Hidden).Zip(ObjectInTarget.Columns.Where(c => !c.Hidden), (a, b) => a.Name != b.Name).Where(x => x);

			if (differentAliases.Any() || differentNames.Any())
			{
				ColumnAliasesDifferent = true;
				s = ComparisonStatus.Different;
			}
		}

		private void BothComparison(ComparisonState state, ref ComparisonStatus s)
		{
			ColumnComparison(ref s);

			// A comment difference is always recorded for output, but it only makes the view
			// Different when comments are not ignored.
			if (ObjectInSource.Comment != ObjectInTarget.Comment)
			{
				CommentDifferent = true;
				if (!state.Options[Option.IgnoreObjectComments])
				{
					s = ComparisonStatus.Different;
				}
			}

			// compare Columns
			Utils.CompareCollections(
				ObjectInSource.Columns,
				ObjectInTarget.Columns,
				Columns,
				(o1, o2) => new ColumnDifference(Comparison, o1, o2),
				state);

			// Column comment differences reach the view's status here because the column
			// collection is compared outside CompareProperties' own checks.
			if (Columns.Any(c => c.CommentDifferent) && !state.Options[Option.IgnoreObjectComments])
				s = ComparisonStatus.Different;
		}

		private void SourceComparison(ComparisonState state)
		{
			// compare Columns only in a
			Utils.CompareOnlyInOneCollection(
				ObjectInSource.Columns,
				Columns,
				obj => new ColumnDifference(Comparison, obj, null),
				state);
		}

		// compare an object only in target
		private void TargetComparison(ComparisonState state)
		{
			// compare Columns only in b
			Utils.CompareOnlyInOneCollection(
				ObjectInTarget.Columns,
				Columns,
				obj => new ColumnDifference(Comparison, null, obj),
				state);
		}

		/// <summary>
		/// Does the view's query differ?
		/// </summary>
		public bool QueryDifferent { get; private set; }

		/// <summary>
		/// difference report for sub query restriction 
		/// </summary>
		public ViewConstraintDifference SubQueryRestriction { get; private set; }

		/// <summary>
		/// Does the view's bequeath value differ?
		/// </summary>
		public bool BequeathDifferent { get; private set; }

		/// <summary>
		/// Does the view's editoning value differ?
		/// </summary>
		public bool EditioningDifferent { get; private set; }

		public bool ObjectIdentifierDifferent { get; private set; }

		public bool TypeDifferent { get; private set; }

		public bool SuperViewNameDifferent { get; private set; }

		public List<IndexConstraintDifference> IndexConstraints { get; private set; }
		/// <summary>
		/// Oracle ForeignKeyConstraint differences 
		/// </summary>
		public List<ForeignKeyConstraintDifference> ForeignKeyConstraints { get; private set; }
		/// <summary>
		/// Oracle CheckConstraint differences 
		/// </summary>
		public List<CheckConstraintDifference> CheckConstraints { get; private set; }

		/// <summary>
		/// Oracle Column differences 
		/// </summary>
		public List<ColumnDifference> Columns { get; private set; }

		/// <summary>
		/// Does the view's comment differ?
		/// </summary>
		public bool CommentDifferent { get; private set; }


		public bool EditionableDifferent { get; private set; }


		protected override ComparisonStatus CompareProperties(ComparisonState state)
		{
			var monoStatus = ComparisonStatus.Equal;
			SubQueryRestriction = new ViewConstraintDifference(Comparison, ObjectInSource.SubQueryRestriction, ObjectInTarget.SubQueryRestriction);
			IndexConstraints = new List<IndexConstraintDifference>();
			ForeignKeyConstraints = new List<ForeignKeyConstraintDifference>();
			CheckConstraints = new List<CheckConstraintDifference>();
			Columns = new List<ColumnDifference>();



			// let's compare every property that could differ.  This includes non-structural
			// bits such as comments that might not end up qualifying this object for
			// difference status - we always want to output this data if we could be
			// returning a ComparisonStatus.Different
			QueryDifferent = SqlComparator.PlsqlDifferent(ObjectInSource.Query, ObjectInTarget.Query, Comparison.OwnerMapping, state);
			// The subquery restriction is compared as a child difference, and its status feeds
			// monoStatus before the flag checks below run.
			SubQueryRestriction.Compare(state);
			Utils.SetParentComparisonStatus(SubQueryRestriction, ref monoStatus);
			BequeathDifferent = ObjectInSource.Bequeath != ObjectInTarget.Bequeath;
			EditioningDifferent = ObjectInSource.Editioning != ObjectInTarget.Editioning;
			ObjectIdentifierDifferent = ObjectInSource.ObjectIdentifier != ObjectInTarget.ObjectIdentifier;
			TypeDifferent = ObjectInSource.Type != ObjectInTarget.Type;
			SuperViewNameDifferent = ObjectInSource.SuperViewName != ObjectInTarget.SuperViewName;
			// Index and foreign key constraints are matched through the key and rated-match
			// methods named in the ComparisonKey attributes. Check constraints use the default
			// matching.
			Utils.SetParentComparisonStatus(Utils.CompareCollections(ObjectInSource.IndexConstraints, ObjectInTarget.IndexConstraints, IndexConstraints, (o1, o2) => new IndexConstraintDifference(Comparison, o1, o2), GetIndexConstraintKey, GetIndexConstraintRatedMatch, state), ref monoStatus);
			Utils.SetParentComparisonStatus(Utils.CompareCollections(ObjectInSource.ForeignKeyConstraints, ObjectInTarget.ForeignKeyConstraints, ForeignKeyConstraints, (o1, o2) => new ForeignKeyConstraintDifference(Comparison, o1, o2), GetForeignKeyConstraintKey, GetForeignKeyConstraintRatedMatch, state), ref monoStatus);
			Utils.SetParentComparisonStatus(Utils.CompareCollections(ObjectInSource.CheckConstraints, ObjectInTarget.CheckConstraints, CheckConstraints, (o1, o2) => new CheckConstraintDifference(Comparison, o1, o2), state), ref monoStatus);
			EditionableDifferent = ObjectInSource.Editionable != ObjectInTarget.Editionable;

			// The flag checks only raise Equal to Different. A status already set by a child
			// comparison is left as it is.
			if (monoStatus == ComparisonStatus.Equal)
			{
				if (
					QueryDifferent
					|| BequeathDifferent
					|| EditioningDifferent
					|| ObjectIdentifierDifferent
					|| TypeDifferent
					|| SuperViewNameDifferent
					|| EditionableDifferent
					)
				{
					monoStatus = ComparisonStatus.Different;
				}
			}


			// This must run last because it can set Different even when every earlier check left
			// the status Equal.
			BothComparison(state, ref monoStatus);

			return monoStatus;
		}

		protected override void CompareSourceProperties(ComparisonState state)
		{
			QueryDifferent = true;
			// When only one side exists, the missing side is passed as null, so the child
			// difference records a one-sided status.
			SubQueryRestriction = new ViewConstraintDifference(Comparison, ObjectInSource.SubQueryRestriction, null);
			SubQueryRestriction.Compare(state);
			BequeathDifferent = true;
			EditioningDifferent = true;
			ObjectIdentifierDifferent = true;
			TypeDifferent = true;
			SuperViewNameDifferent = true;

			IndexConstraints = new List<IndexConstraintDifference>();
			Utils.CompareOnlyInOneCollection(
				ObjectInSource.IndexConstraints,
				IndexConstraints,
				(obj) => new IndexConstraintDifference(Comparison, obj, null),
				state);

			ForeignKeyConstraints = new List<ForeignKeyConstraintDifference>();
			Utils.CompareOnlyInOneCollection(
				ObjectInSource.ForeignKeyConstraints,
				ForeignKeyConstraints,
				(obj) => new ForeignKeyConstraintDifference(Comparison, obj, null),
				state);

			CheckConstraints = new List<CheckConstraintDifference>();
			Utils.CompareOnlyInOneCollection(
				ObjectInSource.CheckConstraints,
				CheckConstraints,
				(obj) => new CheckConstraintDifference(Comparison, obj, null),
				state);

			// Columns is created empty here, before SourceComparison fills it with source-only
			// column differences.
			Columns = new List<ColumnDifference>();

			EditionableDifferent = true;
			SourceComparison(state);
		}

		// compare an object only in target
		protected override void CompareTargetProperties(ComparisonState state)
		{
			QueryDifferent = true;
			SubQueryRestriction = new ViewConstraintDifference(Comparison, null, ObjectInTarget.SubQueryRestriction);
			SubQueryRestriction.Compare(state);
			BequeathDifferent = true;
			EditioningDifferent = true;
			ObjectIdentifierDifferent = true;
			TypeDifferent = true;
			SuperViewNameDifferent = true;

			IndexConstraints = new List<IndexConstraintDifference>();
			Utils.CompareOnlyInOneCollection(
				ObjectInTarget.IndexConstraints,
				IndexConstraints,
				(obj) => new IndexConstraintDifference(Comparison, null, obj),
				state);

			ForeignKeyConstraints = new List<ForeignKeyConstraintDifference>();
			Utils.CompareOnlyInOneCollection(
				ObjectInTarget.ForeignKeyConstraints,
				ForeignKeyConstraints,
				(obj) => new ForeignKeyConstraintDifference(Comparison, null, obj),
				state);

			CheckConstraints = new List<CheckConstraintDifference>();
			Utils.CompareOnlyInOneCollection(
				ObjectInTarget.CheckConstraints,
				CheckConstraints,
				(obj) => new CheckConstraintDifference(Comparison, null, obj),
				state);

			// Columns is created empty here, before TargetComparison fills it with target-only
			// column differences.
			Columns = new List<ColumnDifference>();

			EditionableDifferent = true;
			// compare Columns only in b
			TargetComparison(state);
		}
	}

}
