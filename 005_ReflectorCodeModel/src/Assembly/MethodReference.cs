/*
 * Represents a reference to a method by token, name, declaring type and signature blob offset, and
 * decodes that signature lazily into a return type and an array of parameter types.
 * DecodeMethodSignature runs once per instance: it reads the blob, resolves generic type and
 * method arguments against the declaring type and this reference, and then sets signature to -1 as
 * its done marker. Resolve finds the matching declaration by walking the declaring type and its
 * base types, and caches the result in a weak reference. Nested views turn the decoded types into
 * parameter objects and forward generic arguments to the resolved declaration.
 */
namespace Reflector.CodeModel.Assembly
{
	using System;
	using System.Collections;
	using System.Runtime.InteropServices;

	internal class MethodReference : IMethodReference
	{
		#region MethodReference()

		public MethodReference(Module module, int token, IType declaringType, string name, int signature, IGenericArgumentProvider genericType, IGenericArgumentProvider genericMethod)
		{
			this.weakReference = null;
			this.module = module;
			this.token = token;
			this.declaringType = declaringType;
			this.name = name;
			this.signature = signature;
			this.returnType = null;
			this.parameterTypes = null;
			this.genericType = genericType;
			this.genericMethod = genericMethod;
		}

		#endregion
		
		#region ReturnType

		public IMethodReturnType ReturnType
		{
			get
			{
				// A void return leaves returnType null, so the module's void return type is used.
				// Otherwise each get returns a fresh MethodReturnType wrapping the decoded type,
				// with no custom attributes.
				DecodeMethodSignature();
				if (returnType == null)
				{
					return module.ReadVoidMethodReturnType();
				}
				return new MethodReturnType(returnType);
			}
			set
			{
				throw new NotSupportedException();
			}
		}
		
		#endregion

		#region Token

		public int Token
		{
			get
			{
				return token;
			}
		}
		
		#endregion

		#region Parameters

		public IParameterDeclarationCollection Parameters
		{
			get
			{
				DecodeMethodSignature();
				if (parameterTypes == null)
				{
					return ParameterDeclarationCollection.Empty;
				}
				return new ParameterDeclarationCollection(parameterTypes);
			}
		}
	
		#endregion
		
		#region CallingConvention

		public MethodCallingConvention CallingConvention
		{
			get
			{
				DecodeMethodSignature();
				// flags keeps the signature header byte, so its low nibble is the calling
				// convention, 0x20 is HasThis and 0x40 is ExplicitThis.
				return (MethodCallingConvention) (flags & 0x0f);
			}
			set
			{
				throw new NotSupportedException();
			}
		}
		
		#endregion

		#region HasThis

		public bool HasThis
		{
			get
			{
				DecodeMethodSignature();
				return (flags & 0x20) != 0;
			}
			set
			{
				throw new NotSupportedException();
			}
		}
		
		#endregion

		#region ExplicitThis

		public bool ExplicitThis
		{
			get
			{
				DecodeMethodSignature();
				return (flags & 0x40) != 0;
			}
			set
			{
				throw new NotSupportedException();
			}
		}
		
		#endregion

		#region DeclaringType

		public IType DeclaringType
		{
			get
			{
				return declaringType;
			}
			set
			{
				throw new NotSupportedException();
			}
		}
		
		#endregion

