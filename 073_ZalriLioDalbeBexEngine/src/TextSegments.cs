/*
 * Stores pieces of text, each with a start index, its text and a kind, and joins a list of them
 * back into one string.
 */
using System.Collections.Generic;
using System.Text;

internal static partial class TextSegments
{
	internal sealed class SegmentList : List<Segment>
	{
		/// <summary>
		/// Appends each segment's Value in list order, ignoring StartIndex and Kind, so an empty
		/// list gives an empty string.
		/// </summary>
		internal string Concatenate()
		{
			StringBuilder stringBuilder = new StringBuilder();
			foreach (Segment current in this)
			{
				stringBuilder.Append(current.Value);
			}
			return stringBuilder.ToString();
		}
	}

	/// <summary>
	/// Readonly fields are set only by the constructor, so a segment cannot change after it is
	/// created.
	/// </summary>
	internal struct Segment
	{
		private readonly int myStartIndex;
		private readonly string myValue;
		private readonly SegmentKind myType;

		internal Segment(int startIndex, string value, SegmentKind type)
		{
			this.myStartIndex = startIndex;
			this.myValue = value;
			this.myType = type;
		}

		internal int StartIndex
		{
			get
			{
				return this.myStartIndex;
			}
		}

		internal string Value
		{
			get
			{
				return this.myValue;
			}
		}

		internal TextSegments.SegmentKind Kind
		{
			get
			{
				return this.myType;
			}
		}
	}
}
