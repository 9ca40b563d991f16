/*
 * Computes a label location from a node rectangle and the x, y, width and height doubles.
 */
namespace App.Maps
{
	using App.Geometry;
	
	internal interface ILabelPlacer
	{
		Point2 GetLabelLocation
			(IRectangle      node,
			 double          x,
			 double          y,
			 double          width,
			 double          height);
	}
}
