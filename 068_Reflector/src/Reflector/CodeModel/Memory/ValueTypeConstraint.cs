/*
 * Marker for a value-type constraint. Every instance equals any IValueTypeConstraint and hashes to
 * 0, and CompareTo returns -1 for any argument.
 */
using System;

namespace Reflector.CodeModel.Memory
{
	public class ValueTypeConstraint : IValueTypeConstraint
	{
		public override bool Equals(object obj)
		{
			if (this == obj) return true;

			IValueTypeConstraint type = obj as IValueTypeConstraint;
			if (type != null)
			{
				return true;
			}
			return false;
		}

		public override int GetHashCode()
		{
			return 0;
		}

		public int CompareTo(object value)
		{
			return -1;
		}
	}
}
