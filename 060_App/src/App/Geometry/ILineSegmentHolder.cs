/*
 * Extends ICursor with a read-only LineSegment, so one object is both a cursor and a source of a
 * segment.
 */
namespace App.Geometry
{
	using GraphAlgorithms;
	
	internal interface ILineSegmentHolder : ICursor
	{
		LineSegment LineSegment
		{
			get;
		}
	}
}
