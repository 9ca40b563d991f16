/*
 * Binary-searches sorted lists and returns the matching index, or -1 when nothing matches. Script
 * tokens are compared with the shared token comparer. Trie nodes are compared with a comparer that
 * holds its own target. The list must already be in the comparer's order, or an item that is
 * present can be missed.
 */
using System.Collections.Generic;
using Format.Engine.Formatting.Alignment.Trie;
using Format.Engine.Formatting.Helpers.Comparers;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.Helpers
{
	internal static class BinarySearcher
	{
		public static int BinaryIndexOf(this IList<TSqlParserToken> scriptTokenStream, TSqlParserToken token)
		{
			return BinaryIndexOf(scriptTokenStream, token, TokenComparer.Instance);
		}

		public static int BinaryIndexOf<TItem>(this IList<TItem> list, TItem item, IComparer<TItem> comparer)
		{
			var lower = 0;
			var upper = list.Count - 1;

			while (lower <= upper)
			{
				// The midpoint is taken as lower plus half the span, which avoids the int overflow
				// that (lower + upper) could reach; for example, lower 4 and upper 9 give 6.
				var middle = lower + (upper - lower)/2;
				var comparisonResult = comparer.Compare(item, list[middle]);
				if (comparisonResult == 0)
				{
					return middle;
				}

				if (comparisonResult < 0)
				{
					upper = middle - 1;
				}
				else
				{
					lower = middle + 1;
				}
			}

			return -1;
		}

		public static int BinaryIndexOf(this IList<Node> list, INodeComparer comparer)
		{
			var lower = 0;
			var upper = list.Count - 1;

			while (lower <= upper)
			{
				var middle = lower + (upper - lower)/2;
				var node = list[middle];
				// This comparer carries the value being searched for, so only the node is passed
				// in. A negative result narrows the search to the left half.
				var comparisonResult = comparer.CompareTo(node);
				if (comparisonResult == 0)
				{
					return middle;
				}

				if (comparisonResult < 0)
				{
					upper = middle - 1;
				}
				else
				{
					lower = middle + 1;
				}
			}

			return -1;
		}
	}
}
