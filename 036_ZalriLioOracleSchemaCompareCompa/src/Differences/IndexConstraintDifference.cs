/*
 * Compares one index-backed constraint (primary key or unique) between a source and a target
 * schema, sets a flag for each property that differs, and compares the constraint's backing index
 * through a nested IndexDifference. CompareProperties fills the flags and sets the status to
 * Different if any flag is set. It then calls BothComparison, which builds Index, chooses how
 * fully to compare it and passes its result through the same status variable. When a constraint
 * exists on one side only, every flag is set to true and Index is never built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
    /// <summary>
    /// The attributes name custom comparator methods for the Columns and DependencyIndexName
    /// properties; IsDependencyIndexNameDifferent below is one of them.
    /// </summary>
    [Difference(typeof(IIndexConstraint))]
    [ComparisonMethod("Columns", PropertyComparator.Custom, "IsColumnsDifferent")]
    [ComparisonMethod("DependencyIndexName", PropertyComparator.Custom, "IsDependencyIndexNameDifferent")]
    public sealed class IndexConstraintDifference : ConstraintDifferenceBase<IIndexConstraint>, IConstraintDifference, IDifference, IHasParentSchemaObjectDifference
    {
        internal IndexConstraintDifference(DatabaseComparison comparison, IIndexConstraint source, IIndexConstraint target)
            : base(comparison, source, target)
        {
        }

        /// <summary>
        /// Assigned only inside BothComparison, and only when either side is enabled and neither
        /// side is a primary key on a primary-key materialized view; otherwise it stays null.
        /// </summary>
        public IndexDifference Index { get; private set; }

        /// <summary>
        /// Example: "IDX_A" against "IDX_B" is a difference unless IgnoreObjectNames is on; two
        /// nulls compare equal.
        /// </summary>
        private static bool IsDependencyIndexNameDifferent(string indexNameA, string indexNameB, ComparisonState state)
        {
            return !state.Options[Option.IgnoreObjectNames] && indexNameA != indexNameB;
        }

        /// <summary>
        /// True only for a non-primary-key constraint with an index, on a table, where some index
        /// constraint of that table has an index with the same column set in a different order.
        /// </summary>
        private static bool CompareUniqueConstraintAndIndexSeparately(IIndexConstraint indexConstraint)
        {
            if (indexConstraint.PrimaryKey || indexConstraint.Index == null)
            {
                return false;
            }
            ITable table;
            if ((table = indexConstraint.Parent as ITable) == null)
            {
                return false;
            }
            return table.IndexConstraints.Any(thatConstraint => ThisConstraintWillUseExistingIndexFromThatConstraint(indexConstraint, thatConstraint));
        }

        /// <summary>
        /// Example: constraint columns [A,B] against index columns [B,A] gives true; [A,B] against
        /// [A,B] gives false, as does a constraint with no index.
        /// </summary>
        private static bool ThisConstraintWillUseExistingIndexFromThatConstraint(IIndexConstraint thisConstraint, IIndexConstraint thatConstraint)
        {
            if (thatConstraint.Index == null)
            {
                return false;
            }
            // Keeps only the column names and drops each column's sort order.
            List<string> list = thatConstraint.Index.Columns.Select<Tuple<ITableColumn, Order>, string>(x => x.Item1.Column).ToList();
            IList<string> columns = thisConstraint.Columns;
            if (SameColumns(columns, list))
            {
                return !Identical(columns, list);
            }

            return false;
        }

        /// <summary>
        /// Compares position by position and requires the two lengths to match, so order matters
        /// here but not in SameColumns.
        /// </summary>
        private static bool Identical(IEnumerable<string> columns, IList<string> list)
        {
            var i = 0;
            foreach (var c in columns)
            {
                if (i > list.Count)
                {
                    return false;
                }
                if (list[i] != c)
                {
                    return false;
                }
                i++;
            }
            return i == list.Count;
        }

        /// <summary>
        /// False whenever Index is null or this difference is not marked Different.
        /// </summary>
        internal bool IsNameDifferent
        {
            get
            {
                if (ComparisonStatus == ComparisonStatus.Different)
                {
                    return Index?.NameDifferent ?? false;
                }

                return false;
            }
        }

        /// <summary>
        /// A set test with a count check, so duplicates are not tallied: [A,A,B] against [A,B,B]
        /// has equal counts and mutual containment, and returns true.
        /// </summary>
        private static bool SameColumns(ICollection<string> columns1, ICollection<string> columns2)
        {
            return columns2.Count == columns1.Count && columns1.All(columns2.Contains) && columns2.All(columns1.Contains);
        }

        /// <summary>
        /// Exposes the typed constraints as IConstraint for the non-generic interface.
        /// </summary>
        IConstraint IConstraintDifference.ObjectInSource => ObjectInSource;

        IConstraint IConstraintDifference.ObjectInTarget => ObjectInTarget;

        private void BothComparison(ComparisonState state, ref ComparisonStatus s)
        {
            // If both sides are disabled, the index is skipped and only CompareNames runs.
            if (ObjectInSource.Enabled || ObjectInTarget.Enabled)
            {
                var materializedViewInSource = ObjectInSource?.Parent as ObjectModel.Interfaces.IMaterializedView;
                // True for a primary key whose parent is a materialized view with NotPrimary
                // false.
                var sourceIsFromPkMaterializedView = materializedViewInSource != null && ObjectInSource.PrimaryKey && !materializedViewInSource.NotPrimary;
                var materializedViewInTarget = ObjectInTarget?.Parent as ObjectModel.Interfaces.IMaterializedView;
                var targetIsFromPkMaterializedView = materializedViewInTarget != null && ObjectInTarget.PrimaryKey && !materializedViewInTarget.NotPrimary;
                if (sourceIsFromPkMaterializedView || targetIsFromPkMaterializedView) // skip Primary from materialized View
                    return;
                Index = new IndexDifference(Comparison, ObjectInSource.Index, ObjectInTarget.Index);
                // A side counts as a same-name pair when the constraint and its unique index share
                // a name and the constraint is not compared apart from its index.
                var hasSourceIndexWithSameName = ObjectInSource.Index != null && ObjectInSource.Name == ObjectInSource.Index?.Name && ObjectInSource.Index.Unique && !CompareUniqueConstraintAndIndexSeparately(ObjectInSource);
                var hasTargetIndexWithSameName = ObjectInTarget.Index != null && ObjectInTarget.Name == ObjectInTarget.Index?.Name && ObjectInTarget.Index.Unique && !CompareUniqueConstraintAndIndexSeparately(ObjectInTarget);
                // Full index comparison when either side is not a same-name pair or any storage
                // option is on; otherwise only the parallel setting is compared, unless
                // IgnoreParallel is set.
                if (!hasSourceIndexWithSameName || !hasTargetIndexWithSameName || state.Options.HasAnyStorageOption())
                {
                    Index.Compare(state);
                }
                else
                {
                    if (!state.Options[Option.IgnoreParallel] && ObjectInSource.Index != null && ObjectInTarget.Index != null)
                    {
                        Index.CompareParallel(state, ref s);
                    }
                }
                // Gives the index a definite status when the branch above left it Unknown.
                if (Index.ComparisonStatus == ComparisonStatus.Unknown)
                {
                    Index.SetEqualComparisonStatus(state);
                }
                // Index names are compared only if constraint names are not ignored, at least one
                // constraint name is not system-generated, and both sides have an index.
                if (!state.Options[Option.IgnoreConstraintNames] && (!ObjectInSource.SystemName || !ObjectInTarget.SystemName) && ObjectInSource.Index != null && ObjectInTarget.Index != null)
                {
                    Index.CompareNames(state);
                }
                Index.CompareVisible(state);
                Index.CompareUnusable();
                // Runs after every index check, so it sees the index's final state.
                Utils.SetParentComparisonStatus(Index, ref s);
            }
            // Runs even when both constraints are disabled.
            CompareNames(state.Options, ref s);
        }


        public bool DependencyIndexNameDifferent { get; private set; }

        public bool PrimaryKeyDifferent { get; private set; }

        public bool ColumnsDifferent { get; private set; }

        public bool EnabledDifferent { get; private set; }

        public bool DeferrableDifferent { get; private set; }

        public bool DeferredDifferent { get; private set; }

        public bool RelyDifferent { get; private set; }

        public bool ValidatedDifferent { get; private set; }

        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            // s starts Equal, so the check below always runs; BothComparison may then change s
            // through its ref parameter.
            var s = ComparisonStatus.Equal;
            
            DependencyIndexNameDifferent = IsDependencyIndexNameDifferent(ObjectInSource.DependencyIndexName, ObjectInTarget.DependencyIndexName, state);
            PrimaryKeyDifferent = ObjectInSource.PrimaryKey != ObjectInTarget.PrimaryKey;
            ColumnsDifferent = IsColumnsDifferent(ObjectInSource.Columns, ObjectInTarget.Columns, state);
            EnabledDifferent = ObjectInSource.Enabled != ObjectInTarget.Enabled;
            DeferrableDifferent = ObjectInSource.Deferrable != ObjectInTarget.Deferrable;
            DeferredDifferent = ObjectInSource.Deferred != ObjectInTarget.Deferred;
            RelyDifferent = ObjectInSource.Rely != ObjectInTarget.Rely;
            ValidatedDifferent = ObjectInSource.Validated != ObjectInTarget.Validated;

            if (s == ComparisonStatus.Equal)
            {
                // Example: only Rely differing is enough to mark the constraint Different.
                if (DependencyIndexNameDifferent || PrimaryKeyDifferent || ColumnsDifferent || EnabledDifferent || DeferrableDifferent || DeferredDifferent || RelyDifferent || ValidatedDifferent)
                {
                    s = ComparisonStatus.Different;
                }
            }

            // Runs after the flags are set, so the index result is applied on top of the property
            // result.
            BothComparison(state, ref s);

            return s;
        }

        /// <summary>
        /// The constraint exists only in the source, so every property counts as different and
        /// Index stays null.
        /// </summary>
        protected override void CompareSourceProperties(ComparisonState state)
        {
            DependencyIndexNameDifferent = true;
            PrimaryKeyDifferent = true;
            ColumnsDifferent = true;
            EnabledDifferent = true;
            DeferrableDifferent = true;
            DeferredDifferent = true;
            RelyDifferent = true;
            ValidatedDifferent = true;
        }

        /// <summary>
        /// Mirrors CompareSourceProperties for a constraint that exists only in the target.
        /// </summary>
        protected override void CompareTargetProperties(ComparisonState state)
        {
            DependencyIndexNameDifferent = true;
            PrimaryKeyDifferent = true;
            ColumnsDifferent = true;
            EnabledDifferent = true;
            DeferrableDifferent = true;
            DeferredDifferent = true;
            RelyDifferent = true;
            ValidatedDifferent = true;
        }

    }
}
