/*
 * Editable path: indexed points with a count, settable source and target points, and methods to
 * set, add and clear points.
 */
namespace App.Maps
{
	using App.Geometry;
	
	internal interface IPathLayout
	{
		int GetPointCount
			();
		
		Point2 GetPoint
			(int index);
		
		Point2 SourcePoint
		{
			get; set;
		}
		
		Point2 TargetPoint
		{
			get; set;
		}
		
		void SetPoint
			(int index,
			 double x,
			 double y);
		
		void AddPoint
			(double x,
			 double y);
		
		void ClearPoints
			();
	}
}
