/*
 * Holds four mutable edge distances (top, left, bottom, right) with value equality, a hash, a
 * shallow copy and a text form. Both the constructor and Set write the fields through Assign.
 */
using System;

namespace Geometry
{
	internal class Insets : ICloneable
	{
		public double top;

		public double left;

		public double bottom;

		public double right;

		public Insets(double top, double left, double bottom, double right)
		{
			Assign(top, left, bottom, right);
		}

		/// <summary>
		/// Each step truncates the running double to an int, so fractions are lost; insets with top
		/// 0.4 and top 0.6 (all else zero) both hash to 0.
		/// </summary>
		public override int GetHashCode()
		{
			int num;
			num = (int)top;
			num = (int)(31 * num + left);
			num = (int)(31 * num + bottom);
			num = (int)(31 * num + right);
			return num;
		}

		public virtual object Clone()
		{
			return MemberwiseClone();
		}

		public override bool Equals(object obj)
		{
			if (obj == this)
			{
				return true;
			}
			if (obj is Insets)
			{
				Insets other;
				other = (Insets)obj;
				if (other.left == left && other.bottom == bottom && other.right == right)
				{
					return other.top == top;
				}
				return false;
			}
			return false;
		}

		public override string ToString()
		{
			// Lists left, top, right, bottom, which is not the constructor's argument order.
			return GetType().FullName + "[left=" + left + ",top=" + top + ",right=" + right + ",bottom=" + bottom + "]";
		}

		public virtual void Set(double newTop, double newLeft, double newBottom, double newRight)
		{
			Assign(newTop, newLeft, newBottom, newRight);
		}

		private void Assign(double newTop, double newLeft, double newBottom, double newRight)
		{
			top = newTop;
			left = newLeft;
			bottom = newBottom;
			right = newRight;
		}
	}
}
