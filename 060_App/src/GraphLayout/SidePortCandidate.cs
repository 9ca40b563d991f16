/*
 * Maps an along/outward pair to a point beside one side (0..3) of a rectangle. Offset gives the x
 * offset and Scale the y offset from the rectangle's center, and CreatePoint adds both to the
 * center, read from bounds at call time. Along runs from one corner of the side and outward moves
 * away from the rectangle; isMirrored starts along from the opposite corner.
 */
using App.Geometry;
using System;

namespace GraphLayout
{
	internal class SidePortCandidate : AbstractBoxLayout
	{
		protected int side;

		protected bool isMirrored;

		protected App.Maps.IRectangle bounds;

		public SidePortCandidate(App.Maps.IRectangle bounds, int side, bool isMirrored)
		{
			this.bounds = bounds;
			this.side = side;
			this.isMirrored = isMirrored;
		}

		/// <summary>
		/// Any side outside 0..3 throws. Example: 40x20 bounds at (0,0), side 0, along 5, outward
		/// 0: unmirrored Offset is -20+5 = -15 and Scale is -10, so CreatePoint gives (5, 0);
		/// mirrored Offset is 20-5 = 15, giving (35, 0).
		/// </summary>
		public override double Offset(double along, double outward)
		{
			double result;
			if (this.isMirrored)
			{
				switch (this.side)
				{
				default:
					throw new Exception("Cannot be!");
				case 0:
					result = this.bounds.Width * 0.5 - along;
					break;
				case 1:
					result = this.bounds.Width * 0.5 + outward;
					break;
				case 2:
					result = this.bounds.Width * -0.5 + along;
					break;
				case 3:
					result = this.bounds.Width * -0.5 - outward;
					break;
				}
			}
			else
			{
				switch (this.side)
				{
				default:
					throw new Exception("Cannot be!");
				case 0:
					result = this.bounds.Width * -0.5 + along;
					break;
				case 1:
					result = this.bounds.Width * 0.5 + outward;
					break;
				case 2:
					result = this.bounds.Width * 0.5 - along;
					break;
				case 3:
					result = this.bounds.Width * -0.5 - outward;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// On sides 0 and 2, outward changes y (side 0 toward smaller y, side 2 toward larger y).
		/// On sides 1 and 3, along changes y: unmirrored it starts at the smaller y on side 1 and
		/// at the larger y on side 3, and mirroring swaps these.
		/// </summary>
		public override double Scale(double along, double outward)
		{
			double result;
			if (this.isMirrored)
			{
				switch (this.side)
				{
				default:
					throw new Exception("Cannot be!");
				case 0:
					result = this.bounds.Height * -0.5 - outward;
					break;
				case 1:
					result = this.bounds.Height * 0.5 - along;
					break;
				case 2:
					result = this.bounds.Height * 0.5 + outward;
					break;
				case 3:
					result = this.bounds.Height * -0.5 + along;
					break;
				}
			}
			else
			{
				switch (this.side)
				{
				default:
					throw new Exception("Cannot be!");
				case 0:
					result = this.bounds.Height * -0.5 - outward;
					break;
				case 1:
					result = this.bounds.Height * -0.5 + along;
					break;
				case 2:
					result = this.bounds.Height * 0.5 + outward;
					break;
				case 3:
					result = this.bounds.Height * 0.5 - along;
					break;
				}
			}
			return result;
		}

		public override Point2 CreatePoint(double along, double outward)
		{
			return new Point2(this.bounds.X + this.bounds.Width * 0.5 + this.Offset(along, outward), this.bounds.Y + this.bounds.Height * 0.5 + this.Scale(along, outward));
		}
	}
}
