/*
 * Models an axis-aligned rectangle from four abstract getters (X, Y, Width, Height) and one
 * abstract writer, SetFrame. The derived extents, the containment, overlap and segment tests, and
 * union and intersection are all built on these. Most writers (Frame, the Set* helpers,
 * IntersectInto, UnionInto) go through SetBounds, which by default forwards to SetFrame. Add(x, y)
 * and Rect call SetFrame directly. FrameRectangle is the nested concrete form that stores the four
 * values in fields.
 */
using System;
using GraphLayout;

namespace Geometry
{
	internal abstract class RectangleBase : ICloneable
	{
		/// <summary>
		/// Bit flags that GetOutcode combines to report which sides a point lies outside; a point
		/// left of and above the box gets 1 | 2 = 3.
		/// </summary>
		public const int LeftFlag = 1;

		public const int TopFlag = 2;

		public const int RightFlag = 4;

		public const int BottomFlag = 8;

		public virtual double MinX
		{
			get
			{
				return X;
			}
		}

		public virtual double MinY
		{
			get
			{
				return Y;
			}
		}

		public virtual double MaxX
		{
			get
			{
				return X + Width;
			}
		}

		public virtual double MaxY
		{
			get
			{
				return Y + Height;
			}
		}

		public virtual double CenterX
		{
			get
			{
				return X + Width / 2.0;
			}
		}

		public virtual double CenterY
		{
			get
			{
				return Y + Height / 2.0;
			}
		}

		/// <summary>
		/// The getter builds a fresh FrameRectangle snapshot, so changing the result does not move
		/// this rectangle. The setter copies the four values in through SetBounds.
		/// </summary>
		public virtual RectangleBase Frame
		{
			get
			{
				return new FrameRectangle(X, Y, Width, Height);
			}
			set
			{
				SetBounds(value.X, value.Y, value.Width, value.Height);
			}
		}

		public abstract double X
		{
			get;
		}

		public abstract double Y
		{
			get;
		}

		public abstract double Width
		{
			get;
		}

		public abstract double Height
		{
			get;
		}

		public abstract bool Empty
		{
			get;
		}

		public virtual RectangleBase Rect
		{
			set
			{
				SetFrame(value.X, value.Y, value.Width, value.Height);
			}
		}

		public virtual RectangleBase Bounds2D
		{
			get
			{
				return (RectangleBase)Clone();
			}
		}

		/// <summary>
		/// Rounds outward so the integer box always covers the double one: minimum edges are
		/// floored and maximum edges ceiled. For example, X = 1.2 and Width = 2.5 give minX 1, maxX
		/// ceil(3.7) = 4, width 3.
		/// </summary>
		public virtual GraphBounds Bounds
		{
			get
			{
				int minX;
				minX = (int)Math.Floor(MinX);
				int minY;
				minY = (int)Math.Floor(MinY);
				int maxX;
				maxX = (int)Math.Ceiling(MaxX);
				int maxY;
				maxY = (int)Math.Ceiling(MaxY);
				return new GraphBounds(minX, minY, maxX - minX, maxY - minY);
			}
		}

		internal virtual void SetLocationAndSize(PointBase location, App.Geometry.Extent size)
		{
			SetBounds(location.X, location.Y, size.Width, size.Height);
		}

		/// <summary>
		/// Accepts the two corners in any order and normalizes to a top-left origin with
		/// non-negative size; corners (5,1) and (2,4) give X = 2, Y = 1, Width = 3, Height = 3.
		/// </summary>
		public virtual void SetFromCorners(double x1, double y1, double x2, double y2)
		{
			double left;
			double width;
			if (x1 < x2)
			{
				left = x1;
				width = x2 - x1;
			}
			else
			{
				left = x2;
				width = x1 - x2;
			}
			double top;
			double height;
			if (y1 < y2)
			{
				top = y1;
				height = y2 - y1;
			}
			else
			{
				top = y2;
				height = y1 - y2;
			}
			SetBounds(left, top, width, height);
		}

		public virtual void SetFromCornerPoints(PointBase corner1, PointBase corner2)
		{
			SetFromCorners(corner1.X, corner1.Y, corner2.X, corner2.Y);
		}

