/*
 * Compares one Oracle check constraint between a source and a target schema and records which of
 * its properties differ. CompareProperties sets the columns, enabled, deferrable, deferred, rely
 * and validated flags and folds them into a status. It then passes that status by reference to
 * BothComparison, which adds the name and expression checks. CompareSourceProperties and
 * CompareTargetProperties instead mark those six flags as different without reading any values.
 */
using System;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
    [Difference(typeof(ICheckConstraint))]
    [ComparisonMethod("Expression", PropertyComparator.SqlColumn)]
    [ComparisonMethod("Columns", PropertyComparator.Custom, "IsColumnsDifferentEquivalent")]
    [ComparisonExclusion("Expression")]
    public sealed class CheckConstraintDifference : ConstraintDifferenceBase<ICheckConstraint>, IConstraintDifference
    {
        internal CheckConstraintDifference(DatabaseComparison comparison, ICheckConstraint source, ICheckConstraint target)
            : base(comparison, source, target)
        {
        }

        /// <summary>
        /// These explicit interface members expose the typed source and target constraints as plain
        /// IConstraint to code that works through IConstraintDifference.
        /// </summary>
        IConstraint IConstraintDifference.ObjectInSource { get { return ObjectInSource; } }

        IConstraint IConstraintDifference.ObjectInTarget { get { return ObjectInTarget; } }

        /// <summary>
        /// Both expression strings start as each constraint's own text and may be swapped below;
        /// the code here only ever moves the status to Different.
        /// </summary>
        private void BothComparison(ComparisonState state, ref ComparisonStatus s)
        {
            CompareNames(state.Options, ref s);
            // comparing expression
            string expressionInSource = ObjectInSource.Expression,
                expressionInTarget = ObjectInTarget.Expression;

            // Checks for a check constraint on the source parent whose expression matches this one
            // after the literal upper-case text IS NOT NULL and all double quotes are removed,
            // compared case-insensitively in the current culture. If one exists,
            // SqlColumnDifferent alone decides the expression result.
            if (ObjectInSource.Parent.CheckConstraints.Any(x => string.Equals(x.Expression.Replace("IS NOT NULL", "").Replace("\"", string.Empty), ObjectInSource.Expression.Replace("IS NOT NULL", "").Replace("\"", string.Empty), StringComparison.CurrentCultureIgnoreCase)))
            {
                // Only when both sides are not-null constraints with differing raw text, each
                // expression is replaced by a sibling constraint on its own parent that matches it
                // ignoring quotes and case; if several match, the last one wins.
                if (ObjectInSource.IsNotNull && ObjectInTarget.IsNotNull && expressionInSource != expressionInTarget)
                {
                    foreach (ICheckConstraint constraint in ObjectInSource.Parent.CheckConstraints)
                    {
                        if (string.Equals(constraint.Expression.Replace("\"", ""), ObjectInSource.Expression.Replace("\"", ""), StringComparison.CurrentCultureIgnoreCase))
                        {
                            expressionInSource = constraint.Expression;
                        }
                    }

                    foreach (ICheckConstraint constraint in ObjectInTarget.Parent.CheckConstraints)
                    {
                        if (string.Equals(constraint.Expression.Replace("\"", ""), ObjectInTarget.Expression.Replace("\"", ""), StringComparison.CurrentCultureIgnoreCase))
                        {
                            expressionInTarget = constraint.Expression;
                        }
                    }
                }

                // Passes the owner mapping and the source table's column mapping to the SQL
                // comparison; a true result sets the flag and marks the status Different.
                ExpressionDifferent = SqlComparator.SqlColumnDifferent(expressionInSource,
                        expressionInTarget, Comparison.OwnerMapping,
                        Comparison.TableColumnMapping(ObjectInSource.Parent), state);
                if (ExpressionDifferent)
                {
                    s = ComparisonStatus.Different;
                }

                return;
            }

            // Not-null constraints whose texts agree once IS NOT NULL and quotes are stripped
            // count as equal: "COL1" IS NOT NULL and COL1 IS NOT NULL both reduce to COL1 and a
            // space. The removal is case-sensitive, so lower-case is not null stays in. Returning
            // leaves ExpressionDifferent unchanged.
            if (ObjectInSource.IsNotNull && ObjectInTarget.IsNotNull && string.Equals(expressionInSource.Replace("IS NOT NULL", "").Replace("\"", string.Empty), expressionInTarget.Replace("IS NOT NULL", "").Replace("\"", string.Empty), StringComparison.CurrentCultureIgnoreCase))
            {
                return;
            }

            ExpressionDifferent = SqlComparator.SqlColumnDifferent(expressionInSource,
                    expressionInTarget, Comparison.OwnerMapping,
                    Comparison.TableColumnMapping(ObjectInSource.Parent), state);
            if (ExpressionDifferent)
            {
                s = ComparisonStatus.Different;
            }
        }

        /// <summary>
        /// Set only by BothComparison; the source-only and target-only methods leave it untouched.
        /// </summary>
        public bool ExpressionDifferent { get; private set; }

        public bool ColumnsDifferent { get; private set; }

        public bool EnabledDifferent { get; private set; }

        public bool DeferrableDifferent { get; private set; }

        public bool DeferredDifferent { get; private set; }

        public bool RelyDifferent { get; private set; }

        public bool ValidatedDifferent { get; private set; }

        /// <summary>
        /// Columns are compared through IsColumnsDifferentEquivalent with the comparison state, the
        /// other five by equality; any true flag makes the result Different.
        /// </summary>
        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            var result = ComparisonStatus.Equal;

            ColumnsDifferent = IsColumnsDifferentEquivalent(ObjectInSource.Columns, ObjectInTarget.Columns, state);

            EnabledDifferent = !(ObjectInSource.Enabled == ObjectInTarget.Enabled);

            DeferrableDifferent = !(ObjectInSource.Deferrable == ObjectInTarget.Deferrable);

            DeferredDifferent = !(ObjectInSource.Deferred == ObjectInTarget.Deferred);

            RelyDifferent = !(ObjectInSource.Rely == ObjectInTarget.Rely);

            ValidatedDifferent = !(ObjectInSource.Validated == ObjectInTarget.Validated);

            if (result == ComparisonStatus.Equal)
            {
                if (ColumnsDifferent)
                {
                    result = ComparisonStatus.Different;
                }
                if (EnabledDifferent)
                {
                    result = ComparisonStatus.Different;
                }
                if (DeferrableDifferent)
                {
                    result = ComparisonStatus.Different;
                }
                if (DeferredDifferent)
                {
                    result = ComparisonStatus.Different;
                }
                if (RelyDifferent)
                {
                    result = ComparisonStatus.Different;
                }
                if (ValidatedDifferent)
                {
                    result = ComparisonStatus.Different;
                }
            }

            // Runs last, so the expression check can still turn an Equal result into Different.
            BothComparison(state, ref result);
            return result;
        }

        /// <summary>
        /// ExpressionDifferent is not set here.
        /// </summary>
        protected override void CompareSourceProperties(ComparisonState state)
        {
            ColumnsDifferent = true;
            EnabledDifferent = true;
            DeferrableDifferent = true;
            DeferredDifferent = true;
            RelyDifferent = true;
            ValidatedDifferent = true;
        }

        protected override void CompareTargetProperties(ComparisonState state)
        {
            ColumnsDifferent = true;
            EnabledDifferent = true;
            DeferrableDifferent = true;
            DeferredDifferent = true;
            RelyDifferent = true;
            ValidatedDifferent = true;
        }
    }
}
