/*
 * Models the reference-type constraint, which carries no data, so every instance equals every
 * other one and all share hash 0.
 */
using System;

namespace Reflector.CodeModel.Memory
{
	public class ReferenceTypeConstraint : IReferenceTypeConstraint
	{
		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;
			IReferenceTypeConstraint type = (obj as IReferenceTypeConstraint);
			if (type != null)
				return true;
			return false;
		}

		public override int GetHashCode()
		{
			return 0;
		}

		#region IComparable Members

		public int CompareTo(object value)
		{
			// Returns -1 for every argument, including another instance of this constraint.
			return -1;
		}

		#endregion
	}
}
