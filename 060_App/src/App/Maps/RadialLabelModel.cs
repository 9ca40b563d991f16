using System;
using App.Geometry;
using GraphAlgorithms;

namespace App.Maps {
	/// <summary>
	/// Edge label model that places a label by distance and angle around the source node's center,
	/// with the angle measured relative to the first segment.
	/// </summary>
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
			// The source point is stored relative to the node center, so the box center is added
			// to make it absolute.
			sourcePoint = new Point2(sourcePoint.X + sourceBox.X + sourceBox.Width / 2.0, sourcePoint.Y + sourceBox.Y + sourceBox.Height / 2.0);
			Point2 type;
			if (edgeLayout.GetPointCount() == 0)
			{
				type = edgeLayout.TargetPoint;
				type = new Point2(type.X + targetBox.X + targetBox.Width / 2.0, type.Y + targetBox.Y + targetBox.Height / 2.0);
			}
			else
			{
				// When bends exist, the first bend gives the segment direction; bends are used as
				// absolute points.
				type = edgeLayout.GetPoint(0);
			}
			double angle = this.GetAngle(sourcePoint, type);
			Point2 sourcePoint2 = new Point2(labelBounds.X + labelBounds.Width / 2.0, labelBounds.Y + labelBounds.Height / 2.0);
			double num = this.GetAngle(sourcePoint, sourcePoint2);
			// The stored angle is relative to the segment direction, so the label turns along with
			// the edge.
			double num2 = num - angle;
			double num3 = sourcePoint2.X - sourcePoint.X;
			double num4 = sourcePoint2.Y - sourcePoint.Y;
			double length = (num3 == 0.0 && num4 == 0.0) ? 0.0 : Math.Sqrt(num3 * num3 + num4 * num4);
			return this.CreateParameter(length, num2);
		}

		private object CreateParameter(double radius, double theta)
		{
			return new RadialLabelModel.RadialParameter(radius, theta);
		}

		private double GetAngle(Point2 from, Point2 to)
		{
			double num = to.X - from.X;
			double num2 = to.Y - from.Y;
			return (num == 0.0 && num2 == 0.0) ? 0.0 : Math.Atan2(num2, num);
		}

		public virtual Point2 ComputePosition(Extent labelSize, IPathLayout edgeLayout, IRectangle sourceBox, IRectangle targetBox, object parameter)
		{
			Point2 sourcePoint = edgeLayout.SourcePoint;
			sourcePoint = new Point2(sourcePoint.X + sourceBox.X + sourceBox.Width / 2.0, sourcePoint.Y + sourceBox.Y + sourceBox.Height / 2.0);
			Point2 type;
			if (edgeLayout.GetPointCount() == 0)
			{
				type = edgeLayout.TargetPoint;
				type = new Point2(type.X + targetBox.X + targetBox.Width / 2.0, type.Y + targetBox.Y + targetBox.Height / 2.0);
			}
			else
			{
				type = edgeLayout.GetPoint(0);
			}
			double num = this.GetAngle(sourcePoint, type);
			// A null parameter falls back to radius 20 and theta 20 radians.
			RadialLabelModel.RadialParameter radialParameter = (parameter != null) ? ((RadialLabelModel.RadialParameter)parameter) : ((RadialLabelModel.RadialParameter)this.DefaultParameter);
			num += radialParameter.theta2;
			double num2 = Math.Cos(num);
			double num3 = Math.Sin(num);
			// Centers the label on the point found at radius along the rotated direction.
			return new Point2(sourcePoint.X + num2 * radialParameter.radius - labelSize.Width / 2.0, sourcePoint.Y + num3 * radialParameter.radius - labelSize.Height / 2.0);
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

			/// <summary>
			/// Packs radius and angle into a point, with X holding the radius and Y the theta.
			/// </summary>
			public virtual Point2 Point
			{
				get
				{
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
				return base.GetType() + " radius=" + this.radius + "  theta(deg)=" + GeometryUtils.RadiansToDegrees(this.theta2);
			}
		}
	}
}
