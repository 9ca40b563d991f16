/*
 * Represents a segment between two homogeneous points and answers containment and intersection
 * questions through an IValueOperations kernel. The constructor precomputes the scaled direction
 * components leftCross and rightCross and orders the endpoints by the kernel's comparer. Contains,
 * Intersects and FindIntersection build on these values, and ComputeIntersection solves the two
 * line equations exactly.
 */
using System;
using System.Collections;

namespace GraphLayout
{
	internal class PointPair
	{
		protected IValueOperations operations;

		private HomogeneousPoint source;

		private HomogeneousPoint target;

		private HomogeneousPoint lowerPoint;

		private HomogeneousPoint upperPoint;

		private INumber leftCross;

		private INumber rightCross;

		public PointPair(HomogeneousPoint source, HomogeneousPoint target, PredicateKernel kernel)
		{
			this.source = source;
			this.target = target;
			// leftCross = tx*sw - sx*tw and rightCross = ty*sw - sy*tw: the direction from source
			// to target multiplied by sw*tw, which stays exact because nothing is divided by W.
			this.leftCross = this.target.X().Multiply(this.source.W()).Subtract(this.source.X().Multiply(this.target.W()));
			this.rightCross = this.target.Y().Multiply(this.source.W()).Subtract(this.source.Y().Multiply(this.target.W()));
			this.operations = kernel;
			// lowerPoint and upperPoint hold the endpoints in the comparer's order, which gives
			// Contains an inclusive range.
			if (this.operations.GetAddOperator().Compare(this.source, this.target) < 0)
			{
				this.lowerPoint = this.source;
				this.upperPoint = this.target;
			}
			else
			{
				this.lowerPoint = this.target;
				this.upperPoint = this.source;
			}
		}

		public PointPair(HomogeneousPoint source, HomogeneousPoint target) : this(source, target, PredicateKernel.GetInstance())
		{
		}

		public virtual HomogeneousPoint First()
		{
			return this.source;
		}

		public virtual HomogeneousPoint Second()
		{
			return this.target;
		}

		public virtual INumber LeftCross()
		{
			return this.leftCross;
		}

		public virtual INumber RightCross()
		{
			return this.rightCross;
		}

		public virtual bool IsDegenerate()
		{
			return this.source.Equals(this.target);
		}

		public virtual bool Contains(HomogeneousPoint point)
		{
			bool result;
			if (this.IsDegenerate())
			{
				result = this.source.Equals(point);
			}
			else
			{
				HomogeneousPoint first = this.First();
				HomogeneousPoint second = this.Second();
				// A nonzero Clamp result rejects the point. Otherwise the point must fall between
				// lowerPoint and upperPoint in the comparer's order, endpoints included.
				if (this.operations.Clamp(first, second, point) != 0)
				{
					result = false;
				}
				else
				{
					IComparer comparer = this.operations.GetAddOperator();
					result = (comparer.Compare(this.lowerPoint, point) <= 0 && comparer.Compare(point, this.upperPoint) <= 0);
				}
			}
			return result;
		}

		public virtual bool ContainsStrictly(HomogeneousPoint point)
		{
			return !point.Equals(this.source) && !point.Equals(this.target) && this.Contains(point);
		}

		public virtual bool Intersects(PointPair other)
		{
			bool result;
			if (this.IsDegenerate())
			{
				result = other.Contains(this.source);
			}
			else if (other.IsDegenerate())
			{
				result = this.Contains(other.First());
			}
			else
			{
				// operations.Compare gives each endpoint a value against the other segment. If
				// both of other's endpoints give 0, the segments overlap when any endpoint lies in
				// the other segment. Otherwise each segment's endpoints must give different
				// values, so an endpoint lying on the other line (0 against 1) still counts as a
				// hit.
				int otherFirstSide = this.operations.Compare(this, other.First());
				int otherSecondSide = this.operations.Compare(this, other.Second());
				int firstSide = this.operations.Compare(other, this.First());
				int secondSide = this.operations.Compare(other, this.Second());
				if (otherFirstSide == 0 && otherSecondSide == 0)
				{
					result = (other.Contains(this.First()) || other.Contains(this.Second()) || this.Contains(other.First()) || this.Contains(other.Second()));
				}
				else
				{
					result = (otherFirstSide != otherSecondSide && firstSide != secondSide);
				}
			}
			return result;
		}

