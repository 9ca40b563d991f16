/*
 * Orders a graph's nodes by a non-negative integer key read through an ITypedAccessor, using a
 * stable counting sort; SortNodesByDegree supplies the node degree as that key. Three passes over
 * the node cursor find the largest key, count each key, then place the nodes, so the result runs
 * from the smallest key to the largest.
 */
using Algorithms;

namespace GraphAlgorithms
{
	internal sealed class NodeOrdering
	{
		private NodeOrdering()
		{
		}

		public static Vertex[] SortNodesByDegree(Graph2 graph)
		{
			ITypedAccessor keyProvider = new DegreeKeyProvider();
			return CountingSortNodes(graph, keyProvider);
		}

		public static Vertex[] CountingSortNodes(Graph2 graph, ITypedAccessor keyProvider)
		{
			int maxKey = 0;
			Vertex[] sorted = new Vertex[graph.NodeTally];
			INodeCursor keyCursor = graph.GetNodeCursor();
			while (keyCursor.IsValid)
			{
				Vertex node = keyCursor.Node;
				int key = keyProvider.GetIntValue(node);
				if (key > maxKey)
				{
					maxKey = key;
				}
				keyCursor.Advance();
			}
			int[] positions = new int[maxKey + 1];
			INodeCursor countCursor = graph.GetNodeCursor();
			while (countCursor.IsValid)
			{
				Vertex node = countCursor.Node;
				positions[keyProvider.GetIntValue(node)]++;
				countCursor.Advance();
			}
			// Prefix sums and then a shift right turn counts into start slots. Keys 2,0,2 count as
			// [1,0,2], sum to [1,1,3] and shift to [0,1,1], so the key-0 node lands at 0 and the
			// two key-2 nodes at 1 and 2, in cursor order.
			for (int i = 1; i < positions.Length; i++)
			{
				positions[i] += positions[i - 1];
			}
			for (int i = positions.Length - 1; i > 0; i--)
			{
				positions[i] = positions[i - 1];
			}
			positions[0] = 0;
			INodeCursor placeCursor = graph.GetNodeCursor();
			while (placeCursor.IsValid)
			{
				Vertex node = placeCursor.Node;
				sorted[positions[keyProvider.GetIntValue(node)]++] = node;
				placeCursor.Advance();
			}
			return sorted;
		}

		private sealed class DegreeKeyProvider : DataProviderBase2
		{
			public DegreeKeyProvider()
			{
			}

			public override int GetIntValue(object item)
			{
				return ((Vertex)item).Degree;
			}
		}
	}
}
