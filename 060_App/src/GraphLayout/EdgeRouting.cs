using App.Maps;
using GraphAlgorithms;
using TreeLayout;

namespace GraphLayout
{
	/// <summary>
	/// The pieces the tree placers lay edges out with (TreeLayoutBase's CreateEdgeLayout and
	/// CreateEdgeEndpoints). Written from their callers: the classes were in no file. Only the
	/// parts TreeLayoutBase builds them from are here; the placers that draw with them
	/// (SimpleTreeLayout, AlignedTreeLayout and the others) are not in the build.
	/// </summary>
	internal static class EdgeRouting
	{
		/// <summary>
		/// The route of one edge from a node down to a child's subtree, in the coordinates the
		/// layout's modification matrix gives.
		/// </summary>
		internal class EdgeLayoutPath
		{
			internal readonly TreeLayoutBase.OrientationMatrix Matrix;

			internal readonly LayoutGraph Graph;

			internal readonly Edge Edge;

			internal readonly LayoutNodeWrapper ChildLayout;

			internal EdgeLayoutPath(TreeLayoutBase.OrientationMatrix matrix, LayoutGraph graph, Edge edge, LayoutNodeWrapper childLayout)
			{
				Matrix = matrix;
				Graph = graph;
				Edge = edge;
				ChildLayout = childLayout;
			}
		}

		/// <summary>
		/// Where a node's incoming edge ends: the node's own box and the shape of its subtree.
		/// </summary>
		internal class EdgeEndpointPair
		{
			internal readonly LayoutNodeWrapper NodeLayout;

			internal readonly LayoutNodeWrapper SubtreeLayout;

			internal EdgeEndpointPair(LayoutNodeWrapper nodeLayout, LayoutNodeWrapper subtreeLayout)
			{
				NodeLayout = nodeLayout;
				SubtreeLayout = subtreeLayout;
			}
		}
	}
}
