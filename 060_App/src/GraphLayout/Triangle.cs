/*
 * Holds a vector as three exact numbers A, B and C that stand for (A/C, B/C), with double copies
 * for approximate measures. When built from two homogeneous points, the vector is second minus
 * first over the common denominator w1*w2. Equals and the hash compare the ratios, so scaled
 * copies count as equal. The double-based methods give a length, a dot product and an angle.
 */
using System;

namespace GraphLayout
{
	internal class Triangle
	{
		protected IValueOperations operations;

		private INumber coordinateA;

		private INumber coordinateB;

		private INumber coordinateC;

		protected double valueA;

		protected double valueB;

		protected double valueC;

		private int hashCode;

		public Triangle(INumber coordinateA, INumber coordinateB, INumber coordinateC, IValueOperations operations)
		{
			this.coordinateA = coordinateA;
			this.coordinateB = coordinateB;
			this.coordinateC = coordinateC;
			this.operations = operations;
			this.valueA = this.coordinateA.ToDouble();
			this.valueB = this.coordinateB.ToDouble();
			this.valueC = this.coordinateC.ToDouble();
			// Hash comes from the ratios A/C and B/C, so two instances that Equals accepts after
			// scaling by C hash alike.
			this.hashCode = this.coordinateC.GetSign() == 0 ? 0 : this.coordinateA.Divide(this.coordinateC).ToDouble().GetHashCode() * 31 + this.coordinateB.Divide(this.coordinateC).ToDouble().GetHashCode();
		}

		public Triangle(INumber coordinateA, INumber coordinateB, INumber coordinateC) : this(coordinateA, coordinateB, coordinateC, PredicateKernel.GetInstance())
		{
		}

		public Triangle(HomogeneousPoint first, HomogeneousPoint second) : this(first, second, PredicateKernel.GetInstance())
		{
		}

		/// <summary>
		/// A = x2*w1 - x1*w2, B = y2*w1 - y1*w2 and C = w1*w2, so A/C = x2/w2 - x1/w1.
		/// </summary>
		public Triangle(HomogeneousPoint first, HomogeneousPoint second, IValueOperations operations) : this(second.X().Multiply(first.W()).Subtract(first.X().Multiply(second.W())), second.Y().Multiply(first.W()).Subtract(first.Y().Multiply(second.W())), first.W().Multiply(second.W()), operations)
		{
		}

		public virtual INumber CoordinateA()
		{
			return this.coordinateA;
		}

		public virtual INumber CoordinateB()
		{
			return this.coordinateB;
		}

		public virtual INumber CoordinateC()
		{
			return this.coordinateC;
		}

		/// <summary>
		/// Only the sign of A*A' + B*B' is returned. C is left out, so this is the sign of the dot
		/// product when both C values are positive.
		/// </summary>
		public virtual int CompareOrientation(Triangle other)
		{
			INumber productA = this.coordinateA.Multiply(other.CoordinateA());
			INumber productB = this.coordinateB.Multiply(other.CoordinateB());
			return productA.Add(productB).GetSign();
		}

		public virtual double NormalizedLength()
		{
			// Length of (A/C, B/C) when C is positive, computed from the cached doubles.
			return Math.Sqrt(this.valueA * this.valueA + this.valueB * this.valueB) / this.valueC;
		}

		/// <summary>
		/// Dot product of the two (A/C, B/C) vectors, computed from the cached doubles.
		/// </summary>
		public virtual double CosineWith(Triangle other)
		{
			return (this.valueA * other.valueA + this.valueB * other.valueB) / (this.valueC * other.valueC);
		}

		public virtual double AngleTo(Triangle other)
		{
			// acos gives an angle in [0, π], and a positive B*A' - A*B' replaces it with 2π minus
			// that angle, so the result lies in [0, 2π). Example: from (1,0) to (0,1) gives π/2,
			// and from (0,1) to (1,0) gives 3π/2.
			double angle = Math.Acos((this.valueA * other.valueA + this.valueB * other.valueB) / (Math.Sqrt(this.valueA * this.valueA + this.valueB * this.valueB) * Math.Sqrt(other.valueA * other.valueA + other.valueB * other.valueB)));
			double result;
			if (this.valueB * other.valueA - this.valueA * other.valueB > 0.0)
			{
				result = 6.2831853071795862 - angle;
			}
			else
			{
				result = angle;
			}
			return result;
		}

		/// <summary>
		/// All three numbers are divided by one shared divisor, which keeps A/C and B/C, and the
		/// cached doubles are then refreshed.
		/// </summary>
		public void Normalize()
		{
			INumber divisor = this.coordinateA.Power(this.coordinateB);
			divisor = divisor.Power(this.coordinateC);
			this.coordinateA = this.coordinateA.Divide(divisor);
			this.coordinateB = this.coordinateB.Divide(divisor);
			this.coordinateC = this.coordinateC.Divide(divisor);
			this.valueA = this.coordinateA.ToDouble();
			this.valueB = this.coordinateB.ToDouble();
			this.valueC = this.coordinateC.ToDouble();
		}

		public override bool Equals(object @object)
		{
			bool result;
			if (this == @object)
			{
				result = true;
			}
			else if (!(@object is Triangle))
			{
				result = false;
			}
			else
			{
				Triangle other = (Triangle)@object;
				// Cross-multiplying compares A/C with A'/C' and B/C with B'/C' without division,
				// so (2, 4, 2) equals (1, 2, 1).
				INumber differenceA = this.coordinateA.Multiply(other.CoordinateC()).Subtract(other.CoordinateA().Multiply(this.coordinateC));
				INumber differenceB = this.coordinateB.Multiply(other.CoordinateC()).Subtract(other.CoordinateB().Multiply(this.coordinateC));
				if (differenceA.GetSign() != 0)
				{
					result = false;
				}
				else
				{
					result = (differenceB.GetSign() == 0);
				}
			}
			return result;
		}

		public override int GetHashCode()
		{
			return this.hashCode;
		}

		public override string ToString()
		{
			return string.Concat(new object[]
			{
				"(",
				this.coordinateA,
				",",
				this.coordinateB,
				",",
				this.coordinateC,
				")"
			});
		}
	}
}
