/*
 * Label model positioned against an edge: every method takes an IPathLayout and the source and
 * target node rectangles. It computes a position from a label size and parameter, filters
 * candidates for an IEdgeLabelHolder, and creates a parameter from label bounds.
 * IEdgeLabelHolder.LabelModel is of this type.
 */
namespace App.Maps
{
	using App.Geometry;
	using GraphAlgorithms;
	
	internal interface INodeLabelModel
	{
		object DefaultParameter
		{
			get;
		}
		
		Point2 ComputePosition
			(Extent           labelSize,
			 IPathLayout      path,
			 IRectangle       sourceNode,
			 IRectangle       targetNode,
			 object           parameter);
		
		ObjectLinkedList FilterCandidates
			(IEdgeLabelHolder label,
			 IPathLayout      path,
			 IRectangle       sourceNode,
			 IRectangle       targetNode);
		
		object CreateModelParameter
			(Rectangle2       labelBounds,
			 IPathLayout      path,
			 IRectangle       sourceNode,
			 IRectangle       targetNode);
	}
}
