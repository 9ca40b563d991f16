/*
 * Hands every node the same NodeRenderer and every edge the same SelectionEdgeStyle, both created
 * once with the factory, whatever node or edge is asked for.
 */
using App.Graph;

namespace App.Diagram
{
    internal class RendererFactory : INodeRendererSelector, IEdgeRendererSelector
    {
        public IEdgeRenderer GetEdgeRenderer(IEdge edge)
        {
            return this.edgeRenderer;
        }

        public INodeRenderer GetNodeRenderer(INode node)
        {
            return this.nodeRenderer;
        }

        private readonly SelectionEdgeStyle edgeRenderer = new SelectionEdgeStyle();

        private readonly NodeRenderer nodeRenderer = new NodeRenderer();
    }
}
