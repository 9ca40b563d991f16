/*
 * Models a reference to a type by owner, namespace and name, and finds the matching declaration
 * only on demand. The generic argument count and the value-type state share one packed uint field.
 * The arguments themselves come from the resolved declaration through the nested lazy collection.
 * An instance made with the parameterless constructor has a null name until Initialize runs.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;

namespace Reflector.CodeModel.Assembly
{
	internal class TypeReference : ITypeReference
	{
		/// <summary>
		/// Holds the resolved declaration without keeping it alive; once the declaration is
		/// collected, Resolve looks it up again.
		/// </summary>
		private WeakReference weakReference;

		private object owner;
		private string name;
		private string namespaceName;
		/// <summary>
		/// The low 30 bits hold the generic argument count, bit 0x80000000 marks that ValueType was
		/// set, and bit 0x40000000 holds its value.
		/// </summary>
		private uint arity;
		private int token;

		public TypeReference() { }

		public int Token
		{
			get
			{
				return token;
			}
			set
			{
				token = value;
			}
		}

		public TypeReference(object owner, string namespaceName, string name)
		{
			Initialize(owner, namespaceName, name, -1);
		}

		/// <summary>
		/// Initialize keeps the value-type bits and the ValueType setter keeps the count, so the
		/// order of the two calls does not matter.
		/// </summary>
		public TypeReference(object owner, string namespaceName, string name, bool valueType)
		{
			Initialize(owner, namespaceName, name, -1);
			ValueType = valueType;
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

		public ITypeCollection GenericArguments
		{
			get
			{
				return new TypeCollection(this, (int)this.arity & 0x3fffffff);
			}
		}

		/// <summary>
		/// A failed lookup returns null and is not cached, so each later call tries again.
		/// </summary>
		public ITypeDeclaration Resolve()
		{
			object reference = weakReference == null ? null : weakReference.Target;
			if (reference == null)
			{
				reference = Equality.ResolveTypeReference(this);
				if (reference == null) return null;
				weakReference = new WeakReference(reference);
			}
			return (ITypeDeclaration)reference;
		}

		public object Owner
		{
			get
			{
				return this.owner;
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
				return this.name;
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
		/// Reads true only when both the set bit and the value bit are on, so a reference never
		/// given a value reads false. Setting true on a count of 2 leaves 0xC0000002, and setting
		/// false leaves 0x80000002.
		/// </summary>
		public bool ValueType
		{
			get
			{
				return (arity & 0x80000000) != 0 && (arity & 0x40000000) != 0;
			}
			set
			{
				arity = arity & 0x3fffffff;
				if (value)
				{
					arity = arity | 0x40000000;
				}
				arity = arity | 0x80000000;
			}
		}

		public override bool Equals(object obj)
		{
			if (this == obj) return true;
			IType type = obj as IType;
			return type != null && Equality.TypeEquals(this, type);
		}

		public override int GetHashCode()
		{
			return this.Name.GetHashCode();
		}

		/// <summary>
		/// The count comes from arity, but each argument needs Resolve, and the indexer yields null
		/// when resolving fails, so an unresolvable "Dictionary`2" prints as Dictionary&lt;?,?&gt;.
		/// </summary>
		public override string ToString()
		{
			ITypeCollection genericArguments = this.GenericArguments;
			if (genericArguments.Count > 0)
			{
				using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
				{
					for (int i = 0; i < genericArguments.Count; i++)
					{
						if (i != 0) writer.Write(",");
						IType genericArgument = genericArguments[i];
						if (genericArgument != null)
						{
							writer.Write(genericArgument.ToString());
						}
						else
						{
							writer.Write("?");
						}
					}
					return this.Name + "<" + writer.ToString() + ">";
				}
			}
			else
			{
				return this.Name;
			}
		}

		public int CompareTo(object obj)
		{
			if (this == obj) return 0;
			ITypeReference typeRef = obj as ITypeReference;
			return typeRef != null ? Equality.TypeReferenceCompareTo(this, typeRef) : -1;
		}

		internal void AddCustomAttribute(ICustomAttribute customAttribute)
		{
			// Ignore custom attributes in type references.
		}

		/// <summary>
		/// Keeps the two value-type bits, resets the count, then parses a backtick suffix, or
		/// failing that a '!' suffix. "Dictionary`2" gives count 2 and name "Dictionary", while a
		/// non-numeric tail leaves the name whole. With no count found and an ITypeReference owner,
		/// the owner's argument count is taken, so a nested reference inherits its outer type's
		/// count.
		/// </summary>
		internal void Initialize(object owner, string namespaceName, string name, int token)
		{
			this.owner = owner;
			this.arity = this.arity & 0xC0000000;
			this.name = name;
			this.namespaceName = namespaceName;
			this.token = token;
			int index = this.name.LastIndexOf('`');
			if (index == -1) index = this.name.LastIndexOf('!');
			if (index != -1)
			{
				try
				{
					this.arity = this.arity | uint.Parse(name.Substring(index + 1), CultureInfo.InvariantCulture);
					this.name = name.Substring(0, index);
				}
				catch (FormatException)
				{
				}
			}
			if ((this.arity & 0x3fffffff) == 0)
			{
				ITypeReference owningType = owner as ITypeReference;
				if (owningType != null)
				{
					this.arity = this.arity | (uint)owningType.GenericArguments.Count;
				}
			}
		}

		/// <summary>
		/// Lazy view of a reference's generic arguments: Count comes from arity without any lookup,
		/// while element reads resolve the reference first.
		/// </summary>
		internal class TypeCollection : ITypeCollection
		{
			private int arity;
			private ITypeReference typeReference;
			public TypeCollection(ITypeReference typeReference, int arity)
			{
				this.arity = arity;
				this.typeReference = typeReference;
			}
			public IEnumerator GetEnumerator()
			{
				return typeReference.Resolve().GenericArguments.GetEnumerator();
			}
			public void Clear()
			{
				throw new NotSupportedException();
			}
			public void Add(IType type)
			{
				throw new NotSupportedException();
			}
			public void AddRange(ICollection types)
			{
				throw new NotSupportedException();
			}
			public void Remove(IType type)
			{
				throw new NotSupportedException();
			}
			public void Insert(int index, IType type)
			{
				throw new NotSupportedException();
			}
			public void RemoveAt(int index)
			{
				throw new NotSupportedException();
			}
			public bool Contains(IType type)
			{
				return typeReference.Resolve().GenericArguments.Contains(type);
			}
			public int IndexOf(IType type)
			{
				return typeReference.Resolve().GenericArguments.IndexOf(type);
			}
			public int Count
			{
				get
				{
					return arity;
				}
			}
			public IType this[int index]
			{
				get
				{
					ITypeDeclaration declaration = typeReference.Resolve();
					return declaration == null ? null : declaration.GenericArguments[index];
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
					return false;
				}
			}
			public object SyncRoot
			{
				get
				{
					return this;
				}
			}
			public void CopyTo(Array array, int index)
			{
				// With no arguments, nothing is resolved or copied.
				if (this.Count != 0)
				{
					typeReference.Resolve().GenericArguments.CopyTo(array, index);
				}
			}
		}
	}
}
