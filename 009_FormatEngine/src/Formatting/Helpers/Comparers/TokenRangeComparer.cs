/*
 * Sorts token ranges by start offset, and among ranges that start at the same offset puts the
 * longer one first.
 */
using System.Collections.Generic;
using Format.Engine.Formatting.Alignment;

namespace Format.Engine.Formatting.Helpers.Comparers
{
    internal class TokenRangeComparer : IComparer<TokenRange>
    {
        public int Compare(TokenRange x, TokenRange y)
        {
            int result = x.Start.Offset.CompareTo(y.Start.Offset);

            if (result == 0)
            {
                // The operands are swapped so that ends sort in descending order. For example,
                // 5..30 precedes 5..12, so an enclosing range comes before the ranges nested in
                // it.
                result = y.End.Offset.CompareTo(x.End.Offset);
            }

            return result;
        }
    }
}
