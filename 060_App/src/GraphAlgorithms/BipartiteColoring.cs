/*
 * Tests whether a graph is bipartite by two-coloring it during a depth-first traversal. Each root
 * gets Red, and each newly reached node gets the color opposite to the node it was reached from.
 * Any traversed edge whose two ends share a color clears the flag. The one-argument overload
 * borrows a node map from the graph and hands it back; the two-argument overload leaves the colors
 * in the caller's map.
 */
namespace GraphAlgorithms
{
	internal class BipartiteColoring
	{
		public static bool IsBipartite(Graph2 graph)
		{
			IMutableStore colorMap = graph.CreateNodeMap();
			bool result = BipartiteColoring.IsBipartite(graph, colorMap);
			graph.RegisterNodeMap(colorMap);
			return result;
		}

		public static bool IsBipartite(Graph2 graph, IMutableStore colorMap)
		{
			BipartiteColoring.ColoringVisitor visitor = new BipartiteColoring.ColoringVisitor(colorMap);
			visitor.Run(graph);
			return visitor.isBipartite;
		}

		static BipartiteColoring()
		{
			BipartiteColoring.Red = "RED";
			BipartiteColoring.Blue = "BLUE";
		}

		public static readonly object Red;

		public static readonly object Blue;

		internal class ColoringVisitor : DepthFirstVisitor
		{
			internal ColoringVisitor(IMutableStore colors)
			{
				this.colorMap = colors;
			}

			protected override void OnNodeEntered(Vertex node, int number)
			{
				// Nodes reached along a tree edge were already colored in OnEdgeTraversed, which
				// the traversal calls before entering them, so only roots become Red here.
				if (this.colorMap.GetValue(node) == null)
				{
					this.colorMap.SetObject(node, BipartiteColoring.Red);
				}
			}

			protected override void OnEdgeTraversed(Edge edge, Vertex node, bool isTreeEdge)
			{
				Vertex other = edge.GetOpposite(node);
				if (this.colorMap.GetValue(node) == null)
				{
					if (this.colorMap.GetValue(other) == BipartiteColoring.Red)
					{
						this.colorMap.SetObject(node, BipartiteColoring.Blue);
						return;
					}
					this.colorMap.SetObject(node, BipartiteColoring.Red);
					return;
				}
				else
				{
					// Colors are compared by reference, so the map must hold exactly the Red and
					// Blue objects.
					if (this.colorMap.GetValue(node) == this.colorMap.GetValue(other))
					{
						this.isBipartite = false;
					}
					return;
				}
			}

			internal IMutableStore colorMap;

			internal bool isBipartite = true;
		}
	}
}
