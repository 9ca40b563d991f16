/*
 * Renderer selector that hands out one default node renderer and one edge style, shared by every
 * node and edge.
 */
using ZalriLio.DependencyViewer.Graph;

namespace App.Graph
{
	internal class GraphComponentFactory : INodeRendererSelector, IEdgeRendererSelector
	{
		public GraphComponentFactory()
		{
			nodeRenderer = new DefaultNodeRenderer();
			edgeRenderer = new EdgeStyle();
		}

		/// <summary>
		/// The edge argument is ignored, so all edges are drawn with the same instance.
		/// </summary>
		public IEdgeRenderer GetEdgeRenderer(IEdge edge)
		{
			return edgeRenderer;
		}

		public INodeRenderer GetNodeRenderer(INode node)
		{
			return nodeRenderer;
		}

		private readonly IEdgeRenderer edgeRenderer;

		private readonly INodeRenderer nodeRenderer;
	}
}
