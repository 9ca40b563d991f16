/*
 * Represents an immutable editor selection as a pair of caret positions, Start and End, which may
 * be stored in either order. Normalised gives the form whose Start is not after its End. A
 * selection is built either from positions or from character indexes that a script provider
 * converts. Equality compares both ends in order. Ordering sorts by Start, then by End, with null
 * before any selection, and the operators route through static Equals and Compare so null operands
 * work.
 */
using System;
using ZalriLio.SqlPrompt.Metadata.Script;

namespace ZalriLio.SqlPrompt.Metadata.Editor
{
    /// <summary>
    /// Represents a selection within the editor
    /// </summary>
    /// <remarks>
    /// This class is (and should continue to be) immutable.
    /// </remarks>
    public class Selection : IEquatable<Selection>, IComparable<Selection>
    {
        /// <summary>
        /// Backing field for <see cref="Start" />
        /// </summary>
        private readonly CaretPosition m_Start;

        /// <summary>
        /// Backing field for <see cref="End" />
        /// </summary>
        private readonly CaretPosition m_End;

        public CaretPosition Start { get { return m_Start;} }

        public CaretPosition End { get { return m_End;} }

        public Selection(CaretPosition start, CaretPosition end)
        {
            m_Start = start;
            m_End = end;
        }

        public Selection(int startIndex, int endIndex, IScriptProvider scriptProvider)
        {
            // Each index is converted separately by the provider, so the ends are not checked
            // against each other or reordered.
            m_Start = scriptProvider.PositionFromIndex(startIndex);
            m_End = scriptProvider.PositionFromIndex(endIndex);
        }

        /// <summary>
        /// An empty selection
        /// </summary>
        public static readonly Selection Empty = new Selection(CaretPosition.Empty, CaretPosition.Empty);

        /// <summary>
        /// A selection is empty whenever both ends are the same caret, wherever that caret sits,
        /// and not only when it equals Empty.
        /// </summary>
        public bool IsEmpty { get { return m_Start == m_End;} }

        public Selection Normalised
        {
            get
            {
                // Returns this same instance when the ends are already ordered or equal. Otherwise
                // it builds a swapped copy, so [5->2] becomes [2->5].
                if (m_Start <= m_End) return this;
                else return new Selection(m_End, m_Start);
            }
        }

        public override string ToString()
        {
            return string.Format("[{0}->{1}]", Start, End);
        }

        #region Equality and order

        public bool Equals(Selection other)
        {
            if (other == null) return false;
            return (Start == other.Start) && (End == other.End);
        }

        public override bool Equals(object obj)
        {
            if (obj is Selection)
                return Equals((Selection)obj);

            return false;
        }
        public override int GetHashCode()
        {
           // Multiplying Start's hash by 37 usually gives swapped selections such as [2->5] and
           // [5->2] different hashes, which fits Equals treating them as different.
           return (Start.GetHashCode() * 37) + End.GetHashCode();
        }

        public static int Compare(Selection lhs, Selection rhs)
        {
            if (ReferenceEquals(lhs, rhs)) return 0;
            // A null left operand sorts before any non-null selection. A null right operand is
            // handled by CompareTo, which returns 1.
            if (ReferenceEquals(lhs, null)) return -1;
            return lhs.CompareTo(rhs);
        }

        public int CompareTo(Selection other)
        {
            if (other == null) return 1;

            if (Start < other.Start) return -1;
            if (Start > other.Start) return 1;
            if (End < other.End) return -1;
            if (End > other.End) return 1;
            return 0;
        }

        #region Equality and order operators

        /// <summary>
        /// Uses the static object.Equals, which treats two nulls as equal and one null as unequal
        /// before calling the instance Equals, so this operator does not recurse into itself.
        /// </summary>
        public static bool operator ==(Selection lhs, Selection rhs) { return Equals(lhs, rhs); }
        public static bool operator !=(Selection lhs, Selection rhs) { return !Equals(lhs, rhs); }
        public static bool operator <(Selection lhs, Selection rhs) { return Compare(lhs, rhs) < 0; }
        public static bool operator <=(Selection lhs, Selection rhs) { return Compare(lhs, rhs) <= 0; }
        public static bool operator >(Selection lhs, Selection rhs) { return Compare(lhs, rhs) > 0; }
        public static bool operator >=(Selection lhs, Selection rhs) { return Compare(lhs, rhs) >= 0; }

        #endregion

        public bool Contains(CaretPosition caret)
        {
            // The bounds are inclusive and read in stored order, so a reversed selection such as
            // [5->2] contains no caret. Normalised gives the ordered form.
            return (Start <= caret) && (caret <= End);
        }

        #endregion Equality and order
    }
}
