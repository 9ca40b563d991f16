using System;
using Geometry;

namespace GraphLayout
{
	/// <summary>
	/// A 2D affine transform in doubles (x' = m00 x + m01 y + m02, y' = m10 x + m11 y + m12).
	/// Translate, Scale and Rotate concatenate on the right, so the last one given acts first on a
	/// point. Written from its callers (the class was in no file): the rotation stage, the scaling
	/// stages and GeometryUtils' transformed bounds.
	/// </summary>
	internal class AffineTransform
	{
		private double m00 = 1.0, m01, m02, m10, m11 = 1.0, m12;

		public virtual void Translate(double tx, double ty)
		{
			m02 += m00 * tx + m01 * ty;
			m12 += m10 * tx + m11 * ty;
		}

		public virtual void Scale(double sx, double sy)
		{
			m00 *= sx;
			m10 *= sx;
			m01 *= sy;
			m11 *= sy;
		}

		/// <summary>
		/// Rotates by the angle in radians.
		/// </summary>
		public virtual void Rotate(double theta)
		{
			double cos = Math.Cos(theta);
			double sin = Math.Sin(theta);
			double a00 = m00 * cos + m01 * sin;
			double a01 = m01 * cos - m00 * sin;
			double a10 = m10 * cos + m11 * sin;
			double a11 = m11 * cos - m10 * sin;
			m00 = a00;
			m01 = a01;
			m10 = a10;
			m11 = a11;
		}

		/// <summary>
		/// Transforms source into target (the same point may be given twice).
		/// </summary>
		public virtual void Transform(PointBase source, PointBase target)
		{
			double x = source.X;
			double y = source.Y;
			target.SetLocation(m00 * x + m01 * y + m02, m10 * x + m11 * y + m12);
		}

		/// <summary>
		/// Transforms count x,y pairs of source from sourceOffset into target from targetOffset.
		/// </summary>
		public virtual void Transform(double[] source, int sourceOffset, double[] target, int targetOffset, int count)
		{
			for (int i = 0; i < count; i++)
			{
				double x = source[sourceOffset + 2 * i];
				double y = source[sourceOffset + 2 * i + 1];
				target[targetOffset + 2 * i] = m00 * x + m01 * y + m02;
				target[targetOffset + 2 * i + 1] = m10 * x + m11 * y + m12;
			}
		}
	}
}
