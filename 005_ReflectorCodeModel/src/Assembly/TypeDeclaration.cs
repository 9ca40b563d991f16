/*
 * Models one type definition read from a module. The constructor takes only the row's own values,
 * and the module then fills in members, nested types, interfaces, generic parameters, attributes
 * and the declaring type through the internal Set and Add methods. Most public setters throw,
 * because the model is read-only. Member lists are handed out as nested read-only views built
 * fresh on each read, while the base type and documentation are fetched from the module each time
 * they are asked for.
 */
using System;
using System.IO;
using System.Globalization;
using Reflector.CodeModel.Memory;

namespace Reflector.CodeModel.Assembly
{
	internal class TypeDeclaration : ITypeDeclaration
	{
		private Module module;
		private ICustomAttribute[] customAttributes;

		private ITypeDeclaration declaringType;
		private ITypeDeclarationCollection nestedTypes;
		private IMethodDeclaration[] methods;
		private IFieldDeclaration[] fields;
		private IPropertyDeclaration[] properties;
		private IEventDeclaration[] events;
		private ITypeReferenceCollection interfaces;
		private IGenericParameter[] genericParameters;

		/// <summary>
		/// Raw attribute bits of the row; Visibility and the bool properties below each read a mask
		/// or a single bit from it, and nothing changes it after construction.
		/// </summary>
		private uint flags;
		private string name;
		private string namespaceName;
		/// <summary>
		/// Token of the base type as stored in the row; it is resolved through the module on every
		/// BaseType read and not cached.
		/// </summary>
		private int extends;
		private int token;

		public TypeDeclaration(Module module, int token, uint flags, string name, string namespaceName, int extends)
		{
			this.module = module;
			this.declaringType = null;
			this.nestedTypes = null;
			this.flags = flags;
			this.token = token;
			this.name = name;
			this.namespaceName = namespaceName;
			this.extends = extends;
		}

		public ITypeDeclaration Resolve()
		{
			return this;
		}

		public int Token
		{
			get
			{
				return token;
			}
		}

		internal Module GetModule()
		{
			return module;
		}

