/*
 * Models a type carrying a required modifier, printed as "element modreq(modifier)". Equality goes
 * to the shared type-equality helper, ordering compares element types only, and the hash mixes
 * both parts.
 */
using System;

namespace Reflector.CodeModel.Memory
{
	public class RequiredModifier : IRequiredModifier, IType
	{
		private ITypeReference modifier;

		public ITypeReference Modifier
		{
			get { return this.modifier; }
			set
			{
				if (this.modifier != value)
					this.modifier = value;
			}
		}

		private IType elementType;

		public IType ElementType
		{
			get { return this.elementType; }
			set
			{
				if (this.elementType != value)
					this.elementType = value;
			}
		}

		public int CompareTo(object obj)
		{
			IRequiredModifier type = obj as IRequiredModifier;
			// The modifier plays no part here, so two types that differ only in modifier compare
			// as 0.
			if (type != null)
				return elementType.CompareTo(type.ElementType);
			return -1;
		}

		public override bool Equals(object obj)
		{
			IType type = obj as IType;
			if (type != null)
				return Equality.TypeEquals(this, type);
			return false;
		}

		public override int GetHashCode()
		{
			// Hash derived from the element type and modifier, consistent with the structural Equals.
			int hash = (this.elementType != null) ? this.elementType.GetHashCode() : 0;
			if (this.modifier != null)
				hash = (hash * 31) ^ this.modifier.GetHashCode();
			return hash;
		}

		public override string ToString()
		{
			return this.elementType.ToString() + " modreq(" + this.Modifier.ToString() + ")";
		}
	}
}
