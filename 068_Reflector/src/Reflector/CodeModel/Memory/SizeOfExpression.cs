/*
 * Models a sizeof expression over a type, printed as "sizeof(T)". Equality and the hash both rest
 * on the type alone.
 */
using System;

namespace Reflector.CodeModel.Memory
{
	public class SizeOfExpression : Expression, ISizeOfExpression
	{
		#region ISizeOfExpression Members

		private IType	type;

		public IType Type
		{
			get { return this.type; }
			set { this.type = value; }
		}

		#endregion

		#region IEquatable Members

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;

			ISizeOfExpression other = obj as ISizeOfExpression;
			// Compares the field with the other's Type property; both name the same single piece
			// of state.
			if (other != null)
				return this.type.Equals(other.Type);

			return false;
		}

		public override int GetHashCode()
		{
			return Type.GetHashCode();
		}

		#endregion

		#region ToString

		public override string ToString()
		{
			return "sizeof(" + Type.ToString() + ")";
		}

		#endregion
	}
}
