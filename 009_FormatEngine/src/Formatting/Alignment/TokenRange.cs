/*
 * Represents an inclusive span of parser tokens, compared by value on both end tokens and ordered
 * by start offset, then by span length.
 */
using System;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.Alignment
{
	/// <summary>
	/// An range of tokens
	/// </summary>
	internal class TokenRange : IEquatable<TokenRange>, IComparable<TokenRange>
	{
		/// <summary>
		/// Uses an end-of-file token with offset -1 as both start and end.
		/// </summary>
		public static TokenRange Empty { get; } = new TokenRange(new TSqlParserToken(TSqlTokenType.EndOfFile, -1, string.Empty, -1, -1));

		public TSqlParserToken Start { get; }
		public TSqlParserToken End { get; }

		public TokenRange(TSqlParserToken start, TSqlParserToken end)
		{
			Start = start;
			End = end;
		}

		public TokenRange(TSqlParserToken token)
			: this(token, token)
		{
		}

		/// <summary>
		/// Both ends are inclusive: offsets 5 through 9 contain 5 and 9.
		/// </summary>
		public bool Contains(int offset)
		{
			return Start.Offset <= offset && offset <= End.Offset;
		}

		public bool Equals(TokenRange other)
		{
			if (other == null)
			{
				return false;
			}
			if (ReferenceEquals(this, other))
			{
				return true;
			}
			return Start.Equals(other.Start) && End.Equals(other.End);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			if (ReferenceEquals(this, obj))
			{
				return true;
			}
			if (obj.GetType() != GetType())
			{
				return false;
			}
			return Equals((TokenRange)obj);
		}

		/// <summary>
		/// Hashes the same two tokens that Equals compares, keeping both consistent for dictionary
		/// keys.
		/// </summary>
		public override int GetHashCode()
		{
			unchecked
			{
				int hashCode = Start.GetHashCode();
				hashCode = (hashCode * 397) ^ End.GetHashCode();
				return hashCode;
			}
		}

		/// <summary>
		/// At equal starts the shorter span sorts first. For example, 10→20 has length 10 against
		/// 20 for 10→30, so it compares as less.
		/// </summary>
		public int CompareTo(TokenRange other)
		{
			var startOffsetCompare = Start.Offset.CompareTo(other.Start.Offset);
			if (startOffsetCompare == 0)
			{
				var lengthOfThisRange = End.Offset - Start.Offset;
				var lengthOfOtherRange = other.End.Offset - other.Start.Offset;
				return lengthOfThisRange.CompareTo(lengthOfOtherRange);
			}
			return startOffsetCompare;
		}

		public override string ToString()
		{
			if (Start.Offset == End.Offset)
			{
				return $"Single token {Start.Text} at offset {Start.Offset}";
			}

			return $"{Start.Text}->{End.Text} offsets {Start.Offset}->{End.Offset}";
		}
	}
}
