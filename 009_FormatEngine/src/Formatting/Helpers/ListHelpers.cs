/*
 * Token-list helpers that find a following token or swap two tokens in place. A swap also
 * exchanges their offsets and line numbers so that positions match the new order.
 */
using System.Collections.Generic;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.Helpers
{
	internal static class ListHelpers
	{
		public static TSqlParserToken ItemAfter(this IList<TSqlParserToken> list, TSqlParserToken item)
		{
			var index = list.BinaryIndexOf(item);
			// Returns null both when the token is not found and when it is the last item.
			if (index == -1 || index == list.Count - 1) return null;
			return list[index + 1];
		}

		public static void Swap(this IList<TSqlParserToken> list, TSqlParserToken firstToken, TSqlParserToken secondToken)
		{
			var firstTokenIndex = list.BinaryIndexOf(firstToken);
			var secondTokenIndex = list.BinaryIndexOf(secondToken);
			// Both indexes are read before either slot is written. Offsets and lines are exchanged
			// after the slots.
			list[secondTokenIndex] = firstToken;
			list[firstTokenIndex] = secondToken;
			firstToken.SwapTokenProperties(secondToken);
		}

		public static void SwapTokenProperties(this TSqlParserToken firstToken, TSqlParserToken secondToken)
		{
			// Either token may come first in the script, so lines are worked out from the earlier
			// one.
			var earlierToken = firstToken.Offset < secondToken.Offset ? firstToken : secondToken;
			var laterToken = earlierToken == firstToken ? secondToken : firstToken;

			var firstTokenNewOffset = firstToken.Offset;
			// The first token moves to where the second token ends. For example, first 'a' at 10
			// and second 'bcd' at 20 give first 22 and second 10.
			firstToken.Offset = secondToken.Offset + (secondToken.Text.Length - firstToken.Text.Length);
			secondToken.Offset = firstTokenNewOffset;

			var earlierTokenNewLine = laterToken.Line;
			if (laterToken.HasNewLines())
			{
				// Line numbers shift by the newlines each token spans.
				earlierTokenNewLine += laterToken.Text.NumberOfNewLines();
			}
			if (earlierToken.HasNewLines())
			{
				earlierTokenNewLine -= earlierToken.Text.NumberOfNewLines();
			}
			// The later token takes the earlier token's line. The earlier token takes the later
			// token's line, adjusted by the newlines in both texts.
			laterToken.Line = earlierToken.Line;
			earlierToken.Line = earlierTokenNewLine;
		}
	}
}
