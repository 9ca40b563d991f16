/*
 * Fills the graph model with random nodes and edges. Layers of top-level nodes each grow a random
 * tree of children joined by parent-child edges, then extra edges link random pairs of non-group
 * nodes.
 */
namespace App.Graph
{
	using System;
	using System.Drawing;

	internal class RandomGraphBuilder : GraphDataModel
	{
		private readonly Random random;

		public RandomGraphBuilder(int maxSubgraphsAtTopLevel, int maxDepth)
		{
			random = new Random();

			AddRandomSubgraphs(maxSubgraphsAtTopLevel, maxDepth);
			AddRandomEdges();
		}

		private GraphNode CreateRandomNode()
		{
			GraphNode result = new GraphNode();

			result.Size = new Size(64, 32);
			result.Location = new Point(random.Next(1000), random.Next(1000));
			result.Tag = "Node";

			return result;
		}

		private void AddRandomSubgraphs(int maxSubgraphs, int depth)
		{
			if (depth < 1)
			{
				return;
			}
			int subgraphCount = random.Next(maxSubgraphs);
			for (int count = 0; count < subgraphCount; count++)
			{
				GraphNode node = CreateRandomNode();

				AddNode(node);
				AddRandomChildren(node, depth);
			}
			// Each layer doubles the cap and lowers the depth: (3, 2) adds up to 2 nodes with
			// depth-2 trees, then up to 5 nodes with depth-1 trees, which get no children.
			AddRandomSubgraphs(maxSubgraphs * 2, --depth);
		}

		private void AddRandomChildren(GraphNode parent, int depth)
		{
			if (depth < 1)
			{
				return;
			}
			int childCount = random.Next(depth);
			depth--;
			for (int count = 0; count < childCount; count++)
			{
				GraphNode child = CreateRandomNode();
				GraphEdge edge;

				AddNode(child);
				edge = new GraphEdge(parent, child);
				edge.Tag = "Edge";
				AddEdge(edge);
				AddRandomChildren(child, depth);
			}
		}

		private void AddRandomEdges()
		{
			INodeCollection nodes;
			INode source, target;
			int count;

			nodes = NonGroupNodes;
			count = nodes.Count;

			// Adds one extra edge per five nodes, rounded down; endpoints may repeat or coincide.
			for (int index = 0, f = count/5; index < f; index++)
			{
				source = nodes[random.Next(count)];
				target = nodes[random.Next(count)];
				AddEdge(new GraphEdge(source as GraphNodeBase, target as GraphNodeBase));
			}
		}
	}
}
