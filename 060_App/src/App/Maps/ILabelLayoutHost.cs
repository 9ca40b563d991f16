/*
 * Supplies label placement with node layouts (IRectangle), edge layouts (IPathLayout), their label
 * holders and the overall graph bounds, with nodes and edges passed as object.
 */
namespace App.Maps
{
	using global::Geometry;
	
	internal interface ILabelLayoutHost
	{
		IRectangle GetNodeLayout
			(object node);
		
		IPathLayout GetEdgeLayout
			(object edge);
		
		ILabelHolder[] GetNodeLabels
			(object node);

		IEdgeLabelHolder[] GetEdgeLabels
			(object edge);
		
		GraphBounds GetBounds();
	}
}
