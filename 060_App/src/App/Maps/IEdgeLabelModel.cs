/*
 * Label model positioned against a single IRectangle. It gives a position from a label size and
 * parameter, candidates for an ILabelHolder, and a parameter from label bounds.
 * ILabelHolder.LabelModel is of this type.
 */
namespace App.Maps
{
	using App.Geometry;
	using GraphAlgorithms;
	
	internal interface IEdgeLabelModel
	{
		Point2 GetPosition
			(Extent           labelSize,
			 IRectangle       node,
			 object           parameter);
		
		ObjectLinkedList GetCandidates
			(ILabelHolder     label,
			 IRectangle       node);
		
		object GetModelParameter
			(Rectangle2       labelBounds,
			 IRectangle       node);
		
		object DefaultParameter
		{
			get;
		}
	}
}
