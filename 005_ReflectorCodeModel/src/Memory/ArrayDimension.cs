/*
 * Lower and upper array bounds, equal when both match. The hash is their sum, so (0, 9) and (1, 8)
 * share hash 9 without being equal.
 */
using System;

namespace Reflector.CodeModel.Memory
{
	public class ArrayDimension : IArrayDimension
	{
		private int lowerBound;
		private int upperBound;

		public int LowerBound
		{
			get
			{
				return this.lowerBound;
			}
			set
			{
				this.lowerBound = value;
			}
		}

		public int UpperBound
		{
			get
			{
				return this.upperBound;
			}
			set
			{
				this.upperBound = value;
			}
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
			{
				return true;
			}

			IArrayDimension dimension = obj as IArrayDimension;
			return dimension != null &&
				this.LowerBound == dimension.LowerBound &&
				this.UpperBound == dimension.UpperBound;
		}

		public override int GetHashCode()
		{
			return this.LowerBound + this.UpperBound;
		}
	}
}
