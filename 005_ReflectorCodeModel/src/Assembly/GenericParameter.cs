/*
 * Represents a generic type or method parameter read from metadata. Its owner, position, flags and
 * name are fixed at construction, while constraint types and custom attributes are appended later
 * through the internal Add methods. Variance and the special constraints come from masked flag
 * bits. Constraints merges those flag-based constraints with the explicit ones into a fresh
 * collection on every read.
 */
using System;

namespace Reflector.CodeModel.Assembly
{
	internal class GenericParameter : IGenericParameter
	{
		public GenericParameter(IGenericArgumentProvider owner, int position, ushort flags, string name)
		{
			this.owner = owner;
			this.position = position;
			this.flags = flags;
			this.name = name;
			this.constraints = null;
		}
		#region IComparable Members

		/// <summary>
		/// Orders parameters by name alone, so two parameters with the same name compare as 0 even
		/// across owners; this parameter sorts before any object that is not a generic parameter.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (ReferenceEquals(this, obj))
				return 0;

			IGenericParameter type = obj as IGenericParameter;
			if (type != null)
			{
				int result = this.Name.CompareTo(type.Name);
				if (result != 0)
					return result;

				result = 0;
				return result;
			}

			return -1;
		}

		#endregion

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(this, obj))
				return true;

			IType type = obj as IType;
			// Equality goes through the shared type-equality helper for any IType, while the hash
			// uses only the name.
			return type != null && Equality.TypeEquals(this, type);
		}

		public override int GetHashCode()
		{
			return this.Name.GetHashCode();
		}

		#region IType Members

		public IType Resolve()
		{
			// A generic parameter has no declaration to resolve to, so this always returns null.
			return null;
		}

		#endregion

		#region IGenericParameter Members

		public ICustomAttributeCollection Attributes
		{
			get{return customAttributes == null ? CustomAttributeCollection.Empty : new CustomAttributeCollection(customAttributes);}
		}

		public IGenericArgumentProvider Owner
		{
			get{return this.owner;}
			set{throw new NotSupportedException();}
		}

		public int Position
		{
			get{return this.position;}
			set{throw new NotSupportedException();}
		}

		public GenericParameterVariance Variance
		{
			get{return (GenericParameterVariance) (this.flags & (ushort) GenericParamAttributes.VarianceMask);}
			set{throw new NotSupportedException();}
		}

		public string Name
		{
			get{return this.name;}
			set{throw new NotSupportedException();}
		}

		public ITypeCollection Constraints
		{
			get
			{
				// Each special-constraint flag adds 0 or 1 to the count, so the array is sized
				// exactly before it is filled.
				int referenceType = (this.flags & (ushort) GenericParamAttributes.ReferenceTypeConstraint) == 0 ? 0 : 1;
				int valueType = (this.flags & (ushort) GenericParamAttributes.NonNullableValueTypeConstraint) == 0 ? 0 : 1;
				int additionalConstraints = this.constraints == null ? 0 : this.constraints.Length;
				int defaultConstructor = (this.flags & (ushort) GenericParamAttributes.DefaultConstructorConstraint) == 0 ? 0 : 1;

				IType[] types = new IType[referenceType + valueType + additionalConstraints + defaultConstructor];
				int i = 0;

				// Fill order is reference type, value type, explicit constraints in the order they
				// were added, then default constructor. With the reference-type and
				// default-constructor flags set and constraints A and B added, the result is
				// [reference type, A, B, default constructor], and new marker objects are made on
				// every call.
				if ((this.flags & (ushort) GenericParamAttributes.ReferenceTypeConstraint) != 0)
					types[i++] = new Reflector.CodeModel.Memory.ReferenceTypeConstraint();
				if ((this.flags & (ushort) GenericParamAttributes.NonNullableValueTypeConstraint) != 0)
					types[i++] = new Reflector.CodeModel.Memory.ValueTypeConstraint();

				if (this.constraints != null)
					for (int count = 0; count < this.constraints.Length; count++)
						types[i++] = this.constraints[count];

				if ((this.flags & (ushort) GenericParamAttributes.DefaultConstructorConstraint) != 0)
					types[i++] = new Reflector.CodeModel.Memory.DefaultConstructorConstraint();

				return new TypeCollection(types);
			}
		}

		#endregion

		public override string ToString()
		{
			return this.Name;
		}

		/// <summary>
		/// Appends one constraint by copying into an array one slot longer, which keeps the
		/// insertion order that Constraints reports.
		/// </summary>
		internal void AddConstraint(IType constraint)
		{
			if (this.constraints == null)
				this.constraints = new IType[]{constraint};
			else
			{
				IType[] oldConstraints = this.constraints;
				this.constraints = new IType[oldConstraints.Length + 1];
				oldConstraints.CopyTo(this.constraints, 0);
				this.constraints[oldConstraints.Length] = constraint;
			}
		}

		internal void AddCustomAttribute(ICustomAttribute customAttribute)
		{
			if (this.customAttributes == null)
				this.customAttributes = new ICustomAttribute[]{customAttribute};
			else
			{
				ICustomAttribute[] oldCustomAttributes = this.customAttributes;
				this.customAttributes = new ICustomAttribute[oldCustomAttributes.Length + 1];
				oldCustomAttributes.CopyTo(this.customAttributes, 0);
				this.customAttributes[oldCustomAttributes.Length] = customAttribute;
			}
		}

		private ICustomAttribute[] customAttributes;
		private IGenericArgumentProvider owner;
		private int position;
		private ushort flags;
		private string name;
		private IType[] constraints;
	}
}
