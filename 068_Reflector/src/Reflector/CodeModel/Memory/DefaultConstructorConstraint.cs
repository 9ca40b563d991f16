/*
 * Represents a stateless default-constructor constraint: any two instances that implement the
 * constraint interface are equal and hash to 0.
 */
using System;

namespace Reflector.CodeModel.Memory
{
	public class DefaultConstructorConstraint : IDefaultConstructorConstraint
	{
		#region override bool Equals(object)

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(this, obj))
			{
				return true;
			}
			IDefaultConstructorConstraint defaultConstructorConstraint = obj as IDefaultConstructorConstraint;
			if (defaultConstructorConstraint != null)
			{
				return true;
			}
			return false;
		}
		#endregion

		#region override int GetHashCode()

		/// <summary>
		/// A constant hash matches Equals, which treats every instance of the interface as equal.
		/// </summary>
		public override int GetHashCode()
		{
			return 0;
		}

		#endregion

		#region IComparable Members

		public int CompareTo(object value)
		{
			return -1;
		}

		#endregion
	}
}
