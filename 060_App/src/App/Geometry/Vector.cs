/*
 * Mutable 2D displacement vector. Normalize, Add and Scale change the instance in place, while the
 * static helpers copy their input first and return a new vector or point. Orientation and angle
 * come from the sign of the 2D cross product and from the dot product.
 */
using System;

namespace App.Geometry
{
    internal class Vector
    {
        private double deltaX;
        private double deltaY;

        public Vector(double dx, double dy)
        {
            this.deltaX = dx;
            this.deltaY = dy;
        }

        public Vector(Vector v)
        {
            this.deltaX = v.X;
            this.deltaY = v.Y;
        }

        /// <summary>
        /// Points from p2 to p1: p1=(5,5) and p2=(2,1) give (3,4).
        /// </summary>
        public Vector(Point2 p1, Point2 p2)
        {
            this.deltaX = p1.X - p2.X;
            this.deltaY = p1.Y - p2.Y;
        }

        public Vector(Point2 p1)
        {
            this.deltaX = p1.X;
            this.deltaY = p1.Y;
        }

        public Vector(double x1, double y1, double x2, double y2)
        {
            this.deltaX = x1 - x2;
            this.deltaY = y1 - y2;
        }

        public virtual double X => this.deltaX;

        public virtual double Y => this.deltaY;

        /// <summary>
        /// A zero vector is left as it is, which avoids dividing 0 by 0.
        /// </summary>
        public virtual void Normalize()
        {
            if (this.deltaX == 0.0 && this.deltaY == 0.0) return;
            double num = this.Length();
            this.deltaX /= num;
            this.deltaY /= num;
        }

        public virtual void Add(Vector other)
        {
            this.deltaX += other.X;
            this.deltaY += other.Y;
        }

        public static Vector Add(Vector first, Vector second)
        {
            Vector sum = new Vector(first);
            sum.Add(second);
            return sum;
        }

        public static Point2 Add(Point2 point, Vector vector)
        {
            Point2 result = new Point2(point.X + vector.X, point.Y + vector.Y);
            return result;
        }

        public virtual void Scale(double factor)
        {
            this.deltaX *= factor;
            this.deltaY *= factor;
        }

        public virtual double Length() => Math.Sqrt(this.deltaX * this.deltaX + this.deltaY * this.deltaY);
        /// <summary>
        /// Checks whether the cross product's z component is strictly positive, so collinear
        /// vectors return false.
        /// </summary>
        public static bool IsCounterClockwise(Vector first, Vector second) => first.X * second.Y - first.Y * second.X > 0.0;

        public static Vector Normalized(Vector vector)
        {
            Vector result = new Vector(vector.X, vector.Y);
            result.Normalize();
            return result;
        }

        /// <summary>
        /// Rotates 90 degrees counterclockwise and scales to unit length: (3,4) becomes (-0.8,0.6).
        /// A zero vector yields NaN components.
        /// </summary>
        public static Vector Perpendicular(Vector vector)
        {
            double num = vector.Length();
            Vector result = new Vector(-vector.Y / num, vector.X / num);
            return result;
        }
        public static double Dot(Vector first, Vector second) => first.X * second.X + first.Y * second.Y;

        /// <summary>
        /// Returns an angle in [0, 2π) measured counterclockwise from first to second. Acos only
        /// gives [0, π], so clockwise turns are mapped to 2π minus that. For (1,0) and (0,-1), acos
        /// gives π/2 and the cross product is -1, so the result is 3π/2. A zero-length input
        /// produces NaN.
        /// </summary>
        public static double AngleBetween(Vector first, Vector second)
        {
            double d = Math.Acos(Vector.Dot(first, second) / (first.Length() * second.Length()));
            if (d > 0.0 && !Vector.IsCounterClockwise(first, second)) d = 6.2831853071795862 - d;
            return d;
        }

        public override string ToString() => "X: " + this.X + " Y: " + this.Y;
    }
}
