/*
 * Converts between Cartesian Point2 objects from EuclideanGeometry and homogeneous points from the
 * given DefaultKernel. Evaluate and Reduce move points and segments into the kernel. Transform and
 * Simplify bring them back by dividing by w.
 */
using Collections;
using App.Geometry;

namespace GraphLayout
{
	internal class GeometryMapper : IExpressionSource
	{
		public GeometryMapper(DefaultKernel kernel) : this(EuclideanGeometry.GetInstance(), kernel)
		{
		}

		public GeometryMapper(EuclideanGeometry geometry, DefaultKernel kernel)
		{
			this.geometry = geometry;
			this.kernel = kernel;
		}

		public virtual IExpressionFactory GetFirstSource()
		{
			return this.geometry;
		}

		public virtual IExpressionFactory GetSecondSource()
		{
			return this.kernel;
		}

		public virtual object Evaluate(object value)
		{
			Point2 point = (Point2)value;
			return this.kernel.Create(point.X, point.Y);
		}

		public virtual object Transform(object value)
		{
			HomogeneousPoint point = (HomogeneousPoint)value;
			// A point with w = 0 gives infinite or NaN coordinates.
			return new Point2(point.XDouble() / point.WDouble(), point.YDouble() / point.WDouble());
		}

		public virtual object Reduce(object value)
		{
			LineSegment segment = (LineSegment)value;
			// Converts each endpoint first, then combines the pair with the kernel's Multiply.
			return this.kernel.Multiply((HomogeneousPoint)this.Evaluate(segment.FirstEndPoint), (HomogeneousPoint)this.Evaluate(segment.SecondEndPoint));
		}

		public virtual object Simplify(object value)
		{
			PointPair pair = (PointPair)value;
			return new LineSegment((Point2)this.Transform(pair.First()), (Point2)this.Transform(pair.Second()));
		}

		private EuclideanGeometry geometry;

		private DefaultKernel kernel;
	}
}
