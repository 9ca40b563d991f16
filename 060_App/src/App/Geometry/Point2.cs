/*
 * Immutable 2D point with Euclidean distance helpers, component-wise construction of new points,
 * value equality and a lexicographic ordering. Coordinates are set only by the constructors, so
 * every arithmetic helper returns a fresh instance rather than changing its input. Equals,
 * GetHashCode and CompareTo all work on the two coordinates, so points that compare equal also
 * hash alike and sort to the same spot.
 */
using System;
using System.Runtime.CompilerServices;
using GraphLayout;

namespace App.Geometry
{
    internal sealed class Point2 : IComparable
    {
        public Point2()
        {
            this.XCoord = 0.0;
            this.YCoord = 0.0;
        }

        public double X => this.XCoord;

        public double Y => this.YCoord;

        /// <summary>
        /// Shifts the given coordinates by this point and takes the vector length; from (0,0) to
        /// (3,4) the result is 5.
        /// </summary>
        public double DistanceTo(double x, double y)
        {
            x -= this.XCoord;
            y -= this.YCoord;
            return Math.Sqrt(x * x + y * y);
        }

        public double DistanceTo(Point2 other)
        {
            double dx = this.XCoord - other.XCoord;
            double dy = this.YCoord - other.YCoord;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// Same Euclidean distance as the instance overload, usable when neither point is the
        /// receiver; the argument order does not change the result.
        /// </summary>
        public static double Distance(Point2 first, Point2 second)
        {
            return Math.Sqrt((first.XCoord - second.XCoord) * (first.XCoord - second.XCoord) +
                             (first.YCoord - second.YCoord) * (first.YCoord - second.YCoord));
        }

        public static double Distance(double x1, double y1, double x2, double y2)
        {
            x1 -= x2;
            y1 -= y2;
            return Math.Sqrt(x1 * x1 + y1 * y1);
        }

        public Point2(double x, double y)
        {
            this.XCoord = x;
            this.YCoord = y;
        }

        public static Point2 Add(Point2 first, Point2 second) => new Point2(first.XCoord + second.XCoord, first.YCoord + second.YCoord);
        public static Point2 Midpoint(Point2 first, Point2 second) => new Point2((first.XCoord + second.XCoord) / 2.0, (first.YCoord + second.YCoord) / 2.0);
        /// <summary>
        /// Swaps the axes, so (2,7) becomes (7,2).
        /// </summary>
        public static Point2 Transpose(Point2 point) => new Point2(point.YCoord, point.XCoord);

        public Point2 Translate(double dx, double dy) => new Point2(this.XCoord + dx, this.YCoord + dy);

        /// <summary>
        /// The reference check comes first; after that both coordinates must match under ==, so
        /// -0.0 and 0.0 count as equal, which the hash code also has to respect.
        /// </summary>
        public override bool Equals(object @object)
        {
            if (this == @object) return true;
            if (!(@object is Point2)) return false;
            Point2 point = (Point2)@object;
            if (point.XCoord != this.XCoord) return false;
            return point.YCoord == this.YCoord;
        }

        public override int GetHashCode()
        {
            // Builds the hash from both coordinates' bits, with -0.0 taken as 0.0 as in Equals. X is
            // shifted first so that (a,b) and (b,a) usually differ. The high and low 32 bits are
            // then folded into one int.
            long num = UtilityHelpers.ReinterpretDoubleAsLong(this.XCoord == 0.0 ? 0.0 : this.XCoord) << 1 ^ UtilityHelpers.ReinterpretDoubleAsLong(this.YCoord == 0.0 ? 0.0 : this.YCoord);
            return (int)(num >> 32 ^ num);
        }

        public override string ToString() => "X: " + this.XCoord + " Y: " + this.YCoord;

        /// <summary>
        /// Orders by X first and only looks at Y to break ties, so (1,9) sorts before (2,0). A
        /// non-Point2 argument fails the cast and throws InvalidCastException.
        /// </summary>
        public int CompareTo(object o)
        {
            if (this == o) return 0;
            Point2 point = (Point2)o;
            if (this.XCoord < point.XCoord) return -1;
            if (this.XCoord > point.XCoord) return 1;
            if (this.YCoord < point.YCoord) return -1;
            if (this.YCoord > point.YCoord) return 1;
            return 0;
        }
        static Point2()
        {
            // Shared (0,0) instance; it cannot be changed because the coordinates are readonly.
            Point2.Origin = new Point2(0.0, 0.0);
        }
        internal readonly double XCoord;
        internal readonly double YCoord;
        public static readonly Point2 Origin;
    }
}
