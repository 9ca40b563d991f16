/*
 * Describes an edge label in polar coordinates around the edge's source end: a radius and an angle
 * measured from the direction of the edge's first segment. CreateModelParameter derives that pair
 * from existing label bounds, and ComputePosition turns it back into a top-left corner. Both
 * locate the source point and the segment direction the same way. FilterCandidates offers no
 * alternatives, only the label's current box and parameter.
 */
using System;
using App.Geometry;
using GraphAlgorithms;

namespace App.Maps {
	internal class RadialLabelModel : INodeLabelModel {
		public RadialLabelModel()
		{
		}

		public virtual object DefaultParameter
		{
			get
			{
				return new RadialLabelModel.RadialParameter(20.0, 20.0);
			}
		}

		public virtual object CreateModelParameter(Rectangle2 labelBounds, IPathLayout edgeLayout, IRectangle sourceBox, IRectangle targetBox)
		{
			Point2 sourcePoint = edgeLayout.SourcePoint;
			// Edge end points are offsets from their node's center, so adding the box center gives
			// absolute coordinates.
			sourcePoint = new Point2(sourcePoint.X + sourceBox.X + sourceBox.Width / 2.0, sourcePoint.Y + sourceBox.Y + sourceBox.Height / 2.0);
			Point2 directionPoint;
			// The first segment ends at the first bend, or at the absolute target point when the
			// path has no bends.
			if (edgeLayout.GetPointCount() == 0)
			{
				directionPoint = edgeLayout.TargetPoint;
				directionPoint = new Point2(directionPoint.X + targetBox.X + targetBox.Width / 2.0, directionPoint.Y + targetBox.Y + targetBox.Height / 2.0);
			}
			else
			{
				directionPoint = edgeLayout.GetPoint(0);
			}
			double angle = this.GetAngle(sourcePoint, directionPoint);
			Point2 labelCenter = new Point2(labelBounds.X + labelBounds.Width / 2.0, labelBounds.Y + labelBounds.Height / 2.0);
			double labelAngle = this.GetAngle(sourcePoint, labelCenter);
			// Example: source at (0,0), segment along +x (angle 0) and label center at (0,50) give
			// theta = π/2 - 0 = π/2 and radius 50. Because the angle is stored relative to the
			// segment, a changed segment direction turns the label with it.
			double theta = labelAngle - angle;
			double dx = labelCenter.X - sourcePoint.X;
			double dy = labelCenter.Y - sourcePoint.Y;
			double length = (dx == 0.0 && dy == 0.0) ? 0.0 : Math.Sqrt(dx * dx + dy * dy);
			return this.CreateParameter(length, theta);
		}

		private object CreateParameter(double radius, double theta)
		{
			return new RadialLabelModel.RadialParameter(radius, theta);
		}

		private double GetAngle(Point2 from, Point2 to)
		{
			double dx = to.X - from.X;
			double dy = to.Y - from.Y;
			// Coincident points yield angle 0 rather than an undefined direction.
			return (dx == 0.0 && dy == 0.0) ? 0.0 : Math.Atan2(dy, dx);
		}

		public virtual Point2 ComputePosition(Extent labelSize, IPathLayout edgeLayout, IRectangle sourceBox, IRectangle targetBox, object parameter)
		{
			Point2 sourcePoint = edgeLayout.SourcePoint;
			sourcePoint = new Point2(sourcePoint.X + sourceBox.X + sourceBox.Width / 2.0, sourcePoint.Y + sourceBox.Y + sourceBox.Height / 2.0);
			Point2 directionPoint;
			if (edgeLayout.GetPointCount() == 0)
			{
				directionPoint = edgeLayout.TargetPoint;
				directionPoint = new Point2(directionPoint.X + targetBox.X + targetBox.Width / 2.0, directionPoint.Y + targetBox.Y + targetBox.Height / 2.0);
			}
			else
			{
				directionPoint = edgeLayout.GetPoint(0);
			}
			double angle = this.GetAngle(sourcePoint, directionPoint);
			// A null parameter falls back to a fresh default.
			RadialLabelModel.RadialParameter radialParameter = (parameter != null) ? ((RadialLabelModel.RadialParameter)parameter) : ((RadialLabelModel.RadialParameter)this.DefaultParameter);
			angle += radialParameter.theta2;
			double cos = Math.Cos(angle);
			double sin = Math.Sin(angle);
			// The polar point is the label's center, hence the half-size shift to the top-left
			// corner; the example above yields center (0,50).
			return new Point2(sourcePoint.X + cos * radialParameter.radius - labelSize.Width / 2.0, sourcePoint.Y + sin * radialParameter.radius - labelSize.Height / 2.0);
		}

		public virtual ObjectLinkedList FilterCandidates(IEdgeLabelHolder label, IPathLayout edgeLayout, IRectangle sourceBox, IRectangle targetBox)
		{
			Rectangle2 box = label.Box;
			ObjectLinkedList candidates = new ObjectLinkedList();
			candidates.Add(new EdgePlacedLabel(box.Location, box, label.ModelParameter, label));
			return candidates;
		}

		public class RadialParameter
		{
			/// <summary>
			/// Radius used when the parameterless constructor is chosen.
			/// </summary>
			internal double radius = 50.0;

			internal double theta2;

			public RadialParameter()
			{
			}

			public RadialParameter(double radius, double theta)
			{
				this.radius = radius;
				this.theta2 = theta;
			}

			public virtual Point2 Point
			{
				get
				{
					// Packs radius and angle into a point's two fields; it is not a Cartesian
					// position.
					return new Point2(this.radius, this.theta2);
				}
			}

			public virtual void Set(double radius, double theta)
			{
				this.radius = radius;
				this.theta2 = theta;
			}

			public override string ToString()
			{
				// The angle is stored in radians and shown in degrees.
				return base.GetType() + " radius=" + this.radius + "  theta(deg)=" + GeometryUtils.RadiansToDegrees(this.theta2);
			}
		}
	}
}
