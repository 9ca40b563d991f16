/*
 * Defines a two-dimensional point whose coordinates come from abstract X and Y, with squared and
 * plain distance helpers, shallow cloning and value equality, while MutablePoint is the concrete
 * form that keeps the coordinates in two fields. Equality and hashing look only at X and Y, so
 * points of different subclasses with equal coordinates count as equal.
 */
using System;

namespace Geometry
{
    internal abstract class PointBase : ICloneable
    {
        /// <summary>
        /// The coordinates live in pointX and pointY, and the parameterless constructor leaves them
        /// at 0, 0.
        /// </summary>
        public class MutablePoint : PointBase
        {
            public MutablePoint()
            {
            }

            public MutablePoint(double x, double y)
            {
                pointX = x;
                pointY = y;
            }

            public override double X
            {
                get
                {
                    return pointX;
                }
            }

            public override double Y
            {
                get
                {
                    return pointY;
                }
            }

            public override void SetLocation(double x, double y)
            {
                pointX = x;
                pointY = y;
            }

            public override string ToString()
            {
                return
                    string.Concat(
                        base.GetType().FullName,
                        "[x=",
                        checked((pointX).ToString()),
                        ",y=",
                        checked((pointY).ToString()),
                        "]");
            }

            internal double pointX;

            internal double pointY;
        }

        public abstract double X { get; }

        public abstract double Y { get; }

        public abstract void SetLocation(double x, double y);

        protected PointBase()
        {
        }

        /// <summary>
        /// Copies the coordinates of value through SetLocation, so the point keeps no reference to
        /// value.
        /// </summary>
        public virtual PointBase Location
        {
            set
            {
                SetLocation(value.X, value.Y);
            }
        }

        /// <summary>
        /// x2 and y2 are reused as the deltas: (1,2) to (4,6) gives 3*3 + 4*4 = 25, and Distance
        /// turns that into 5.
        /// </summary>
        public static double SquaredDistance(double x1, double y1, double x2, double y2)
        {
            x2 -= x1;
            y2 -= y1;
            return x2 * x2 + y2 * y2;
        }

        public virtual double SquaredDistanceTo(double x, double y)
        {
            return SquaredDistance(X, Y, x, y);
        }

        public virtual double SquaredDistanceTo(PointBase other)
        {
            return SquaredDistance(X, Y, other.X, other.Y);
        }

        public static double Distance(double x1, double y1, double x2, double y2)
        {
            return Math.Sqrt(SquaredDistance(x1, y1, x2, y2));
        }

        public virtual double DistanceTo(double x, double y)
        {
            return Math.Sqrt(SquaredDistanceTo(x, y));
        }

        public virtual double DistanceTo(PointBase to)
        {
            return Math.Sqrt(SquaredDistanceTo(to));
        }

        /// <summary>
        /// MemberwiseClone copies the fields, so a MutablePoint clone has its own coordinates.
        /// </summary>
        public virtual object Clone()
        {
            return MemberwiseClone();
        }

        public override int GetHashCode()
        {
            double x = X;
            double y = Y;
            // Zero is mapped to 0 before the bits are read, so 0.0 and -0.0, which Equals treats
            // as equal, hash alike; each long is folded by XOR of its halves, then the two are
            // combined as 31 * hash + second.
            long num = (x == 0.0) ? 0L : GraphLayout.UtilityHelpers.ReinterpretDoubleAsLong(x);
            int hash = (int)(num ^ (num >> 32));
            num = ((y == 0.0) ? 0L : GraphLayout.UtilityHelpers.ReinterpretDoubleAsLong(y));
            return 31 * hash + (int)(num ^ (num >> 32));
        }

        public override bool Equals(object obj)
        {
            // Any PointBase subclass can match, and fields beyond X and Y, such as extra flags,
            // are ignored.
            if (obj == this)
            {
                return true;
            }
            if (obj is PointBase)
            {
                PointBase other = (PointBase)obj;
                return X == other.X && Y == other.Y;
            }
            return false;
        }
    }
}
