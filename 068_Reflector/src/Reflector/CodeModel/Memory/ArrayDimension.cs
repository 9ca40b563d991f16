/*
 * Holds one array dimension as a lower and an upper bound and compares dimensions by those two
 * values.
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
		get { return this.lowerBound; }
		set { this.lowerBound = value; }
	}

	public int UpperBound 
	{
		get { return this.upperBound; }
		set { this.upperBound = value; }
	}

	public override bool Equals(object obj)
	{
		if (this == obj) return true;
		
		IArrayDimension type = obj as IArrayDimension;
		if (type != null)
		{
			return ((LowerBound == type.LowerBound) && (UpperBound == type.UpperBound));
		}
		
		return false;
	}

	public override int GetHashCode()
	{
		// Sums the bounds, so 0..9 hashes to 9; 1..8 and 2..7 also hash to 9 while remaining
		// unequal.
		return LowerBound + UpperBound;
	}

}
}
