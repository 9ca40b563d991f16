/*
 * Chooses the IEdgeRenderer for a given edge, so different edges can be drawn by different
 * renderers.
 */
namespace App.Graph
{
	public interface IEdgeRendererSelector
	{
		IEdgeRenderer GetEdgeRenderer(IEdge edge);
	}
}
