/*
 * Holds an immutable line and column pair in a script, with sentinels for no position (Empty), the
 * origin (0,0) and the furthest possible place (End). Any position with a negative line or column
 * counts as empty. All empty positions are equal to each other and share one hash code, and every
 * comparison puts an empty position before every non-empty one. Ordering is by line and then by
 * column. CompareTo, IsBetween, >= and <= are all built on the <, > and == operators.
 */
using System;
using System.Globalization;

namespace ZalriLio.SqlPrompt.Engine
{
    public struct CaretPosition : IComparable<CaretPosition>, IEquatable<CaretPosition>
    {
        /// <summary>
        /// Any negative line or column marks a position as empty; this is just the canonical value
        /// for it.
        /// </summary>
        public static readonly CaretPosition Empty = new CaretPosition(-1, -1);
        public static readonly CaretPosition Beginning = new CaretPosition(0, 0);
        /// <summary>
        /// Sorts after every real position, so it works as an open upper bound;
        /// Selection.SplitOnLines clamps its column to the actual line length.
        /// </summary>
        public static readonly CaretPosition End = new CaretPosition(int.MaxValue, int.MaxValue);

        private readonly int line;
        private readonly int column;

        public CaretPosition(int line, int column)
        {
            this.line = line;
            this.column = column;
        }

        public int Line { get { return line; }}
        public int Column { get { return column; } }

        public bool IsEmptyPosition
        {
            get
            {
                return line < 0 || column < 0;
            }
        }
        /// <summary>Returns the string representation.</summary>
        /// <returns>A string that represents this instance. The format of the returned string is undefined and not necessarily culture invariant.</returns>
        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentUICulture, "Line: {0}; Column: {1}", Line, Column);
        }

        /// <summary>
        /// Two empty positions are equal even when their negative values differ, so (-1,5) equals
        /// (3,-1).
        /// </summary>
        public static bool operator ==(CaretPosition position1, CaretPosition position2)
        {
            if (position1.IsEmptyPosition && position2.IsEmptyPosition)
                return true;

            return position1.Line == position2.Line
                   && position1.Column == position2.Column;
        }

        public static bool operator !=(CaretPosition position1, CaretPosition position2)
        {
            return !(position1 == position2);
        }

        public override bool Equals(Object obj)
        {
            return obj is CaretPosition && this == (CaretPosition) obj;
        }

        public static bool operator >(CaretPosition position1, CaretPosition position2)
        {
            // An empty left side is never greater, and an empty right side is smaller than any
            // non-empty left side. Because the checks run in that order, two empty positions
            // compare as not greater.
            if (position1.IsEmptyPosition) return false;

            if (position2.IsEmptyPosition) return true;

            int l1 = position1.Line;
            int l2 = position2.Line;
            return l1 > l2
                   || (l1 == l2 && position1.Column > position2.Column);
        }

        public static bool operator <(CaretPosition position1, CaretPosition position2)
        {
            // Mirror of operator >: for (-1,-1) < (0,0) the second check returns true, while two
            // empty positions return false from the first check.
            if (position2.IsEmptyPosition) return false;

            if (position1.IsEmptyPosition) return true;

            int l1 = position1.Line;
            int l2 = position2.Line;
            return l1 < l2
                   || (l1 == l2 && position1.Column < position2.Column);
        }

        public static bool operator >=(CaretPosition position1, CaretPosition position2)
        {
            return position1 > position2 || position1 == position2;
        }

        public static bool operator <=(CaretPosition position1, CaretPosition position2)
        {
            return position1 < position2 || position1 == position2;
        }

        /// <summary>
        /// Inclusive at both ends with no swapping, so p1 must be the earlier bound for any
        /// non-empty position to fall inside.
        /// </summary>
        public bool IsBetween(CaretPosition p1, CaretPosition p2)
        {
            return this >= p1 && this <= p2;
        }

        /// <summary>
        /// All empty positions return one constant so hashing agrees with ==, which treats them as
        /// equal. Otherwise the hash is an XOR, so (1,2) and (2,1) both hash to 3.
        /// </summary>
        public override int GetHashCode()
        {
            if (IsEmptyPosition)
                return 1314554527;

            return Line ^ Column;
        }

        /// <summary>
        /// Calculates the sort order of the current caret position in relation to the given one. A result of 1 indicates the current caret position is later in the script than the given one, -1 that it is earlier.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int CompareTo(CaretPosition other)
        {
            if (this < other) return -1;
            if (this > other) return 1;
            return 0;
        }

        public bool Equals(CaretPosition other)
        {
            return this == other;
        }
    }
}
