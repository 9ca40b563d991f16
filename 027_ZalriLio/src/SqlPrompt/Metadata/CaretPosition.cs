/*
 * Immutable line and column pair with a total order, by line and then by column. A negative line
 * or column makes a position empty; all empty positions are equal to each other and sort before
 * every non-empty one. Equality, hashing and CompareTo are built on the ==, < and > operators so
 * they agree.
 */
using System;
using System.Globalization;

namespace ZalriLio.SqlPrompt.Metadata
{
	public struct CaretPosition : IComparable<CaretPosition>, IEquatable<CaretPosition>
	{
		public static readonly CaretPosition Empty = new CaretPosition(-1, -1);
		public static readonly CaretPosition Beginning = new CaretPosition(0, 0);
		/// <summary>
		/// int.MaxValue in both parts puts End after any real position.
		/// </summary>
		public static readonly CaretPosition End = new CaretPosition(int.MaxValue, int.MaxValue);

		private readonly int m_Line;
		private readonly int m_Column;

		public CaretPosition(int line, int column)
		{
			m_Line = line;
			m_Column = column;
		}

		public int Line
		{
			get { return m_Line; }
		}

		public int Column
		{
			get { return m_Column; }
		}

		public bool IsEmptyPosition
		{
			get { return m_Line < 0 || m_Column < 0; }
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.CurrentUICulture, "Line: {0}; Column: {1}", Line, Column);
		}

		public static bool operator ==(CaretPosition position1, CaretPosition position2)
		{
			// Components of empty positions are ignored, so (-1,5) == (3,-2) is true.
			if (position1.IsEmptyPosition && position2.IsEmptyPosition)
				return true;

			return position1.Line == position2.Line && position1.Column == position2.Column;
		}

		public static bool operator !=(CaretPosition position1, CaretPosition position2)
		{
			return !(position1 == position2);
		}

		public override bool Equals(object obj)
		{
			return obj is CaretPosition && this == (CaretPosition) obj;
		}

		public static bool operator >(CaretPosition position1, CaretPosition position2)
		{
			// An empty left side is never greater; any non-empty position is greater than an empty
			// one.
			if (position1.IsEmptyPosition)
				return false;
			if (position2.IsEmptyPosition)
				return true;

			var line1 = position1.Line;
			var line2 = position2.Line;
			return line1 > line2 ||
					(line1 == line2 && position1.Column > position2.Column);
		}

		public static bool operator <(CaretPosition position1, CaretPosition position2)
		{
			// Mirror of >: nothing is less than an empty position, and an empty one is less than
			// any non-empty position.
			if (position2.IsEmptyPosition)
				return false;
			if (position1.IsEmptyPosition)
				return true;

			var line1 = position1.Line;
			var line2 = position2.Line;
			return line1 < line2 ||
					(line1 == line2 && position1.Column < position2.Column);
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
		/// Checks if the current position is between the two supplied positions, where <paramref name="p1"/> must be
		/// before <paramref name="p2"/>. If the current position is <code>Empty</code>, it 
		/// will evaluate to false.
		/// </summary>
		/// <param name="p1">The starting position</param>
		/// <param name="p2">The ending position</param>
		/// <returns>True if the current position is between <paramref name="p1"/> and <paramref name="p2"/>; False otherwise</returns>
		public bool IsBetween(CaretPosition p1, CaretPosition p2)
		{
			return (this >= p1 && this <= p2);
		}

		public CaretPosition Offset(CaretPosition offset)
		{
			// Adds part by part with no empty check, so (-1,-1) offset by (2,3) gives the
			// non-empty (1,2).
			return new CaretPosition(Line + offset.Line, Column + offset.Column);
		}

		public override int GetHashCode()
		{
			// Empty positions share one constant hash because == treats them all as equal; others
			// XOR line and column.
			return IsEmptyPosition ? 0x4E5A829F : m_Line ^ m_Column;
		}

		public int CompareTo(CaretPosition other)
		{
			// Empty against empty is neither < nor >, so it returns 0, matching ==.
			if (this < other)
				return -1;
			if (this > other)
				return 1;
			return 0;
		}

		public bool Equals(CaretPosition other)
		{
			return this == other;
		}
	}
}
