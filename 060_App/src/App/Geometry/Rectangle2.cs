/*
 * Axis-aligned rectangle: Left and Top give the corner, and the width and height come from the
 * Extent base class. Containment uses half-open bounds, and Intersects only reports a true overlap
 * of area. Equals and CompareTo take the position first and then the size, and the hash combines
 * both. The rectangle serves as its own bounding box.
 */
using System.Runtime.CompilerServices;
using GraphLayout;

namespace App.Geometry
{
    internal class Rectangle2 : Extent, IBoundingBoxHolder
    {
        public Rectangle2() : base(0.0, 0.0)
        {
            this.Top = 0.0;
            this.Left = 0.0;
        }

        /// <summary>
        /// Keeps the passed point as Location, so that getter does not build a second instance.
        /// </summary>
        public Rectangle2(Point2 pos, Extent size) : base(size.widthValue, size.heightValue)
        {
            this.Left = pos.XCoord;
            this.Top = pos.YCoord;
            this.location = pos;
        }

        public Rectangle2(double x, double y, double width, double height) : base(width, height)
        {
            this.Left = x;
            this.Top = y;
        }
        public double X => this.Left;
        public double Y => this.Top;

        /// <summary>
        /// Created lazily from Left and Top when no point was given to the constructor, then cached
        /// for later reads.
        /// </summary>
        public Point2 Location
        {
            get
            {
                if (this.location == null)
                    this.location = new Point2(this.Left, this.Top);
                return this.location;
            }
        }

        public virtual Rectangle2 BoundingBox => this;
        /// <summary>
        /// A point is inside when it lies in [Left, Left+width) and in [Top, Top+height). For
        /// (0,0,10,5), (0,0) is inside but (10,2) is not.
        /// </summary>
        public virtual bool Contains(double x, double y)
        {
            if (x < this.Left || x - this.Left >= this.widthValue || y < this.Top)
                return false;
            return (y - this.Top < this.heightValue);
        }

        public virtual bool Contains(Point2 point) => this.Contains(point.XCoord, point.YCoord);
        public virtual bool Contains(Rectangle2 rectangle) => this.Contains(rectangle.Left, rectangle.Top, rectangle.widthValue, rectangle.heightValue);

        /// <summary>
        /// The top-left corner must pass the half-open test, while the far corner only needs to lie
        /// within the closed bounds, so a rectangle contains an identical copy of itself.
        /// </summary>
        public virtual bool Contains(double x, double y, double width, double height)
        {
            if (!this.Contains(x, y)) return false;
            return x + width >= this.Left && x + width - this.Left <= this.widthValue &&
                   y + height >= this.Top && y + height - this.Top <= this.heightValue;
        }
        /// <summary>
        /// Rectangles that only share an edge do not intersect: for (0,0,10,10) and (10,0,5,5),
        /// 0+10 &lt;= 10 gives false.
        /// </summary>
        public static bool Intersects(Rectangle2 first, Rectangle2 second)
        {
            if (first.Left + first.widthValue <= second.Left ||
                first.Top + first.heightValue <= second.Top ||
                first.Left >= second.Left + second.widthValue)
                return false;
            return first.Top < (second.Top + second.heightValue);
        }

        public override string ToString() => "[" + this.Left + ',' + this.Top + ',' + this.widthValue + ',' + this.heightValue + ']';

        public override int GetHashCode()
        {
            // Left and Top are normalized so that -0.0 hashes like 0.0, matching the ==
            // comparisons in Equals.
            long num = UtilityHelpers.ReinterpretDoubleAsLong(this.Left == 0.0 ? 0.0 : this.Left) >> 1 ^ UtilityHelpers.ReinterpretDoubleAsLong(this.Top == 0.0 ? 0.0 : this.Top);
            return base.GetHashCode() << 1 ^ (int)(num ^ (num >> 32));
        }

        public override bool Equals(object o)
        {
            if (this == o) return true;
            if (!(o is Rectangle2)) return false;
            Rectangle2 other = (Rectangle2)o;
            if (other.Left != this.Left || other.Top != this.Top || other.widthValue != this.widthValue)
                return false;
            return (other.heightValue == this.heightValue);
        }

        /// <summary>
        /// Sorts by Left, then Top, and hands ties to the base Extent comparison.
        /// </summary>
        public override int CompareTo(object o)
        {
            Rectangle2 other = (Rectangle2)o;
            if (this.Left < other.Left) return -1;
            if (this.Left > other.Left) return 1;
            if (this.Top < other.Top) return -1;
            if (this.Top > other.Top) return 1;
            return base.CompareTo(o);
        }

        internal readonly double Left, Top;
        private Point2 location;
    }
}
