/*
 * Draws edges on a GraphPanel. DrawShadow takes a shadow Color and the selected state, while
 * DrawEdge takes the selected and highlighted states and returns a bool.
 */
namespace App.Graph
{
	using System.Drawing;
	
	public interface IEdgeRenderer
	{
		void DrawShadow(ZalriLio.DependencyViewer.Graph.GraphPanel graphPanel, Graphics graphics, IEdge edge, Color color, bool selected);
		bool DrawEdge(ZalriLio.DependencyViewer.Graph.GraphPanel graphPanel, Graphics graphics, IEdge edge, bool selected, bool highlighted);
	}
}