		public virtual HomogeneousPoint FindIntersection(PointPair other)
		{
			HomogeneousPoint first = this.source;
			HomogeneousPoint second = this.target;
			HomogeneousPoint otherFirst = other.First();
			HomogeneousPoint otherSecond = other.Second();
			HomogeneousPoint result;
			if (this.IsDegenerate())
			{
				if (other.Contains(first))
				{
					result = first;
				}
				else
				{
					result = null;
				}
			}
			else if (other.IsDegenerate())
			{
				if (this.Contains(otherFirst))
				{
					result = otherFirst;
				}
				else
				{
					result = null;
				}
			}
			else
			{
				int otherFirstSide = this.operations.Compare(this, other.First());
				int otherSecondSide = this.operations.Compare(this, other.Second());
				int firstSide = this.operations.Compare(other, this.First());
				int secondSide = this.operations.Compare(other, this.Second());
				// In the collinear case the result is the first of this.source, this.target,
				// other's first and other's second that lies in the other segment.
				if (otherFirstSide == 0 && otherSecondSide == 0)
				{
					if (other.Contains(first))
					{
						result = first;
					}
					else if (other.Contains(second))
					{
						result = second;
					}
					else if (this.Contains(otherFirst))
					{
						result = otherFirst;
					}
					else if (this.Contains(otherSecond))
					{
						result = otherSecond;
					}
					else
					{
						result = null;
					}
				}
				else if (otherFirstSide != otherSecondSide && firstSide != secondSide)
				{
					result = this.ComputeIntersection(other);
				}
				else
				{
					result = null;
				}
			}
			return result;
		}

		public virtual HomogeneousPoint ComputeIntersection(PointPair other)
		{
			HomogeneousPoint first = this.source;
			HomogeneousPoint second = this.target;
			HomogeneousPoint otherFirst = other.First();
			HomogeneousPoint otherSecond = other.Second();
			// With direction (L, R) = (leftCross, rightCross) and constant c = X2*Y1 - X1*Y2 for
			// each segment, the lines meet at x = (c2*L1 - c1*L2) / d and y = (c2*R1 - c1*R2) / d,
			// where d = R1*L2 - R2*L1, which is zero for parallel lines. Example with W = 1:
			// (0,0)-(2,2) against (0,2)-(2,0) gives d = 8, c1 = 0 and c2 = 4, hence (8, 8, 8),
			// that is (1, 1).
			INumber denominator = this.rightCross.Multiply(other.LeftCross()).Subtract(other.RightCross().Multiply(this.leftCross));
			HomogeneousPoint result;
			if (denominator.GetSign() == 0)
			{
				result = null;
			}
			else
			{
				INumber ownConstant = second.X().Multiply(first.Y()).Subtract(first.X().Multiply(second.Y()));
				INumber otherConstant = otherSecond.X().Multiply(otherFirst.Y()).Subtract(otherFirst.X().Multiply(otherSecond.Y()));
				INumber x = otherConstant.Multiply(this.leftCross).Subtract(ownConstant.Multiply(other.LeftCross()));
				INumber y = otherConstant.Multiply(this.rightCross).Subtract(ownConstant.Multiply(other.RightCross()));
				result = new HomogeneousPoint(x, y, denominator);
			}
			return result;
		}

		public override bool Equals(object @object)
		{
			bool result;
			if (@object == this)
			{
				result = true;
			}
			else if (!(@object is PointPair))
			{
				result = false;
			}
			else
			{
				// The endpoints must match in the same order, so a reversed segment is not equal.
				PointPair other = (PointPair)@object;
				if (!other.First().Equals(this.source))
				{
					result = false;
				}
				else
				{
					@object = other.Second();
					result = @object.Equals(this.target);
				}
			}
			return result;
		}

		public override string ToString()
		{
			return string.Concat(new object[]
			{
				"[S: ",
				this.source,
				" - T:",
				this.target,
				"]"
			});
		}
	}
}