		#region Name

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				throw new NotSupportedException();
			}
		}
		
		#endregion

		#region GenericMethod

		public IMethodReference GenericMethod
		{
			get
			{
				// Only when the declaring type is a type reference with a generic type does this
				// re-read the same member reference token from the module, this time with no
				// generic argument providers. In every other case it returns null.
				ITypeReference typeReference = declaringType as ITypeReference;
				if (typeReference != null)
				{
					ITypeReference genericType = typeReference.GenericType;
					if (genericType != null)
					{
						return (IMethodReference)module.ReadMemberReference(token, null, null);
					}
				}
				return null;
			}
			set
			{
				throw new NotSupportedException();
			}
		}
		
		#endregion

		#region GenericArguments

		public ITypeCollection GenericArguments
		{
			get
			{
				// The count comes from the decoded header; TypeCollection fetches the items from
				// the resolved declaration.
				DecodeMethodSignature();
				return new TypeCollection(this, genericArgumentCount);
			}
		}
		
		#endregion
		
		#region Resolve()

		public IMethodDeclaration Resolve()
		{
			// The weak reference lets a resolved declaration be collected. Once it is, Target is
			// null and the search runs again.
			IMethodDeclaration cached = (weakReference == null) ? null : (IMethodDeclaration)weakReference.Target;
			if (cached != null)
			{
				return cached;
			}

			// The search starts at the declaring type and walks up BaseType, comparing without the
			// declaring type so that an inherited method is found. Example: if Derived does not
			// declare the method, no entry in Derived's methods matches, and the search continues
			// to Base, where it does.
			ITypeReference typeReference = DeclaringType as ITypeReference;
			while (typeReference != null)
			{
				ITypeDeclaration typeDeclaration = typeReference.Resolve();
				if (typeDeclaration != null)
				{
					IMethodDeclarationCollection methods = typeDeclaration.Methods;
					for (int index = 0; index < methods.Count; index++)
					{
						IMethodDeclaration method = methods[index];
						if (Equality.MethodReferenceWithoutDeclaringTypeEquals(this, method))
						{
							weakReference = new WeakReference(method);
							return (IMethodDeclaration)weakReference.Target;
						}
					}
				}
				// The walk stops when a type cannot be resolved or has no base type, and then null
				// is returned.
				typeReference = (typeDeclaration == null) ? null : typeDeclaration.BaseType;
			}
			return null;
		}

		#endregion
		
		#region ToString()

		public override string ToString()
		{
			return Equality.MethodReferenceToString(this);
		}

		#endregion
		
		#region DecodeMethodSignature()

		private void DecodeMethodSignature()
		{	
			// Runs only while signature is not -1. Because -1 doubles as the done marker, a
			// reference created with -1 is never decoded and keeps a null return type and no
			// parameters.
			if (signature != -1)
			{
				ByteArrayReader signatureReader = module.AllocateByteArrayReader(this.signature);
			
				// The header is kept as a byte in flags. Calling convention values above 5 throw
				// before anything else is read.
				flags = (byte)signatureReader.ReadCompressedInt32();
				if ((flags & 0x0F) > 0x05)
				{
					throw new InvalidOperationException("Malformed method signature.");
				}
				if ((flags & 0x10) != 0)
				{
					genericArgumentCount = signatureReader.ReadCompressedInt32();
				}
				int parameterCount = signatureReader.ReadCompressedInt32();
				// Generic type arguments resolve against the declaring type, except for an array
				// type whose element is a generic argument; there the argument's owner supplies
				// them. Method generic arguments resolve against this reference.
				IGenericArgumentProvider typeGenericArgumentProvider = DeclaringType as IGenericArgumentProvider;
				IGenericArgumentProvider methodGenericArgumentProvider = this;
				IArrayType arrayType = DeclaringType as IArrayType;
				if (arrayType != null)
				{
					IGenericArgument genericArgument = arrayType.ElementType as IGenericArgument;
					if (genericArgument != null)
					{
						typeGenericArgumentProvider = genericArgument.Owner;
					}
				}
				// The return element is peeked: void is consumed as one compressed value, and
				// anything else rewinds and is read as a full type signature.
				int returnTypeOffset = signatureReader.Position;
				ElementType elementType = (ElementType)signatureReader.ReadCompressedInt32();
				if (elementType != ElementType.Void)
				{
					signatureReader.Position = returnTypeOffset;
					returnType = module.ReadTypeSignature(signatureReader, typeGenericArgumentProvider, methodGenericArgumentProvider);
				}
				// Parameters are read in order right after the return type; zero parameters leave
				// parameterTypes null.
				if (parameterCount != 0)
				{
					parameterTypes = new IType[parameterCount];
					for (int index = 0; index < parameterCount; index++)
					{
						parameterTypes[index] = module.ReadTypeSignature(signatureReader, typeGenericArgumentProvider, methodGenericArgumentProvider);
					}
				}
				signature = -1;
				
				module.FreeByteArrayReader(signatureReader);
			}
		}
		
		#endregion

		#region AddParameter()

		internal void AddParameter(IType parameterType)
		{
			// Allowed only when the decoded signature has no parameters. It installs a single
			// parameter type, and throws NotSupportedException if parameters already exist.
			DecodeMethodSignature();
			if ((this.parameterTypes != null) && (this.parameterTypes.Length != 0))
			{
				throw new NotSupportedException();
			}
			this.parameterTypes = new IType[1];
			this.parameterTypes[0] = parameterType;
		}

		#endregion
		
		#region Equals()
		
		public override bool Equals(object obj)
		{
			if (this == obj)
			{
				return true;
			}
			IMethodReference methodReference = obj as IMethodReference;
			if (methodReference != null)
			{
				return Equality.MethodReferenceEquals(this, methodReference);
			}
			return false;
		}
		
		#endregion

		#region GetHashCode()
		
		public override int GetHashCode()
		{
			// Hashes the name only, so overloads share a hash code.
			return name.GetHashCode();
		}
		
		#endregion
		
		#region CompareTo()

		public int CompareTo(object obj)
		{
			if (this == obj)
			{
				return 0;
			}
			IMethodReference reference = obj as IMethodReference;
			if (reference != null)
			{
				return Equality.MethodReferenceCompareTo(this, reference);
			}
			throw new ArgumentException("Argument must be method reference.", "obj");
		}
		
		#endregion

		#region Class ParameterDeclaration

		/// <summary>
		/// Lightweight parameter built around a decoded type. It has no name and no attributes, and
		/// its type cannot be changed.
		/// </summary>
		private class ParameterDeclaration : IParameterDeclaration
		{
			#region ParameterDeclaration()

			public ParameterDeclaration(IType parameterType)
			{
				this.parameterType = parameterType;
			}
		
			#endregion

			#region IParameterDeclaration Members

			#region Resolve()
			
			public IParameterDeclaration Resolve()
			{
				return this;
			}
			
			#endregion

			#region Name
			
			public string Name
			{
				get
				{
					return String.Empty;
				}
				set
				{
					throw new NotSupportedException();
				}
			}
			
			#endregion

			#region ParameterType

			public IType ParameterType
			{
				get
				{
					return parameterType;
				}
				set
				{
					throw new NotSupportedException();
				}
			}

			#endregion

			#region Attributes

			public ICustomAttributeCollection Attributes
			{
				get
				{
					return CustomAttributeCollection.Empty;
				}
			}

			#endregion

			#endregion

			private IType parameterType;
		}
		
		#endregion
		
		#region Class ParameterDeclarationCollection

		/// <summary>
		/// Wraps the decoded type array and creates new ParameterDeclaration objects on every
		/// indexer, enumerator or CopyTo call, so the same position yields a different instance
		/// each time. Contains and IndexOf throw.
		/// </summary>
		private class ParameterDeclarationCollection : IParameterDeclarationCollection
		{
			#region ParameterDeclarationCollection()

			public ParameterDeclarationCollection(IType[] array)
			{
				this.array = array;
			}

			#endregion

			#region ICollection Members

			#region GetEnumerator()
			
			public IEnumerator GetEnumerator()
			{
				if (array != null)
				{
					IParameterDeclaration[] parameterDeclarations = new IParameterDeclaration[array.Length];
					for (int index = 0; index < array.Length; index++)
					{
						parameterDeclarations[index] = new ParameterDeclaration(array[index]);
					}
					return parameterDeclarations.GetEnumerator();
				}
				return EmptyEnumerator.Empty;
			}
			
			#endregion

			#region Clear()

			public void Clear()
			{
				array = null;
			}
			
			#endregion

			#region Add()
			
			public void Add(IParameterDeclaration value)
			{
				throw new NotSupportedException();
			}
			
			#endregion

			#region AddRange()
			
			public void AddRange(ICollection values)
			{
				throw new NotSupportedException();
			}
			
			#endregion

			#region Remove()
			
			public void Remove(IParameterDeclaration value)
			{
				throw new NotSupportedException();
			}
			
			#endregion

			#region Insert()
			
			public void Insert(int index, IParameterDeclaration value)
			{
				throw new NotSupportedException();
			}
			
			#endregion

			#region RemoveAt()
			
			public void RemoveAt(int index)
			{
				throw new NotSupportedException();
			}
			
			#endregion

			#region Contains()
			
			public bool Contains(IParameterDeclaration value)
			{
				throw new NotSupportedException();
			}
			
			#endregion
			
			#region IndexOf()
			
			public int IndexOf(IParameterDeclaration value)
			{
				throw new NotSupportedException();
			}
			
			#endregion
			
			#region Count

			public int Count
			{
				get
				{
					if (array == null)
					{
						return 0;
					}
					return array.Length;
				}
			}
			
			#endregion

			#region Item

			public IParameterDeclaration this[int index]
			{
				get
				{
					return new ParameterDeclaration(array[index]);
				}
				set
				{
					throw new NotSupportedException();
				}
			}
			
			#endregion

			#region IsSynchronized

			public bool IsSynchronized
			{
				get
				{
					return ((array != null) && (array.IsSynchronized));
				}
			}
			
			#endregion

			#region SyncRoot
			
			public object SyncRoot
			{
				get
				{
					if (array != null)
					{
						return array.SyncRoot;
					}
					return null;
				}
			}
			
			#endregion

			#region CopyTo()

			public void CopyTo(Array array, int index)
			{
				if (this.array != null)
				{
					// Writes one new wrapper per type into the target array, starting at index.
					for (int i = 0; i < this.array.Length; i++)
					{
						array.SetValue(new ParameterDeclaration(this.array[i]), index + i);
					}
				}
			}
			
			#endregion

			#endregion

			#region empty
	
			static public IParameterDeclarationCollection Empty
			{
				get
				{
					return empty;
				}
			}
			
			#endregion
			
			private IType[] array;
			static private IParameterDeclarationCollection empty = new ParameterDeclarationCollection(null);
		}
		
		#endregion

		#region Class TypeCollection

		/// <summary>
		/// Generic arguments of the referenced method. Count is the arity from the signature alone,
		/// while the indexer and the enumerator resolve the reference on each call and read the
		/// declaration's GenericArguments. When Resolve returns null, they fall back to null or an
		/// empty enumerator.
		/// </summary>
		private class TypeCollection : ITypeCollection
		{
			#region TypeCollection()

			public TypeCollection(IMethodReference methodReference, int arity)
			{
				this.arity = arity;
				this.methodReference = methodReference;
			}

			#endregion

			#region ICollection Members

			#region GetEnumerator()
			
			public IEnumerator GetEnumerator()
			{
				IMethodDeclaration method = methodReference.Resolve();
				if (method != null)
				{
					return method.GenericArguments.GetEnumerator();
				}
				return EmptyEnumerator.Empty;
			}
			
			#endregion

			#region Clear()
			
			public void Clear()
			{
				throw new NotSupportedException();
			}
			
			#endregion

			#region Add()
			
			public void Add(IType type)
			{
				throw new NotSupportedException();
			}
			
			#endregion

			#region AddRange()
			
			public void AddRange(ICollection types)
			{
				throw new NotSupportedException();
			}
			
			#endregion

			#region Remove()
			
			public void Remove(IType type)
			{
				throw new NotSupportedException();
			}
			
			#endregion

			#region Insert()
			
			public void Insert(int index, IType type)
			{
				throw new NotSupportedException();
			}
			
			#endregion

			#region RemoveAt()
			
			public void RemoveAt(int index)
			{
				throw new NotSupportedException();
			}
			#endregion

			#region Contains()
			
			public bool Contains(IType type)
			{
				throw new NotSupportedException();
			}
			
			#endregion
			
			#region IndexOf()
			
			public int IndexOf(IType type)
			{
				throw new NotSupportedException();
			}
			
			#endregion
			
			#region Count

			public int Count
			{
				get { return arity; }
			}
			
			#endregion

			#region Item

			public IType this[int index]
			{
				get
				{
					IMethodDeclaration method = methodReference.Resolve();
					if (method != null)
					{
						return method.GenericArguments[index];
					}
					return null;
				}
				set
				{
					throw new NotSupportedException();
				}
			}
			
			#endregion

			#region IsSynchronized
			
			public bool IsSynchronized
			{
				get { return false; }
			}
			
			#endregion

			#region SyncRoot

			public object SyncRoot
			{
				get { return this; }
			}

			#endregion

			#region CopyTo()
			
			public void CopyTo(Array array, int index)
			{
				throw new NotSupportedException();
			}

			#endregion

			#endregion
			
			private int arity;
			private IMethodReference methodReference;
		}
		
		#endregion
		
		/// <summary>
		/// Cache for Resolve; null until the first successful search.
		/// </summary>
		private WeakReference weakReference;
		private Module module;
		private int token;
		private IType declaringType;
		private string name;
		/// <summary>
		/// Signature blob offset, or -1 once the signature has been decoded.
		/// </summary>
		private int signature;
		private IGenericArgumentProvider genericType;
		private IGenericArgumentProvider genericMethod;
		/// <summary>
		/// Signature header byte, valid after decoding.
		/// </summary>
		private byte flags;
		private int genericArgumentCount;
		private IType returnType;
		private IType[] parameterTypes;
	}
}
