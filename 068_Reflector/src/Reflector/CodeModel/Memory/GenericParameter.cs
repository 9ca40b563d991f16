/*
 * Holds a generic parameter in memory: its owner, position, name, variance, constraints and custom
 * attributes. The constraint and attribute collections are created empty on first read. Equality
 * is handed to Equality.TypeEquals and accepts any IType, while hashing, text and ordering use
 * only the name.
 */
using System;

namespace Reflector.CodeModel.Memory
{
	public class GenericParameter : IGenericParameter
	{
		private IGenericArgumentProvider owner;
		private int position;
		private string name;
		private GenericParameterVariance variance;
		private ITypeCollection constraints;
		private ICustomAttributeCollection attributes;

		/// <summary>
		/// Always returns null, so a parameter is never resolved to another type here.
		/// </summary>
		public IType Resolve()
		{
			return null;
		}

		public ICustomAttributeCollection Attributes
		{
			get
			{
				if (attributes == null)
					attributes = new CustomAttributeCollection();
				return attributes;
			}
		}

		public IGenericArgumentProvider Owner
		{
			get { return owner; }
			set
			{
				if (owner != value)
					owner = value;
			}
		}

		public int Position
		{
			get { return position; }
			set
			{
				if (position != value)
					position = value;
			}
		}

		public GenericParameterVariance Variance
		{
			get { return variance; }
			set
			{
				if (variance != value)
					variance = value;
			}
		}


		public string Name
		{
			get { return name; }
			set
			{
				if (name != value)
					name = value;
			}
		}

		public ITypeCollection Constraints
		{
			get
			{
				if (constraints == null)
					constraints = new TypeCollection();
				return constraints;
			}
		}

		#region Overrides
		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;

			IType that = obj as IType;
			if (that != null)
				return Equality.TypeEquals(this, that);
			else
				return false;
		}

		public override int GetHashCode()
		{
			return Name.GetHashCode();
		}

		public override string ToString()
		{
			return Name;
		}
		#endregion
		#region IComparable Members

		/// <summary>
		/// Orders parameters by name alone, so two parameters with the same name compare as 0
		/// whatever their owner or position. Any object that is not a generic parameter, null
		/// included, gets -1, which sorts this one before it.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (this == obj)
				return 0;
			IGenericParameter that = obj as IGenericParameter;
			if (that != null)
			{
				int diff = this.Name.CompareTo(that.Name);
				if (diff != 0)
					return diff;
				return 0;
			}
			else
			{
				return -1;
			}
		}
		#endregion
	}

}
