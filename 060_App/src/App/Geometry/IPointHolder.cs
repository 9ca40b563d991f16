/*
 * Extends ICursor with a read-only Point2, pairing the cursor's stepping members with a point
 * value.
 */
namespace App.Geometry
{
	using GraphAlgorithms;
	
	internal interface IPointHolder : ICursor
	{
		Point2 Point
		{
			get;
		}
	}
}
