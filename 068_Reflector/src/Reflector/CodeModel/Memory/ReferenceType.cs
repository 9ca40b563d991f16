/*
 * Models a by-reference type wrapping an element type, printed with a trailing "&". Equality is
 * judged by the shared type-equality helper against any IType, and ordering compares element
 * types.
 */
using System;

namespace Reflector.CodeModel.Memory
{
	public class ReferenceType : IReferenceType
	{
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

		public override bool Equals(object obj)
		{
			IType type = obj as IType;
			if (type != null)
				return Equality.TypeEquals(this, type);
			return false;
		}

		public override int GetHashCode()
		{
			return this.elementType.GetHashCode();
		}

		public override string ToString()
		{
			return elementType.ToString() + "&";
		}

		public int CompareTo(object obj)
		{
			IReferenceType type = obj as IReferenceType;
			if(type != null)
				return elementType.CompareTo(type.ElementType);
			// Anything that is not a reference type, null included, sorts after this one.
			return -1;
		}
	}
}
