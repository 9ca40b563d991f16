/*
 * Builds tooltip text for the GraphPanel set as Owner: for a node (given the pointer and node
 * locations), for an edge segment chosen by index, or for empty space.
 */
namespace App.Graph
{
	using System.Drawing;
	
	public interface ILabelFormatter
	{
		ZalriLio.DependencyViewer.Graph.GraphPanel Owner
		{
			get; set;
		}
		string GetNodeTooltip(INode node, Point location, Point nodeLocation);
		string GetEdgeTooltip(IEdge edge, int segmentIndex);
		string GetEmptySpaceTooltip(Point location);
	}
}