		/// <summary>
		/// Mirrors the corner around the center, so each side is twice the absolute offset; center
		/// (10,10) with corner (13,6) gives X = 7, Y = 6, Width = 6, Height = 8.
		/// </summary>
		public virtual void SetFromCenterAndCorner(double centerX, double centerY, double cornerX, double cornerY)
		{
			double halfWidth;
			halfWidth = Math.Abs(cornerX - centerX);
			double halfHeight;
			halfHeight = Math.Abs(cornerY - centerY);
			SetBounds(centerX - halfWidth, centerY - halfHeight, halfWidth * 2.0, halfHeight * 2.0);
		}

		public virtual void SetFromCenterPoints(PointBase center, PointBase corner)
		{
			SetFromCenterAndCorner(center.X, center.Y, corner.X, corner.Y);
		}

		public virtual object Clone()
		{
			return MemberwiseClone();
		}

		public abstract void SetFrame(double x, double y, double width, double height);

		public abstract int GetOutcode(double px, double py);

		public abstract RectangleBase CreateIntersection(RectangleBase other);

		public abstract RectangleBase CreateUnion(RectangleBase other);

		/// <summary>
		/// A subclass overriding SetBounds or SetFrame must keep both consistent, because writers
		/// are split between the two.
		/// </summary>
		public virtual void SetBounds(double x, double y, double width, double height)
		{
			SetFrame(x, y, width, height);
		}

		/// <summary>
		/// First checks whether either endpoint lies inside, with edges inclusive. Otherwise it
		/// tests the segment against both diagonals, because a segment that passes through the box
		/// without an endpoint in it must cross one of them.
		/// </summary>
		public virtual bool IntersectsSegment(double x1, double y1, double x2, double y2)
		{
			double x;
			x = X;
			double y;
			y = Y;
			double right;
			right = x + Width;
			double bottom;
			bottom = y + Height;
			if ((x <= x1 && x1 <= right && y <= y1 && y1 <= bottom) || (x <= x2 && x2 <= right && y <= y2 && y2 <= bottom) || SegmentsIntersect(x, y, right, bottom, x1, y1, x2, y2))
			{
				return true;
			}
			return SegmentsIntersect(right, y, x, bottom, x1, y1, x2, y2);
		}

		/// <summary>
		/// Shifts everything so segment A starts at the origin. cross1 and cross2 then give the
		/// side of A's line on which each endpoint of B lies. cross3, and the expression cross1 +
		/// cross3 - cross2, give the sides of B's line on which A's start and end lie.
		/// </summary>
		private static bool SegmentsIntersect(double ax1, double ay1, double ax2, double ay2, double bx1, double by1, double bx2, double by2)
		{
			ax2 -= ax1;
			ay2 -= ay1;
			bx1 -= ax1;
			by1 -= ay1;
			bx2 -= ax1;
			by2 -= ay1;
			double cross1;
			cross1 = ax2 * by1 - bx1 * ay2;
			double cross2;
			cross2 = ax2 * by2 - bx2 * ay2;
			// Both endpoints of B lie on A's line, so this falls back to a one-dimensional overlap
			// test on x, or on y when A is vertical. A zero-length A returns false here.
			if (cross1 == 0.0 && cross2 == 0.0)
			{
				if (ax2 != 0.0)
				{
					// B's endpoints lie on opposite sides of A's start, or one lies on it, so B
					// covers that start and they overlap.
					if (!(bx2 * bx1 <= 0.0))
					{
						// Both endpoints of B are on one side of A's start. If that side is
						// opposite A's direction they miss; otherwise they overlap only if an
						// endpoint falls within A's length.
						if (!(bx1 * ax2 >= 0.0))
						{
							return false;
						}
						if (!(ax2 > 0.0))
						{
							if (!(bx1 >= ax2))
							{
								return bx2 >= ax2;
							}
							return true;
						}
						if (!(bx1 <= ax2))
						{
							return bx2 <= ax2;
						}
						return true;
					}
					return true;
				}
				if (ay2 != 0.0)
				{
					if (!(by2 * by1 <= 0.0))
					{
						if (!(by1 * ay2 >= 0.0))
						{
							return false;
						}
						if (!(ay2 > 0.0))
						{
							if (!(by1 >= ay2))
							{
								return by2 >= ay2;
							}
							return true;
						}
						if (!(by1 <= ay2))
						{
							return by2 <= ay2;
						}
						return true;
					}
					return true;
				}
				return false;
			}
			double cross3;
			cross3 = bx1 * by2 - bx2 * by1;
			// B straddles A's line; they intersect only if A's two ends also lie on opposite sides
			// of B's line, or one lies on it.
			if (cross1 * cross2 <= 0.0)
			{
				return cross3 * (cross1 + cross3 - cross2) <= 0.0;
			}
			return false;
		}

