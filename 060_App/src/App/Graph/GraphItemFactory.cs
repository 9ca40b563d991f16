/*
 * Builds graph nodes and edges whose Tag holds the given string.
 */
using ZalriLio.DependencyViewer.Engine;

namespace App.Graph
{
	internal class GraphItemFactory : IGraphFactory
	{
		public GraphItemFactory(DependencyViewerEngine engine)
		{
			this.engine = engine;
		}

		public INode CreateNode(string tag)
		{
			return new GraphNode
			{
				Tag = tag
			};
		}

		public IEdge CreateEdge(string tag, INode source, INode target)
		{
			// The endpoints are cast with 'as', so a node that does not derive from GraphNodeBase
			// reaches the edge constructor as null.
			return new GraphEdge(source as GraphNodeBase, target as GraphNodeBase)
			{
				Tag = tag
			};
		}

		private DependencyViewerEngine engine;
	}
}
