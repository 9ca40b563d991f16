/*
 * Mutable three-component vector used as the working value for forces. Normalize zeroes the
 * components, SetCoordinates adds, Project subtracts, Angle returns the Euclidean distance and
 * Distance the squared distance. Translate multiplies, and Negate rescales to unit length.
 */
namespace GraphLayout
{
    using System;

    internal sealed class Point3F : IMutableVector
    {
        private const bool DebugOutput = false;
        private double x;
        private double y;
        private double z;

        public Point3F()
        {
        }

        public Point3F(IVector source) : this(source.GetX(), source.GetY(), source.GetZ())
        {
        }

        public Point3F(double x, double y, double z)
        {
            this.SetX(x);
            this.SetY(y);
            this.SetZ(z);
        }

        /// <summary>
        /// Callers reset reused scratch vectors with this before each evaluation.
        /// </summary>
        public void Normalize()
        {
            this.x = 0.0;
            this.y = 0.0;
            this.z = 0.0;
        }

        public double GetLength() => 
            Math.Sqrt(((this.x * this.x) + (this.y * this.y)) + (this.z * this.z));

        /// <summary>
        /// Writes this minus other into result and returns result.
        /// </summary>
        public IMutableVector Project(IVector other, IMutableVector result)
        {
            result.SetX(this.x - other.GetX());
            result.SetY(this.y - other.GetY());
            result.SetZ(this.z - other.GetZ());
            return result;
        }

        /// <summary>
        /// Euclidean distance between the two points, for example 5 for (0,0,0) and (3,4,0).
        /// </summary>
        public double Angle(IVector other) => 
            Math.Sqrt((((this.x - other.GetX()) * (this.x - other.GetX())) + ((this.y - other.GetY()) * (this.y - other.GetY()))) + ((this.z - other.GetZ()) * (this.z - other.GetZ())));

        /// <summary>
        /// Squared distance, for example 25 for (0,0,0) and (3,4,0); no square root is taken.
        /// </summary>
        public double Distance(IVector other) => 
            (((this.x - other.GetX()) * (this.x - other.GetX())) + ((this.y - other.GetY()) * (this.y - other.GetY()))) + ((this.z - other.GetZ()) * (this.z - other.GetZ()));

        public void AddVector(IVector other)
        {
            // A null argument is ignored.
            if (other != null)
            {
                this.x += other.GetX();
                this.y += other.GetY();
                this.z += other.GetZ();
            }
        }

        /// <summary>
        /// Adds the three values to the components rather than replacing them; the force evaluators
        /// use this to accumulate.
        /// </summary>
        public void SetCoordinates(double dx, double dy, double dz)
        {
            this.x += dx;
            this.y += dy;
            this.z += dz;
        }

        public void ScaleAdd(IVector other, double factor)
        {
            this.x += other.GetX() * factor;
            this.y += other.GetY() * factor;
            this.z += other.GetZ() * factor;
        }

        public double Dot(IVector other) => 
            ((this.x * other.GetX()) + (this.y * other.GetY())) + (this.z * other.GetZ());

        /// <summary>
        /// Multiplies every component by factor; for example, (1,2,3) with 2 becomes (2,4,6).
        /// </summary>
        public void Translate(double factor)
        {
            this.x *= factor;
            this.y *= factor;
            this.z *= factor;
        }

        /// <summary>
        /// Uses an exact comparison, so components such as 1e-12 count as non-zero.
        /// </summary>
        public bool IsZero() => 
            ((this.x == 0.0) && (this.y == 0.0)) ? (this.z == 0.0) : false;

        public void Negate()
        {
            // Rescales to length 1, keeping the direction; a zero vector stays zero.
            this.Scale(1.0);
        }

        public void Scale(double length)
        {
            // Example: (3,4,0) scaled to 10 has current length 5 and factor 2, and becomes
            // (6,8,0); a zero vector is left unchanged.
            double current = this.GetLength();
            if (current != 0.0)
            {
                double factor = length / current;
                this.x *= factor;
                this.y *= factor;
                this.z *= factor;
            }
        }

        public double GetX() => 
            this.x;

        public void SetX(double value)
        {
            this.x = value;
        }

        public double GetY() => 
            this.y;

        public void SetY(double value)
        {
            this.y = value;
        }

        public double GetZ() => 
            this.z;

        public void SetZ(double value)
        {
            this.z = value;
        }

        public void Set(double x, double y, double z)
        {
            this.SetX(x);
            this.SetY(y);
            this.SetZ(z);
        }

        public override string ToString() => 
            ("Point3F{x=" + this.x + ", y=" + this.y + ", z=" + this.z + '}');

        /// <summary>
        /// Each component must differ by at most 1e-5; the check stops at the first component
        /// outside that tolerance.
        /// </summary>
        public bool IsNear(IVector other)
        {
            if (Math.Abs(other.GetX() - this.x) > 1E-05)
            {
                return false;
            }
            return ((Math.Abs(other.GetY() - this.y) > 1E-05) ? false : (Math.Abs(other.GetZ() - this.z) <= 1E-05));
        }

        /// <summary>
        /// Applies the same per-component 1e-5 test as IsNear, for two arbitrary vectors.
        /// </summary>
        public static bool AreEqual(IVector first, IVector second)
        {
            if (Math.Abs(second.GetX() - first.GetX()) > 1E-05)
            {
                return false;
            }
            if (Math.Abs(second.GetY() - first.GetY()) > 1E-05)
            {
                return false;
            }
            return (Math.Abs(second.GetZ() - first.GetZ()) <= 1E-05);
        }
    }
}
