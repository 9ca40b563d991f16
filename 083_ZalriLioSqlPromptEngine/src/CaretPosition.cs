/*
 * Holds a line and column pair in a script, along with equality and ordering operators. A negative
 * line or column makes a position empty. All empty positions compare equal, sort below every
 * non-empty position and share one hash code. Non-empty positions are ordered by line first, then
 * by column.
 */
using System.Diagnostics;
using System.Globalization;

namespace ZalriLio.SqlPrompt.Engine
{
    public struct CaretPosition
    {
        private int line;
        private int column;

        /// <summary>
        /// Empty is only one of many empty positions; any position with a negative line or column
        /// compares equal to it.
        /// </summary>
        public static readonly CaretPosition Empty = new CaretPosition(-1, -1);
        public static readonly CaretPosition Beginning = new CaretPosition(0, 0);
        public static readonly CaretPosition End = new CaretPosition(int.MaxValue, int.MaxValue);
		
		public CaretPosition(int line, int column)
		{
            this.line = line;
            this.column = column;
        }
		
		public int Line
		{
		    [DebuggerStepThrough]
		    get { return this.line; }
		}
		
		public int Column
		{
		    [DebuggerStepThrough]
		    get { return this.column; }
		}
        
        public bool IsEmptyPosition
        {
            get { return this.line < 0 || this.column < 0; }
        }
        
        public override string ToString()
		{
		    return string.Format(CultureInfo.CurrentUICulture, "Line: {0}; Column: {1}", this.Line, this.Column);
		}
        
        public static bool operator == (CaretPosition position1, CaretPosition position2)
        {
            // Two empty positions are equal whatever their values; for example, (-1, 5) == (3, -1)
            // is true.
            if (position1.IsEmptyPosition && position2.IsEmptyPosition) return true;
            return position1.Line == position2.Line && position1.Column == position2.Column;
        }
        
        public static bool operator != (CaretPosition position1, CaretPosition position2)
        {
            return !(position1 == position2);
        }
        
        public override bool Equals(object obj)
        {
            return obj is CaretPosition && (this == (CaretPosition)obj);
        }

        public static bool operator > (CaretPosition position1, CaretPosition position2)
        {
            // An empty left side is never greater, and any non-empty position is greater than an
            // empty one. For example, Beginning > Empty is true and Empty > Empty is false.
            if (position1.IsEmptyPosition) return false;
            else if (position2.IsEmptyPosition) return true;
            else return position1.Line > position2.Line || (position1.Line == position2.Line && position1.Column > position2.Column);
        }
        
        public static bool operator < (CaretPosition position1, CaretPosition position2)
        {
            // This mirrors the > operator: Empty < Beginning is true, and Empty < Empty is false
            // because the right side is checked first.
            if (position2.IsEmptyPosition) return false;
            else if (position1.IsEmptyPosition) return true;
            else return position1.Line < position2.Line || (position1.Line == position2.Line && position1.Column < position2.Column);
        }
        
        public static bool operator >= (CaretPosition position1, CaretPosition position2)
        {
            // Empty >= Empty is true through the == operator, even though > returns false for that
            // pair.
            return position1 > position2 || position1 == position2;
        }

        public static bool operator <= (CaretPosition position1, CaretPosition position2)
        {
            return position1 < position2 || position1 == position2;
        }

        /// <summary>
        /// Inclusive at both ends: a position equal to p1 or p2 counts as between them.
        /// </summary>
        public bool IsBetween(CaretPosition p1, CaretPosition p2)
        {
            return this >= p1 && this <= p2;
        }
        
        public override int GetHashCode()
        {
            // Equal non-empty positions share a line and a column, so they also share the XOR
            // hash. All empty positions return the same constant, which matches == treating them
            // as equal.
            if (!this.IsEmptyPosition) return this.line ^ this.column;
            return 0x4E5A829F;
        }
    }
}
