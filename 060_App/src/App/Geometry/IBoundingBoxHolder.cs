/*
 * Read-only contract for objects that expose a Rectangle2 bounding box; no setter is declared.
 */
namespace App.Geometry
{
	internal interface IBoundingBoxHolder
	{
		Rectangle2 BoundingBox
		{
			get;
		}
	}
}
