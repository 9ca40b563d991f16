/*
 * Decides whether a result row passes a set of per-column value ranges. A Filter holds column
 * constraints. Each constraint reads one side's value through its field pair and passes when any
 * of its ranges accepts that value. A row passes only when every constraint passes. A range can
 * accept nulls, the Missing marker, or an inclusive interval checked with the engine's value
 * comparison. Offset pairs a 64-bit file position with an integer bookmark.
 */
using System;
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SQLDataCompare.Engine.ResultsStore
{
    /// <summary>
    /// A list of filterable columns.
    /// </summary>
    public class Filter
    {
        private readonly IList<ColumnConstraint> m_Columns;

        public IList<ColumnConstraint> ColumnConstraints
        {
            get { return m_Columns; }
        }

        internal Filter()
        {
            m_Columns = new List<ColumnConstraint>();
        }

        /// <summary>
        /// Returns true when there are no constraints. For each constraint, valid is reset to false
        /// and only a matching range sets it back to true, so a constraint with no ranges fails the
        /// row. Example: a value of 5 against ranges [10,20] and [1,7] fails the first range on its
        /// minimum and matches the second.
        /// </summary>
        internal bool Check(Row row)
        {
            bool valid = true;
            foreach (var constraint in m_Columns)
            {
                valid = false;
                // InOne selects the ordinal in the first results set, otherwise the second. A
                // value that is not IComparable becomes null here and is then handled like a null.
                var comp = row.Values[constraint.InOne ? constraint.FieldPair.OrdinalInResults1 : constraint.FieldPair.OrdinalInResults2] as IComparable;
                foreach (var columnRange in constraint.ConstraintRanges)
                {
                    // A null value matches any range that allows nulls; a range that does not
                    // allow nulls is skipped.
                    if (comp == null)
                    {
                        if (!columnRange.IsNull)
                            continue;
                        valid = true;
                        break;
                    }
                    // Missing is detected by reference comparison with the shared Reader.Missing
                    // instance.
                    if (comp == Reader.Missing)
                    {
                        if (!columnRange.IsMissing)
                            continue;
                        valid = true;
                        break;
                    }
                    // A range with neither bound accepts any value that is neither null nor
                    // missing.
                    if (columnRange.MinValue == null && columnRange.MaxValue == null)
                    {
                        valid = true;
                        break;
                    }
                    valid = true;
                    if (columnRange.MinValue != null)
                    {
                        // Both bounds are inclusive. The maximum is checked only if the minimum
                        // check passed.
                        int comp1 = Compare.CompareConcreteValues(columnRange.MinValue, comp, constraint.FieldPair, false, false);
                        valid = comp1 <= 0;
                    }
                    if (columnRange.MaxValue != null && valid)
                    {
                        int comp1 = Compare.CompareConcreteValues(comp, columnRange.MaxValue, constraint.FieldPair, false, false);
                        valid = comp1 <= 0;
                    }
                    if (valid)
                        break; //we are done with this ColumnConstraint and we've matched, no need to look at any more ColumnRanges
                }
                if (!valid)
                    break; //It has not matched all the ColumnConstraints, no point in continuing
            }
            return valid;
        }
    }

    /// <summary>
    /// A range with only MinValue is open above, because Filter.Check skips a null MaxValue.
    /// </summary>
    public class ColumnRange
    {
        public IComparable MinValue { get; set; }
        public IComparable MaxValue { get; set; }
        public bool IsNull { get; set; }
        public bool IsMissing { get; set; }

        public ColumnRange(IComparable minValue)
        {
            MinValue = minValue;
        }

        public ColumnRange(IComparable minValue, IComparable maxValue)
        {
            MinValue = minValue;
            MaxValue = maxValue;
        }

        /// <summary>
        /// This constructor leaves both bounds null, so in Filter.Check the range also accepts
        /// every value that is neither null nor missing.
        /// </summary>
        public ColumnRange(bool isNull)
        {
            IsNull = isNull;
        }
    }

    public class ColumnConstraint
    {
        public FieldPair FieldPair { get; set; }
        public bool InOne { get; set; }

        public IList<ColumnRange> ConstraintRanges
        {
            get { return m_ColumnRanges; }
        }

        readonly IList<ColumnRange> m_ColumnRanges = new List<ColumnRange>();

        public ColumnConstraint(FieldPair fieldPair, bool inOne)
        {
            FieldPair = fieldPair;
            InOne = inOne;
        }
    }

    /// <summary>
    /// Represents a Missing value. Used as a singleton for
    /// a missing value in a column value.
    /// </summary>
    public class Missing : IComparable
    {
        internal Missing() {}

        /// <summary>
        /// Returns 0 only for the Reader.Missing instance itself, and 1 for every other object,
        /// including null.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj != Reader.Missing) //singleton
            {
                return 1;
            }
            return 0;
        }

        public override string ToString()
        {
            return "Missing";
        }

        /// <summary>
        /// Equality holds only when obj is the Reader.Missing object itself, because CompareTo
        /// tests by reference.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is Missing)) return false;
            return CompareTo(obj) == 0;
        }

        /// <summary>
        /// Hashing always throws, so instances cannot be used as keys in hash-based collections.
        /// </summary>
        public override int GetHashCode()
        {
            throw new NotSupportedException("Missing class is used as a singleton, unable to create a hash code.");
        }
    }

    internal class Offset
    {
        internal readonly Int64 FileOffset;
        internal readonly int Bookmark;

        internal Offset(Int64 offset, int bookmark)
        {
            FileOffset = offset;
            Bookmark = bookmark;
        }

    }
}