		public virtual int GetPointOutcode(PointBase point)
		{
			return GetOutcode(point.X, point.Y);
		}

		/// <summary>
		/// Uses half-open bounds: the left and top edges are inside, the right and bottom edges are
		/// not. With X = 0 and Width = 10, the point at x = 10 is outside. An empty rectangle
		/// contains no point.
		/// </summary>
		public virtual bool Contains(double px, double py)
		{
			if (Empty)
			{
				return false;
			}
			double x;
			x = X;
			double y;
			y = Y;
			double right;
			right = x + Width;
			double bottom;
			bottom = y + Height;
			if (x <= px && px < right && y <= py)
			{
				return py < bottom;
			}
			return false;
		}

		/// <summary>
		/// The overlap must have positive area, so rectangles that only share an edge do not
		/// intersect. An empty self, or a non-positive argument width or height, returns false.
		/// </summary>
		public virtual bool IntersectsRect(double rx, double ry, double rw, double rh)
		{
			if (Empty || rw <= 0.0 || rh <= 0.0)
			{
				return false;
			}
			double x;
			x = X;
			double y;
			y = Y;
			double right;
			right = x + Width;
			double bottom;
			bottom = y + Height;
			if (rx + rw > x && rx < right && ry + rh > y)
			{
				return ry < bottom;
			}
			return false;
		}

		/// <summary>
		/// Unlike the point test, the edges are inclusive here, so a rectangle contains one
		/// identical to itself.
		/// </summary>
		public virtual bool Contains(double rx, double ry, double rw, double rh)
		{
			if (Empty || rw <= 0.0 || rh <= 0.0)
			{
				return false;
			}
			double x;
			x = X;
			double y;
			y = Y;
			double right;
			right = x + Width;
			double bottom;
			bottom = y + Height;
			if (x <= rx && rx + rw <= right && y <= ry)
			{
				return ry + rh <= bottom;
			}
			return false;
		}

		/// <summary>
		/// All four extremes are read before target is written, so target may be one of the inputs.
		/// Disjoint inputs give a negative width or height rather than a clamped zero.
		/// </summary>
		public static void IntersectInto(RectangleBase first, RectangleBase second, RectangleBase target)
		{
			double minX;
			minX = Math.Max(first.MinX, second.MinX);
			double minY;
			minY = Math.Max(first.MinY, second.MinY);
			double maxX;
			maxX = Math.Min(first.MaxX, second.MaxX);
			double maxY;
			maxY = Math.Min(first.MaxY, second.MaxY);
			target.SetBounds(minX, minY, maxX - minX, maxY - minY);
		}

		/// <summary>
		/// Emptiness is not checked, so an empty rectangle's position still stretches the union.
		/// </summary>
		public static void UnionInto(RectangleBase first, RectangleBase second, RectangleBase target)
		{
			double minX;
			minX = Math.Min(first.MinX, second.MinX);
			double minY;
			minY = Math.Min(first.MinY, second.MinY);
			double maxX;
			maxX = Math.Max(first.MaxX, second.MaxX);
			double maxY;
			maxY = Math.Max(first.MaxY, second.MaxY);
			target.SetBounds(minX, minY, maxX - minX, maxY - minY);
		}

		/// <summary>
		/// Grows the rectangle just enough to cover the point; from X = 0, Y = 0, W = 2, H = 2,
		/// adding (5, -1) gives X = 0, Y = -1, W = 5, H = 3.
		/// </summary>
		public virtual void Add(double px, double py)
		{
			double minX;
			minX = Math.Min(MinX, px);
			double minY;
			minY = Math.Min(MinY, py);
			double maxX;
			maxX = Math.Max(MaxX, px);
			double maxY;
			maxY = Math.Max(MaxY, py);
			SetFrame(minX, minY, maxX - minX, maxY - minY);
		}

		public virtual void Add(PointBase point)
		{
			Add(point.X, point.Y);
		}

		public virtual void Add(RectangleBase other)
		{
			// Passes this as both input and target, which works because UnionInto reads every
			// bound before writing.
			UnionInto(this, other, this);
		}

