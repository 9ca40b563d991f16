/*
 * Mutable edge path: an ordered list of bend points plus a source and a target point, both
 * starting at Point2.Origin. The copy constructor fills a new list with another path's points and
 * takes over its end points, so later changes to this list leave that path's list untouched.
 */
namespace App.Maps
{
	using GraphLayout;
	using Collections;
	using App.Geometry;

	internal class EdgePathLayout : IPathLayout
	{
		private ObjectList points;
		private Point2 sourcePoint;
		private Point2 targetPoint;

		public EdgePathLayout()
		{
			sourcePoint = Point2.Origin;
			targetPoint = Point2.Origin;
			// The capacity of 5 only sizes the list; it starts empty, so GetPointCount returns 0.
			points = new ObjectList(5);
		}

		public EdgePathLayout(IPathLayout layout) : this()
		{
			for (int i = 0; i < layout.GetPointCount(); i++)
			{
				points.Add(layout.GetPoint(i));
			}
			sourcePoint = layout.SourcePoint;
			targetPoint = layout.TargetPoint;
		}

		public virtual int GetPointCount()
		{
			return points.Count;
		}

		public virtual Point2 GetPoint(int index)
		{
			return (Point2) points.GetElementAt(index);
		}

		/// <summary>
		/// The index must already exist; use AddPoint to make the path longer.
		/// </summary>
		public virtual void SetPoint(int index, double x, double y)
		{
			points.SetAt(index, new Point2(x, y));
		}

		public virtual void AddPoint(double x, double y)
		{
			points.Add(new Point2(x, y));
		}

		public virtual void ClearPoints()
		{
			points.Clear();
		}

		public virtual Point2 SourcePoint
		{
			get
			{
				return sourcePoint;
			}
			set
			{
				sourcePoint = value;
			}
		}

		public virtual Point2 TargetPoint
		{
			get
			{
				return targetPoint;
			}
			set
			{
				targetPoint = value;
			}
		}
	}
}
