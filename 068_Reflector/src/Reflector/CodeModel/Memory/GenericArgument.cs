/*
 * Stands for the generic argument at a position of an owner provider. Resolve reads the owner's
 * GenericArguments at that position and returns null when there is no owner or the position is out
 * of range. ToString prints the resolved type, or "!" followed by the position, for example "!0".
 * Equality goes through Equality.TypeEquals, the hash uses the position alone, and ordering
 * compares the resolved types.
 */
namespace Reflector.CodeModel.Memory
{
	using System;

	public class GenericArgument : IGenericArgument
	{
		private IGenericArgumentProvider m_Owner;
		private int m_Position;

		public IType Resolve()
		{
			if (this.m_Owner != null)
			{
				// Both bounds are checked. For example, position 2 with two arguments, or position
				// -1, gives null rather than an exception.
				if (this.m_Position >= 0 && this.m_Position < this.m_Owner.GenericArguments.Count)
					return this.m_Owner.GenericArguments[this.m_Position];
			}
			return null;
		}

		public IGenericArgumentProvider Owner
		{
			get
			{
				return this.m_Owner;
			}
			set
			{
				this.m_Owner = value;
			}
		}

		public int Position
		{
			get
			{
				return this.m_Position;
			}
			set
			{
				this.m_Position = value;
			}
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;

			IType type = obj as IType;
			if (type != null)
				return Equality.TypeEquals(this, type);
			
			return false;
		}

		public override int GetHashCode()
		{
			return this.Position.GetHashCode();
		}

		public override string ToString()
		{
			IType type = this.Resolve();
			if (type != null)
				return type.ToString();

			// Used when Resolve returns null. For example, an unresolved argument at position 1
			// prints "!1".
			return "!" + this.m_Position.ToString();
		}

		public int CompareTo(object obj)
		{
			if (this == obj)
				return 0;

			IGenericArgument arg = obj as IGenericArgument;
			if (arg != null)
			{
				IType thisType = this.Resolve();
				IType argType = arg.Resolve();
				// Ordering follows the resolved types, not positions; CompareTo is called on this
				// argument's resolved type with the other's resolved type.
				return thisType.CompareTo(argType);
			}

			// Objects that are not IGenericArgument, null included, return -1.
			return -1;
		}
	}
}
