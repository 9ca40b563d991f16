/*
 * Holds a fixed width and height compared by value: Equals needs exact double equality of both,
 * GetHashCode agrees with it, and CompareTo orders by width, then height.
 */
using System;
using System.Drawing.Imaging;
using GraphLayout;
using GraphAlgorithms;

namespace App.Geometry
{
	internal class Extent : IComparable
	{
		internal readonly double widthValue;

		internal readonly double heightValue;

		public Extent(double width, double height)
		{
			widthValue = width;
			heightValue = height;
		}

		public double Width
		{
			get
			{
				return widthValue;
			}
		}

		public double Height
		{
			get
			{
				return heightValue;
			}
		}

		public override bool Equals(object o)
		{
			if (this == o)
			{
				return true;
			}
			if (!(o is Extent))
			{
				return false;
			}
			Extent other = (Extent)o;
			if (other.widthValue == widthValue)
			{
				return other.heightValue == heightValue;
			}
			return false;
		}

		public override int GetHashCode()
		{
			// Hashes the raw bit patterns, with -0.0 taken as 0.0 so that the hash matches the
			// == comparison of Equals.
			double w = widthValue == 0.0 ? 0.0 : widthValue;
			double h = heightValue == 0.0 ? 0.0 : heightValue;
			// Shifting the width bits by one keeps width and height from entering the hash
			// symmetrically, so 1x2 and 2x1 need not collide; the high and low 32 bits are then
			// folded into the int.
			long hash = (UtilityHelpers.ReinterpretDoubleAsLong(w) << 1) ^ UtilityHelpers.ReinterpretDoubleAsLong(h);
			return (int)(hash ^ (hash >> 32));
		}

		public override string ToString()
		{
			return "W: " + widthValue + " H: " + heightValue;
		}

		public virtual int CompareTo(object o)
		{
			// A non-Extent argument makes this cast throw; 2x5 sorts before 3x1 because width is
			// checked first.
			Extent other = (Extent)o;
			if (Equals(other))
			{
				return 0;
			}
			if (other.widthValue > widthValue)
			{
				return -1;
			}
			if (other.widthValue < widthValue)
			{
				return 1;
			}
			if (other.heightValue > heightValue)
			{
				return -1;
			}
			if (other.heightValue < heightValue)
			{
				return 1;
			}
			return 0;
		}
	}
}