		/// <summary>
		/// Returns the declaring type once SetDeclaringType has given one, and otherwise the
		/// module, so a top-level type reports its module.
		/// </summary>
		public object Owner
		{
			get
			{
				return declaringType != null ? declaringType : (object)module;
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		public string Namespace
		{
			get
			{
				return namespaceName;
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Strips the arity suffix only when generic parameters have been added. With one
		/// parameter, "List`1" gives index 4, the tail "1" parses and "List" is returned. '!' is
		/// tried only when there is no backtick. A non-numeric tail such as "Foo`x" raises
		/// FormatException, which is caught so the raw name comes back, and a type without
		/// parameters keeps "List`1" whole.
		/// </summary>
		public string Name
		{
			get
			{
				if (genericParameters != null && genericParameters.Length > 0)
				{
					int index = name.LastIndexOf('`');
					if (index == -1) index = name.LastIndexOf('!');
					if (index != -1)
					{
						try
						{
							// The parsed number is discarded; the call only tests that the tail is
							// an integer.
							int.Parse(name.Substring(index + 1), CultureInfo.InvariantCulture);
							return name.Substring(0, index);
						}
						catch (FormatException)
						{
						}
					}
				}
				return name;
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// True when the base type is the non-generic System.ValueType or System.Enum, except for
		/// System.Enum itself, whose base is System.ValueType. So structs and enums give true,
		/// System.Enum gives false, and a null BaseType gives false. The setter drops the value.
		/// </summary>
		public bool ValueType
		{
			get
			{
				ITypeReference baseType = this.BaseType;
				return baseType != null && (baseType.Name == "ValueType" || baseType.Name == "Enum") && (baseType.Namespace == "System" && baseType.GenericArguments.Count == 0) && (this.Name != "Enum" || this.Namespace != "System" || this.GenericArguments.Count != 0);
			}
			set
			{
			}
		}

		public ITypeReference GenericType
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
		/// Wraps the parameter array in a new collection on each read, or returns the shared empty
		/// one when no parameter was added; slots that AddGenericParameter has not filled yet read
		/// as null.
		/// </summary>
		public ITypeCollection GenericArguments
		{
			get
			{
				return genericParameters == null ? CodeModel.Assembly.TypeCollection.Empty : new TypeCollection(genericParameters);
			}
		}

		public ITypeReference BaseType
		{
			get
			{
				return (ITypeReference)module.ReadTypeOrTypeReference(extends, this, null);
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// With no interface added, each read returns a new empty collection that is not stored, so
		/// items added to it are lost; AddInterfaceType is what records one.
		/// </summary>
		public ITypeReferenceCollection Interfaces
		{
			get
			{
				return interfaces ?? new TypeReferenceCollection();
			}
		}

		/// <summary>
		/// Same rule as Interfaces: without nested types, each read yields an unstored empty
		/// collection.
		/// </summary>
		public ITypeDeclarationCollection NestedTypes
		{
			get
			{
				return nestedTypes ?? new TypeDeclarationCollection();
			}
		}

		/// <summary>
		/// Each read wraps the stored array, or a fresh empty one, in a new read-only view that
		/// shares that array.
		/// </summary>
		public IMethodDeclarationCollection Methods
		{
			get
			{
				return new MethodDeclarationCollection(methods ?? new IMethodDeclaration[0]);
			}
		}

		public IFieldDeclarationCollection Fields
		{
			get
			{
				return new FieldDeclarationCollection(fields ?? new IFieldDeclaration[0]);
			}
		}

		public IPropertyDeclarationCollection Properties
		{
			get
			{
				return new PropertyDeclarationCollection(properties ?? new IPropertyDeclaration[0]);
			}
		}

		public IEventDeclarationCollection Events
		{
			get
			{
				return new EventDeclarationCollection(events ?? new IEventDeclaration[0]);
			}
		}

		/// <summary>
		/// Masks the low three bits, so flags 0x00100001 give visibility value 1, while
		/// BeforeFieldInit reads true from bit 0x00100000.
		/// </summary>
		public TypeVisibility Visibility
		{
			get
			{
				return (TypeVisibility)(flags & 0x00000007);
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		public bool Interface
		{
			get
			{
				return (flags & 0x00000020) != 0;
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		public bool Abstract
		{
			get
			{
				return (flags & 0x00000080) != 0;
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		public bool Sealed
		{
			get
			{
				return (flags & 0x00000100) != 0;
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		public bool SpecialName
		{
			get
			{
				return (flags & 0x00000400) != 0;
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		public bool RuntimeSpecialName
		{
			get
			{
				return (flags & 0x00000800) != 0;
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		public bool BeforeFieldInit
		{
			get
			{
				return (flags & 0x00100000) != 0;
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Calls the module's decode step before reading customAttributes. Until AddCustomAttribute
		/// has run once, the field is null and the shared empty collection comes back.
		/// </summary>
		public ICustomAttributeCollection Attributes
		{
			get
			{
				GetModule().DecodeTypeCustomAttributes();
				return customAttributes == null ? CustomAttributeCollection.Empty : new CustomAttributeCollection(customAttributes);
			}
		}

		public string Documentation
		{
			get
			{
				return this.GetModule().GetDocumentation(this);
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Each Set method may run once per type, and a second call after a list is stored throws
		/// InvalidOperationException. Passing null leaves the slot empty, so a later call is still
		/// allowed.
		/// </summary>
		internal void SetFields(IFieldDeclaration[] value)
		{
			if (fields != null) throw new InvalidOperationException();
			fields = value;
		}

		internal void SetMethods(IMethodDeclaration[] value)
		{
			if (methods != null) throw new InvalidOperationException();
			methods = value;
		}

		internal void SetProperties(IPropertyDeclaration[] value)
		{
			if (properties != null) throw new InvalidOperationException();
			properties = value;
		}

		internal void SetEvents(IEventDeclaration[] value)
		{
			if (events != null) throw new InvalidOperationException();
			events = value;
		}

		/// <summary>
		/// Grows the array by one on each call and copies the old entries, so attributes keep the
		/// order they were added in.
		/// </summary>
		internal void AddCustomAttribute(ICustomAttribute customAttribute)
		{
			if (customAttributes == null)
			{
				customAttributes = new ICustomAttribute[] { customAttribute };
			}
			else
			{
				ICustomAttribute[] oldValue = customAttributes;
				customAttributes = new ICustomAttribute[oldValue.Length + 1];
				oldValue.CopyTo(customAttributes, 0);
				customAttributes[oldValue.Length] = customAttribute;
			}
		}

		internal void SetDeclaringType(ITypeDeclaration declaringType)
		{
			this.declaringType = declaringType;
		}

		internal void AddNestedType(ITypeDeclaration nestedType)
		{
			if (nestedTypes == null)
			{
				nestedTypes = new TypeDeclarationCollection();
			}
			nestedTypes.Add(nestedType);
		}

		internal void AddInterfaceType(ITypeReference interfaceType)
		{
			if (interfaces == null)
			{
				interfaces = new TypeReferenceCollection();
			}
			interfaces.Add(interfaceType);
		}

		/// <summary>
		/// Parameters may arrive in any index order, because the array is sized or regrown to index
		/// + 1 whenever index lies beyond it. Adding index 1 first gives [null, p1], adding 0 then
		/// fills slot 0, and adding 3 regrows to length 4 with slot 2 null. A repeated index
		/// overwrites its slot.
		/// </summary>
		internal void AddGenericParameter(int index, IGenericParameter parameter)
		{
			if (genericParameters == null)
			{
				genericParameters = new IGenericParameter[index + 1];
			}
			if (index >= genericParameters.Length)
			{
				IGenericParameter[] oldValue = genericParameters;
				genericParameters = new IGenericParameter[index + 1];
				oldValue.CopyTo(genericParameters, 0);
			}
			genericParameters[index] = parameter;
		}

		/// <summary>
		/// The same object is equal; any other IType, declaration or reference, is compared through
		/// Equality.TypeEquals, and non-types give false.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (this == obj) return true;

			IType type = obj as IType;
			return type != null && Equality.TypeEquals(this, type);
		}

		/// <summary>
		/// Hashes the stripped Name. TypeReference also strips the suffix in Initialize, so once
		/// its parameter is added, a declaration "List`1" and a reference to it both hash "List".
		/// </summary>
		public override int GetHashCode()
		{
			return this.Name.GetHashCode();
		}

		/// <summary>
		/// Joins the arguments' ToString results with commas and no spaces inside angle brackets,
		/// so arguments T and U give Name&lt;T,U&gt;.
		/// </summary>
		public override string ToString()
		{
			ITypeCollection genericArguments = this.GenericArguments;
			if (genericArguments.Count > 0)
			{
				StringWriter writer = new StringWriter(CultureInfo.InvariantCulture);
				for (int i = 0; i < genericArguments.Count; i++)
				{
					if (i != 0) writer.Write(",");
					writer.Write(genericArguments[i].ToString());
				}
				return this.Name + "<" + writer + ">";
			}
			else
			{
				return this.Name;
			}
		}

		/// <summary>
		/// Returns 0 for the same object and -1 for null or anything that is not an ITypeReference;
		/// otherwise Equality decides the order.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (this == obj) return 0;

			ITypeReference typeRef = obj as ITypeReference;
			return typeRef != null ? Equality.TypeReferenceCompareTo(this, typeRef) : -1;
		}

		/// <summary>
		/// Read-only view over the array given by Fields: mutators and the indexer setter throw
		/// NotSupportedException, while Count, indexing, enumeration and CopyTo go straight to the
		/// array.
		/// </summary>
		internal class FieldDeclarationCollection : IFieldDeclarationCollection
		{
			private IFieldDeclaration[] array;
			public FieldDeclarationCollection(IFieldDeclaration[] array)
			{
				this.array = array;
			}
			public System.Collections.IEnumerator GetEnumerator()
			{
				return array.GetEnumerator();
			}
			public void Clear()
			{
				throw new NotSupportedException();
			}
			public void Add(IFieldDeclaration fieldDeclaration)
			{
				throw new NotSupportedException();
			}
			public void AddRange(System.Collections.ICollection collection)
			{
				throw new NotSupportedException();
			}
			public void Insert(int index, IFieldDeclaration fieldDeclaration)
			{
				throw new NotSupportedException();
			}
			public void Remove(IFieldDeclaration fieldDeclaration)
			{
				throw new NotSupportedException();
			}
			public void RemoveAt(int index)
			{
				throw new NotSupportedException();
			}
			public bool Contains(IFieldDeclaration fieldDeclaration)
			{
				throw new NotSupportedException();
			}
			public int IndexOf(IFieldDeclaration fieldDeclaration)
			{
				throw new NotSupportedException();
			}
			public IFieldDeclaration this[int index]
			{
				get
				{
					return array[index];
				}
				set
				{
					throw new NotSupportedException();
				}
			}
			public int Count
			{
				get
				{
					return array.Length;
				}
			}
			public void CopyTo(Array array, int index)
			{
				this.array.CopyTo(array, index);
			}
			public bool IsSynchronized
			{
				get
				{
					return array.IsSynchronized;
				}
			}
			public object SyncRoot
			{
				get
				{
					return array.SyncRoot;
				}
			}
		}

		/// <summary>
		/// Same read-only view for methods; here Contains and IndexOf search with Array.IndexOf,
		/// which matches by Equals.
		/// </summary>
		internal class MethodDeclarationCollection : IMethodDeclarationCollection
		{
			private IMethodDeclaration[] array;
			public MethodDeclarationCollection(IMethodDeclaration[] array)
			{
				this.array = array;
			}
			public System.Collections.IEnumerator GetEnumerator()
			{
				return array.GetEnumerator();
			}
			public void Clear()
			{
				throw new NotSupportedException();
			}
			public void Add(IMethodDeclaration value)
			{
				throw new NotSupportedException();
			}
			public void AddRange(System.Collections.ICollection collection)
			{
				throw new NotSupportedException();
			}
			public void Remove(IMethodDeclaration value)
			{
				throw new NotSupportedException();
			}
			public void Insert(int index, IMethodDeclaration value)
			{
				throw new NotSupportedException();
			}
			public void RemoveAt(int index)
			{
				throw new NotSupportedException();
			}
			public bool Contains(IMethodDeclaration value)
			{
				return Array.IndexOf(array, value, 0, array.Length) != -1;
			}
			public int IndexOf(IMethodDeclaration value)
			{
				return Array.IndexOf(array, value, 0, array.Length);
			}
			public IMethodDeclaration this[int index]
			{
				get
				{
					return array[index];
				}
				set
				{
					throw new NotSupportedException();
				}
			}
			public int Count
			{
				get
				{
					return array.Length;
				}
			}
			public void CopyTo(Array array, int index)
			{
				this.array.CopyTo(array, index);
			}
			public bool IsSynchronized
			{
				get
				{
					return array.IsSynchronized;
				}
			}
			public object SyncRoot
			{
				get
				{
					return array.SyncRoot;
				}
			}
		}

		internal class PropertyDeclarationCollection : IPropertyDeclarationCollection
		{
			private IPropertyDeclaration[] array;
			public PropertyDeclarationCollection(IPropertyDeclaration[] array)
			{
				this.array = array;
			}
			public System.Collections.IEnumerator GetEnumerator()
			{
				return array.GetEnumerator();
			}
			public void Clear()
			{
				throw new NotSupportedException();
			}
			public void Add(IPropertyDeclaration value)
			{
				throw new NotSupportedException();
			}
			public void AddRange(System.Collections.ICollection value)
			{
				throw new NotSupportedException();
			}
			public void Remove(IPropertyDeclaration value)
			{
				throw new NotSupportedException();
			}
			public void Insert(int index, IPropertyDeclaration value)
			{
				throw new NotSupportedException();
			}
			public void RemoveAt(int index)
			{
				throw new NotSupportedException();
			}
			public bool Contains(IPropertyDeclaration value)
			{
				throw new NotSupportedException();
			}
			public int IndexOf(IPropertyDeclaration value)
			{
				throw new NotSupportedException();
			}
			public IPropertyDeclaration this[int index]
			{
				get
				{
					return array[index];
				}
				set
				{
					throw new NotSupportedException();
				}
			}
			public int Count
			{
				get
				{
					return array.Length;
				}
			}
			public void CopyTo(Array array, int index)
			{
				this.array.CopyTo(array, index);
			}
			public bool IsSynchronized
			{
				get
				{
					return array.IsSynchronized;
				}
			}
			public object SyncRoot
			{
				get
				{
					return array.SyncRoot;
				}
			}
		}

		internal class EventDeclarationCollection : IEventDeclarationCollection
		{
			private IEventDeclaration[] array;
			public EventDeclarationCollection(IEventDeclaration[] array)
			{
				this.array = array;
			}
			public System.Collections.IEnumerator GetEnumerator()
			{
				return array.GetEnumerator();
			}
			public void Clear()
			{
				throw new NotSupportedException();
			}
			public void Add(IEventDeclaration value)
			{
				throw new NotSupportedException();
			}
			public void AddRange(System.Collections.ICollection value)
			{
				throw new NotSupportedException();
			}
			public void Remove(IEventDeclaration value)
			{
				throw new NotSupportedException();
			}
			public void Insert(int index, IEventDeclaration value)
			{
				throw new NotSupportedException();
			}
			public void RemoveAt(int index)
			{
				throw new NotSupportedException();
			}
			public bool Contains(IEventDeclaration value)
			{
				throw new NotSupportedException();
			}
			public int IndexOf(IEventDeclaration value)
			{
				throw new NotSupportedException();
			}
			public IEventDeclaration this[int index]
			{
				get
				{
					return array[index];
				}
				set
				{
					throw new NotSupportedException();
				}
			}
			public int Count
			{
				get
				{
					return array.Length;
				}
			}
			public void CopyTo(Array array, int index)
			{
				this.array.CopyTo(array, index);
			}
			public bool IsSynchronized
			{
				get
				{
					return array.IsSynchronized;
				}
			}
			public object SyncRoot
			{
				get
				{
					return array.SyncRoot;
				}
			}
		}
	}
}
