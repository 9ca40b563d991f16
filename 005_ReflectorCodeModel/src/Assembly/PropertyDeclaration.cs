/*
 * Represents one property read from a module. The constructor decodes a signature blob into a
 * property type and index-parameter types. The name, documentation and custom attributes are
 * fetched from the declaring type's module each time they are read. A nested collection wraps the
 * parameter array read-only, and assigning GetMethod or SetMethod copies that accessor's parameter
 * names onto the index parameters. Bits in flags back SpecialName, RuntimeSpecialName and HasThis,
 * and several other setters throw NotSupportedException.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;

namespace Reflector.CodeModel.Assembly
{
	internal class PropertyDeclaration : IPropertyDeclaration
	{
		public PropertyDeclaration(TypeDeclaration declaringType, ushort flags, int name, int signature)
		{
			this.declaringType = declaringType;
			this.flags = flags;
			this.name = name;
			this.getMethod = null;
			this.setMethod = null;

			Module module = declaringType.GetModule();
			// The reader is taken from the module for this signature index and handed back by
			// FreeByteArrayReader below, so every construction must reach that call.
			ByteArrayReader blobReader = module.AllocateByteArrayReader(signature);

			int data = blobReader.ReadCompressedInt32();
			// The rest is parsed only when the low four bits of the first value equal 8. Otherwise
			// propertyType and parameters stay null, and Parameters then reports the shared empty
			// collection.
			if ((data & 0xF) == 0x8)
			{
				// Bit 0x20 of that first value overwrites whatever HasThis bit came in through
				// flags.
				this.HasThis = ((data & 0x20) != 0);
				// The second value is the count of index parameters. The property type comes
				// before their types in the blob, so these reads must stay in this order.
				int parameterCount = blobReader.ReadCompressedInt32();

				this.propertyType = module.ReadTypeSignature(blobReader, this.declaringType, null);
				
				if (parameterCount > 0)
				{
					// A count of zero leaves parameters null rather than an empty array. Names are
					// not set here; the GetMethod and SetMethod setters fill them later.
					this.parameters = new IParameterDeclaration[parameterCount];
					for (int i = 0; i < parameterCount; i++)
					{
						IType type = module.ReadTypeSignature(blobReader, this.declaringType, null);
						this.parameters[i] = new Memory.ParameterDeclaration();
						this.parameters[i].ParameterType = type;
					}
				}
			}

			module.FreeByteArrayReader(blobReader);
		}

		public override bool Equals(object obj)
		{
			// Reference identity is checked first. Otherwise any IPropertyReference is compared
			// through Equality, so a declaration can equal a reference of another class.
			if ((object) this == obj) return true;

			IPropertyReference property = obj as IPropertyReference;
			return property != null && Equality.PropertyReferenceEquals(this, property);
		}
		public int CompareTo(object obj)
		{
			IPropertyReference property = obj as IPropertyReference;
			if (property != null)
			{
				return Equality.PropertyReferenceCompareTo(this, property);
			}

			throw new ArgumentException("Argument must be property reference.", "obj");
		}
		public override int GetHashCode()
		{
			// Hashes only the name, which is resolved through the module's GetString on every
			// call.
			return this.Name.GetHashCode();
		}
		public override string ToString()
		{
			IParameterDeclarationCollection parameters = this.Parameters;
			// Indexed properties print as Name[T1, T2] : Type. For example, Item with parameter
			// types printing as Int32 and String and type Object gives "Item[Int32, String] :
			// Object"; a property without parameters prints as Name : Type.
			if (parameters.Count > 0)
			{
				using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
				{
					for (int i = 0; i < parameters.Count; i++)
					{
						if (i != 0)
						{
							writer.Write(", ");
						}
						writer.Write(parameters[i].ParameterType.ToString());
					}
					return this.Name + "[" + writer.ToString() + "] : " + this.PropertyType.ToString();
				}
			}
			return this.Name + " : " + this.PropertyType.ToString();
		}

		public IPropertyReference GenericProperty
		{
			get
			{
				return null;
			}
			set
			{
				throw new NotSupportedException();
			}
		}
		/// <summary>
		/// This is already a declaration, so resolving returns the same object.
		/// </summary>
		public IPropertyDeclaration Resolve()
		{
			return this;
		}
	
		public IType DeclaringType
		{
			get
			{
				return this.declaringType;
			}
			set
			{
				throw new NotSupportedException();
			}
		}
		public string Name
		{
			get
			{
				return this.declaringType.GetModule().GetString(this.name);
			}
			set
			{
				throw new NotSupportedException();
			}
		}
		public IType PropertyType
		{
			get
			{
				return this.propertyType;
			}
			set
			{
				throw new NotSupportedException();
			}
		}
		
		/// <summary>
		/// A read-only view over a parameter array in which a null array behaves as empty. It keeps
		/// the given array by reference, so later name changes on its elements show through.
		/// </summary>
		private class ParameterDeclarationCollection : IParameterDeclarationCollection
		{
			public ParameterDeclarationCollection(IParameterDeclaration[] array)
			{
				this.array = array;
			}

			public IEnumerator GetEnumerator()
			{
				if (this.array == null)
				{
					return EmptyEnumerator.Empty;
				}
				return this.array.GetEnumerator();
			}
			/// <summary>
			/// Clearing drops only this wrapper's reference; the owning declaration's array is
			/// untouched.
			/// </summary>
			public void Clear()
			{
				this.array = null;
			}
			public void Add(IParameterDeclaration value)
			{
				throw new NotSupportedException();
			}
			public void AddRange(ICollection values)
			{
				throw new NotSupportedException();
			}
			public void Remove(IParameterDeclaration value)
			{
				throw new NotSupportedException();
			}
			public void Insert(int index, IParameterDeclaration value)
			{
				throw new NotSupportedException();
			}
			public void RemoveAt(int index)
			{
				throw new NotSupportedException();
			}
			public bool Contains(IParameterDeclaration value)
			{
				if (this.array == null) return false;
				return Array.IndexOf(this.array, value, 0, this.array.Length) != -1;
			}
			public int IndexOf(IParameterDeclaration value)
			{
				if (this.array == null) return -1;
				return Array.IndexOf(this.array, value, 0, this.array.Length);
			}

			public int Count
			{
				get
				{
					if (this.array == null)
					{
						return 0;
					}
					return this.array.Length;
				}
			}
			public IParameterDeclaration this[int index]
			{
				get
				{
					return this.array[index];
				}
				set
				{
					throw new NotSupportedException();
				}
			}
			public bool IsSynchronized
			{
				get
				{
					if (this.array == null) return false;
					return this.array.IsSynchronized;
				}
			}
			public object SyncRoot
			{
				get
				{
					if (this.array == null) return null;
					return this.array.SyncRoot;
				}
			}
			public void CopyTo(Array array, int index)
			{
				if (this.array != null)
				{
					this.array.CopyTo(array, index);
				}
			}

			public static IParameterDeclarationCollection Empty
			{
				get
				{
					return ParameterDeclarationCollection.empty;
				}
			}

			/// <summary>
			/// A shared instance over null, returned for properties that have no parameters.
			/// </summary>
			private static readonly IParameterDeclarationCollection empty = new ParameterDeclarationCollection(null);
			private IParameterDeclaration[] array;
		}		

		public IParameterDeclarationCollection Parameters
		{
			get
			{
				if (this.parameters == null)
				{
					return ParameterDeclarationCollection.Empty;
				}
				// Each read builds a new wrapper around the same array.
				return new ParameterDeclarationCollection(this.parameters);
			}
		}
		public IExpression Initializer
		{
			get
			{
				return this.initializer;
			}
			set
			{
				this.initializer = value;
			}
		}
		public IMethodReference SetMethod
		{
			get
			{
				return this.setMethod;
			}
			// Names are copied only when the setter has at least one more parameter than the
			// property has index parameters. For example, two index parameters need a setter with
			// three or more, and its first two names are taken.
			set
			{
				this.setMethod = value;
				if (this.parameters != null)
				{
					if (this.parameters.Length > 0)
					{
						IParameterDeclarationCollection parameters = value.Parameters;
						if (this.parameters.Length <= (parameters.Count - 1))
						{
							for (int i = 0; i < this.parameters.Length; i++)
							{
								this.parameters[i].Name = parameters[i].Name;
							}
						}
					}
				}
			}
		}
		public IMethodReference GetMethod
		{
			get
			{
				return this.getMethod;
			}
			// The getter needs at least as many parameters as the property. With two index
			// parameters and a two-parameter getter, both names are copied in order. Whichever
			// accessor is assigned last decides the names.
			set
			{
				this.getMethod = value;
				if (this.parameters != null)
				{
					if (this.parameters.Length > 0)
					{
						IParameterDeclarationCollection parameters = value.Parameters;
						if (this.parameters.Length <= parameters.Count)
						{
							for (int i = 0; i < this.parameters.Length; i++)
							{
								this.parameters[i].Name = parameters[i].Name;
							}
						}
					}
				}
			}
		}

		public bool SpecialName
		{
			get
			{
				return (this.flags & 0x200) != 0;
			}
			set
			{
				// Clears the bit, then sets it from value and leaves other bits alone; for
				// example, flags 0x0600 set to false gives 0x0400.
				this.flags = (ushort) ((this.flags & ~0x200) | (value ? 0x200 : 0));
			}
		}
		public bool RuntimeSpecialName
		{
			get
			{
				return (this.flags & 0x0400) != 0;
			}
			set
			{
				this.flags = (ushort) ((this.flags & ~0x0400) | (value ? 0x0400 : 0));
			}
		}

		public bool HasThis
		{
			get
			{
				return (this.flags & 0x2000) != 0;
			}
			set
			{
				this.flags = (ushort) ((this.flags & ~0x2000) | (value ? 0x2000 : 0));
			}
		}
		public ICustomAttributeCollection Attributes
		{
			get
			{
				// Each read first asks the module to decode member custom attributes. It then
				// wraps the current array in a new collection, or returns the shared empty one
				// when nothing has been added.
				this.declaringType.GetModule().DecodeMemberCustomAttributes();
				if (this.customAttributes == null)
				{
					return CustomAttributeCollection.Empty;
				}
				return new CustomAttributeCollection(this.customAttributes);
			}
		}
		public string Documentation
		{
			get
			{
				return this.declaringType.GetModule().GetDocumentation(this);
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Grows the array by one on each call and copies the old entries, so three additions
		/// allocate arrays of one, two and three, keeping the order in which they were added.
		/// </summary>
		internal void AddCustomAttribute(ICustomAttribute customAttribute)
		{
			if (this.customAttributes == null)
			{
				this.customAttributes = new ICustomAttribute[] { customAttribute };
			}
			else
			{
				ICustomAttribute[] customAttributes = this.customAttributes;
				this.customAttributes = new ICustomAttribute[customAttributes.Length + 1];
				customAttributes.CopyTo(this.customAttributes, 0);
				this.customAttributes[customAttributes.Length] = customAttribute;
			}
		}
		
		private TypeDeclaration declaringType;
		private ICustomAttribute[] customAttributes;
		/// <summary>
		/// Bits other than the three exposed as properties are carried along unchanged.
		/// </summary>
		private ushort flags;
		/// <summary>
		/// An index passed to the module's GetString, not the text itself.
		/// </summary>
		private int name;
		private IType propertyType;
		private IParameterDeclaration[] parameters;
		private IExpression initializer;
		private IMethodReference getMethod;
		private IMethodReference setMethod;
	}
}