		/// <summary>
		/// Folds each coordinate's long form to 32 bits and combines the four with factor 31. Zero
		/// is mapped straight to 0L, so 0.0 and -0.0, which Equals treats as equal, hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			double x;
			x = X;
			double y;
			y = Y;
			double w;
			w = Width;
			double h;
			h = Height;
			long bits;
			bits = ((!(x != 0.0)) ? 0L : UtilityHelpers.ReinterpretDoubleAsLong(x));
			int hash;
			hash = (int)(bits ^ (bits >> 32));
			bits = ((!(y != 0.0)) ? 0L : UtilityHelpers.ReinterpretDoubleAsLong(y));
			hash = 31 * hash + (int)(bits ^ (bits >> 32));
			bits = ((!(w != 0.0)) ? 0L : UtilityHelpers.ReinterpretDoubleAsLong(w));
			hash = 31 * hash + (int)(bits ^ (bits >> 32));
			bits = ((!(h != 0.0)) ? 0L : UtilityHelpers.ReinterpretDoubleAsLong(h));
			hash = 31 * hash + (int)(bits ^ (bits >> 32));
			return hash;
		}

		/// <summary>
		/// Compares only the four getter values, so instances of different subclasses with the same
		/// geometry are equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == this)
			{
				return true;
			}
			if (obj is RectangleBase)
			{
				RectangleBase other;
				other = (RectangleBase)obj;
				if (X == other.X && Y == other.Y && Width == other.Width)
				{
					return Height == other.Height;
				}
				return false;
			}
			return false;
		}

		public virtual bool Contains(RectangleBase other)
		{
			return Contains(other.X, other.Y, other.Width, other.Height);
		}

		public virtual bool Intersects(RectangleBase other)
		{
			return IntersectsRect(other.X, other.Y, other.Width, other.Height);
		}

		/// <summary>
		/// Concrete rectangle whose fields are internal and are read directly elsewhere, for
		/// example by the tree layouter after packing. The parameterless constructor leaves all
		/// four at zero, so the new instance is Empty.
		/// </summary>
		public class FrameRectangle : RectangleBase
		{
			internal double x;

			internal double y;

			internal double width;

			internal double height;

			public override double X
			{
				get
				{
					return x;
				}
			}

			public override double Y
			{
				get
				{
					return y;
				}
			}

			public override double Width
			{
				get
				{
					return width;
				}
			}

			public override double Height
			{
				get
				{
					return height;
				}
			}

			/// <summary>
			/// Empty when either side is zero or negative, so a zero-width line counts as empty.
			/// </summary>
			public override bool Empty
			{
				get
				{
					if (!(width <= 0.0))
					{
						return height <= 0.0;
					}
					return true;
				}
			}

			public override RectangleBase Rect
			{
				set
				{
					x = value.X;
					y = value.Y;
					width = value.Width;
					height = value.Height;
				}
			}

			public override RectangleBase Bounds2D
			{
				get
				{
					return new FrameRectangle(x, y, width, height);
				}
			}

			public FrameRectangle()
			{
			}

			public FrameRectangle(double x, double y, double width, double height)
			{
				SetFrame(x, y, width, height);
			}

			public override void SetFrame(double newX, double newY, double newWidth, double newHeight)
			{
				x = newX;
				y = newY;
				width = newWidth;
				height = newHeight;
			}

			/// <summary>
			/// A non-positive width sets both horizontal flags (1 | 4 = 5) and a non-positive
			/// height sets both vertical flags (2 | 8 = 10), so every point is outside an empty
			/// rectangle. Otherwise edges count as inside; with x = 0 and width 10, px = 12 gives
			/// 4.
			/// </summary>
			public override int GetOutcode(double px, double py)
			{
				int num;
				num = 0;
				if (width <= 0.0)
				{
					num |= 0x5;
				}
				else if (px < x)
				{
					num |= 1;
				}
				else if (px > x + width)
				{
					num |= 4;
				}
				if (height <= 0.0)
				{
					num |= 0xA;
				}
				else if (py < y)
				{
					num |= 2;
				}
				else if (py > y + height)
				{
					num |= 8;
				}
				return num;
			}

			public override RectangleBase CreateIntersection(RectangleBase other)
			{
				RectangleBase result;
				result = new FrameRectangle();
				IntersectInto(this, other, result);
				return result;
			}

			public override RectangleBase CreateUnion(RectangleBase other)
			{
				RectangleBase result;
				result = new FrameRectangle();
				UnionInto(this, other, result);
				return result;
			}

			public override string ToString()
			{
				return GetType().FullName + "[x=" + x + ",y=" + y + ",width=" + width + ",height=" + height + "]";
			}
		}
	}
}
