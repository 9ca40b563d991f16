/*
 * Represents one method defined in a loaded module. It keeps the metadata token, the name, a
 * signature blob offset, an opaque body reader and a 16-bit flags word, and decodes the signature
 * only when a caller first needs it. Decoding happens in two passes: DecodeMethodSignatureCount
 * reads the header and counts to allocate the parameter, generic-parameter and return-type slots,
 * and DecodeMethodSignature, which always runs the count pass first, fills in the actual types.
 * The loader attaches names, flags, overrides, generic parameters and custom attributes through
 * internal setters, and those that index parameter or generic-parameter slots run the count pass
 * first so the arrays exist. Two nested read-only views expose the parameter and override arrays
 * by holding references to them.
 */
namespace Reflector.CodeModel.Assembly
{
	using System;
	using System.Collections;

	internal class MethodDeclaration : IMethodDeclaration
	{
		#region MethodDeclaration()

		public MethodDeclaration(TypeDeclaration declaringType, int token, ushort flags, string name, int signature, object methodBodyReader)
		{
			this.declaringType = declaringType;
			this.token = token;
			this.name = name;
			this.signature = signature;
			this.methodBodyReader = methodBodyReader;
			// The mask clears bits 0x0008, 0x0200, 0x2000, 0x4000 and 0x8000 from the incoming
			// attributes. This class reuses 0x0200 and 0x8000 as the done markers of the two
			// decode passes, and 0x2000 and 0x4000 for HasThis and ExplicitThis, so these bits
			// must start at zero for lazy decoding to run. Example: flags 0xFFFF are stored as
			// 0x1DF7.
			this.flags = (ushort)(flags & 0x1DF7);
		}

		#endregion

		#region Resolve()

		public IMethodDeclaration Resolve()
		{
			return this;
		}

		#endregion

		#region GenericMethod

		public IMethodReference GenericMethod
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

		#endregion

		#region Overrides

		public IMethodReferenceCollection Overrides
		{
			get
			{
				// overrides stays null until AddOverride is first called. Each get wraps the
				// current array in a new collection, so a collection obtained earlier does not see
				// overrides added later, because AddOverride replaces the array.
				if (overrides == null)
				{
					return MethodReferenceCollection.Empty;
				}
				return new MethodReferenceCollection(overrides);
			}
		}
	
		#endregion

		#region Body

		public object Body
		{
			get
			{
				// Each get builds a new MethodBody from the stored reader; null is returned when
				// no reader was supplied.
				if (methodBodyReader != null)
				{
					return new MethodBody(this, methodBodyReader);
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
				// Runs the full decode. Its count pass sizes genericParameters from the generic
				// count in the signature header, and the entries are filled only through
				// AddGenericParameter.
				DecodeMethodSignature();
				if (genericParameters == null)
				{
					return TypeCollection.Empty;
				}
				return new TypeCollection(genericParameters);
			}
		}
		
		#endregion

		#region ReturnType

		public IMethodReturnType ReturnType
		{
			get
			{
				// Only the count pass is needed here. When the return element is not void, it
				// creates a MethodReturnType that holds this method as a placeholder, and that
				// object's Type getter runs the full decode on demand. A void return leaves
				// returnType null unless SetParameterFlags created one, and then the module's void
				// return type is returned.
				DecodeMethodSignatureCount();
				if (returnType == null)
				{
					return declaringType.GetModule().ReadVoidMethodReturnType();
				}
				return returnType;
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		#endregion

		#region Parameters

		public IParameterDeclarationCollection Parameters
		{
			get
			{
				DecodeMethodSignatureCount();
				if (parameters == null)
				{
					return ParameterDeclarationCollection.Empty;
				}
				return new ParameterDeclarationCollection(parameters);
			}
		}
		
		#endregion

		#region CallingConvention

		public MethodCallingConvention CallingConvention
		{
			get
			{
				DecodeMethodSignatureCount();
				return callingConvention;
			}
			set {
				throw new NotSupportedException();
			}
		}
	
		#endregion

		#region HasThis

		public bool HasThis
		{
			get
			{
				// The count pass copies header bit 0x20 into flags bit 0x2000, so the getter
				// decodes first. A value assigned through the setter before the first decode is
				// overwritten by the header.
				DecodeMethodSignatureCount();
				return (flags & 0x2000) != 0;
			}
			set
			{
				flags = (ushort)((flags & ~0x2000) | ((value) ? 0x2000 : 0));
			}
		}
	
		#endregion

		#region ExplicitThis

		public bool ExplicitThis
		{
			get
			{
				// Same scheme as HasThis, with header bit 0x40 copied into flags bit 0x4000.
				DecodeMethodSignatureCount();
				return (flags & 0x4000) != 0;
			}
			set
			{
				flags = (ushort)((flags & ~0x4000) | ((value) ? 0x4000 : 0));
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

		#region Visibility

		public MethodVisibility Visibility
		{
			get
			{
				// The low three attribute bits are cast directly to MethodVisibility.
				return (MethodVisibility)(flags & 0x0007);
			}
			set
			{
				throw new NotSupportedException();
			}
		}
	
		#endregion

		#region Static

		public bool Static
		{
			get
			{
				return (flags & 0x0010) != 0;
			}
			set
			{
				flags = (ushort)((flags & ~0x0010) | ((value) ? 0x0010 : 0));
			}
		}
	
		#endregion

		#region Final

		public bool Final
		{
			get
			{
				return (flags & 0x0020) != 0;
			}
			set
			{
				flags = (ushort)((flags & ~0x0020) | ((value) ? 0x0020 : 0));
			}
		}

		#endregion

		#region Virtual

		public bool Virtual
		{
			get
			{
				return (flags & 0x0040) != 0;
			}
			set
			{
				flags = (ushort)((flags & ~0x0040) | ((value) ? 0x0040 : 0));
			}
		}

		#endregion

		#region HideBySignature

		public bool HideBySignature
		{
			get
			{
				return (flags & 0x0080) != 0;
			}
			set
			{
				flags = (ushort)((flags & ~0x0080) | ((value) ? 0x0080 : 0));
			}
		}

		#endregion

		#region NewSlot

		public bool NewSlot
		{
			get
			{
				return (flags & 0x0100) != 0;
			}
			set
			{
				flags = (ushort)((flags & ~0x0100) | ((value) ? 0x0100 : 0));
			}
		}
	
		#endregion

		#region Abstract

		public bool Abstract
		{
			get
			{
				return (flags & 0x0400) != 0;
			}
			set
			{
				flags = (ushort)((flags & ~0x0400) | ((value) ? 0x0400 : 0));
			}
		}
	
		#endregion

		#region SpecialName

		public bool SpecialName
		{
			get
			{
				return (flags & 0x0800) != 0;
			}
			set
			{
				flags = (ushort)((flags & ~0x0800) | ((value) ? 0x0800 : 0));
			}
		}
	
		#endregion

		#region RuntimeSpecialName

		public bool RuntimeSpecialName
		{
			get
			{
				return (flags & 0x1000) != 0;
			}
			set
			{
				flags = (ushort)((flags & ~0x1000) | ((value) ? 0x1000 : 0));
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

		#region Attributes

		public ICustomAttributeCollection Attributes
		{
			get
			{
				// The module decodes member custom attributes on demand before customAttributes is
				// read. customAttributes grows only through AddCustomAttribute and shrinks only
				// through TranslatePreserveSigAttribute.
				declaringType.GetModule().DecodeMemberCustomAttributes();
				if (customAttributes == null)
				{
					return CustomAttributeCollection.Empty;
				}
				return new CustomAttributeCollection(customAttributes);
			}
		}

		#endregion

		#region Documentation

		public string Documentation
		{
			get
			{
				return GetModule().GetDocumentation(this);
			}
			set
			{
				throw new NotSupportedException();
			}
		}
		
		#endregion

		#region GetModule()

		internal Module GetModule()
		{
			return declaringType.GetModule();
		}

		#endregion

		#region GetParameterCount()

		internal int GetParameterCount()
		{
			// Returns 0 when the signature declares no parameters, because the count pass leaves
			// parameters null for a zero count.
			DecodeMethodSignatureCount();
			if (parameters != null)
			{
				return parameters.Length;
			}
			return 0;
		}
		
		#endregion

		#region GetParameter()

		internal IParameterDeclaration GetParameter(int index)
		{
			DecodeMethodSignatureCount();
			// Throws ArgumentException for a method without parameters or for an index at or past
			// the end; for example, with two parameters, index 2 throws.
			if ((parameters == null) || (index >= parameters.Length))
			{
				throw new ArgumentException("index");
			}
			return parameters[index];
		}
		
		#endregion

		#region SetParameterName()

		internal void SetParameterName(int sequence, int name)
		{
			DecodeMethodSignatureCount();
			// sequence is one-based, matching SetParameterFlags, where 0 is the return value, so
			// sequence 1 names parameters[0]. name is a string index passed to the parameter, or
			// -1 for no name.
			sequence--;
			parameters[sequence].SetParameterName(name);
		}
		
		#endregion

		#region AddOverride()

		internal void AddOverride(IMethodReference methodReference)
		{
			// Grows the array by exactly one element per call, copying the existing entries and
			// keeping insertion order; duplicates are not checked.
			if (overrides == null)
			{
				overrides = new IMethodReference[1];
				overrides[0] = methodReference;
			}
			else
			{
				IMethodReference[] oldArray = overrides;
				overrides = new IMethodReference[oldArray.Length + 1];
				oldArray.CopyTo(overrides, 0);
				overrides[oldArray.Length] = methodReference;
			}
		}
		
		#endregion

		#region SetParameterFlags()

		internal void SetParameterFlags(int sequence, ushort flags)
		{
			DecodeMethodSignatureCount();
			
			// Each parameter keeps only three attribute bits, because they are packed into the top
			// three bits of ParameterDeclaration.name. Bit 0x0010 is folded into 0x0004 before
			// masking; for example, 0x0011 becomes 0x0015 and then 0x0005.
			if ((flags & 0x0010) != 0)
			{
				flags |= 0x0004;
			}
			flags &= 0x0007;
			
			// Sequence 0 addresses the return value. A void return has no MethodReturnType yet, so
			// one is created around the module's void type to carry attributes. The module turns
			// the flags into custom attributes, which are appended to the return type.
			if (sequence == 0)
			{
				if (returnType == null)
				{
					returnType = new MethodReturnType(declaringType.GetModule().ReadVoidMethodReturnType().Type);
				}
				ICustomAttribute[] items = declaringType.GetModule().ReadParameterCustomAttributeList(null, flags);
				if (items != null)
				{
					for (int index = 0; index < items.Length; index++)
					{
						returnType.AddCustomAttribute(items[index]);
					}
				}
			}
			else
			{
				// Other sequences are one-based, so sequence 2 updates parameters[1]. The
				// parameter stores the flags without touching its name index.
				ParameterDeclaration parameter = parameters[sequence-1];
				parameter.SetParameterFlags(flags);
			}
		}
		
		#endregion
		
		#region AddGenericParameter()

		internal void AddGenericParameter(int index, GenericParameter parameter)
		{
			// Needs the count pass so that genericParameters has been sized from the signature
			// header; index is zero-based.
			DecodeMethodSignatureCount();
			genericParameters[index] = parameter;
		}
		
		#endregion

		#region AddCustomAttribute()

		internal void AddCustomAttribute(ICustomAttribute customAttribute)
		{
			// Same grow-by-one scheme as AddOverride, keeping attributes in arrival order.
			if (customAttributes == null)
			{
				customAttributes = new ICustomAttribute[1];
				customAttributes[0] = customAttribute;
			}
			else
			{
				ICustomAttribute[] oldArray = customAttributes;
				customAttributes = new ICustomAttribute[oldArray.Length + 1];
				oldArray.CopyTo(customAttributes, 0);
				customAttributes[oldArray.Length] = customAttribute;
			}
		}
		
		#endregion
		
		#region TranslatePreserveSigAttribute()

		internal bool TranslatePreserveSigAttribute(IMethodReference constructor)
		{
			// Removes the first custom attribute whose constructor equals the given one and
			// reports whether a match was found; later matches stay. Example: with three
			// attributes and a match at index 1, elements 0 and 2 are copied into a new
			// two-element array.
			if (customAttributes != null)
			{
				for (int index = 0; index < customAttributes.Length; index++)
				{
					if (constructor.Equals(customAttributes[index].Constructor))
					{
						ICustomAttribute [] newArray = new ICustomAttribute[customAttributes.Length - 1];
						
						Array.Copy(customAttributes, 0, newArray, 0, index);
						Array.Copy(customAttributes, index + 1, newArray, index, customAttributes.Length - index - 1);
						
						customAttributes = newArray;
						return true;
					}
				}
			}
			return false;
		}
		
		#endregion

		#region DecodeMethodSignatureCount()

		private void DecodeMethodSignatureCount()
		{
			// Count pass: reads only the header, the optional generic count, the parameter count
			// and the first element of the return type, which is enough to size every slot. It
			// runs at most once, guarded by flags bit 0x8000, which is set at its end.
			if ((flags & 0x8000) == 0)
			{
				Module module = declaringType.GetModule();
				ByteArrayReader signatureReader = module.AllocateByteArrayReader(signature);
			
				int header = signatureReader.ReadCompressedInt32();
				// In the header, the low nibble is the calling convention, 0x10 marks a following
				// generic count, 0x20 is HasThis and 0x40 is ExplicitThis. Example: header 0x30
				// gives calling convention 0, reads a generic count next, and sets HasThis true
				// and ExplicitThis false.
				callingConvention = (MethodCallingConvention) (header & 0x0F);
				this.HasThis = (header & 0x20) != 0;
				this.ExplicitThis = (header & 0x40) != 0;
			
				int genericParameterCount = (((header & 0x10) != 0) ? signatureReader.ReadCompressedInt32() : 0);
				int parameterCount = signatureReader.ReadCompressedInt32();
				// Zero counts leave the arrays null, which the getters map to empty collections.
				// Each parameter object is created with no type; types arrive in the full pass.
				this.parameters = (parameterCount == 0) ? null : new ParameterDeclaration[parameterCount]; 
				for (int index = 0; index < parameterCount; index++)
				{
					parameters[index] = new ParameterDeclaration(this);
				}
				this.genericParameters = (genericParameterCount == 0) ? null : new GenericParameter [genericParameterCount];
				// Only the leading element type is read, to tell void from non-void. A non-void
				// return gets a MethodReturnType holding this method as a placeholder.
				ElementType elementType = (ElementType) signatureReader.ReadCompressedInt32();
				if (elementType != ElementType.Void)
				{
					this.returnType = new MethodReturnType(this);
				}
				
				module.FreeByteArrayReader(signatureReader);

				flags |= 0x8000;
			}
		}
		
		#endregion
		
		#region DecodeMethodSignature()

		internal void DecodeMethodSignature()
		{
			// Full pass: re-reads the blob from its start with a fresh reader, then reads the
			// return type and each parameter type in signature order. Guarded by flags bit 0x0200,
			// it runs at most once and always runs the count pass first so the slot arrays exist.
			if ((flags & 0x0200) == 0)
			{
				DecodeMethodSignatureCount();

				Module module = declaringType.GetModule();
				ByteArrayReader signatureReader = module.AllocateByteArrayReader(signature);
			
				int header = signatureReader.ReadCompressedInt32();
				// Calling convention values above 5 throw before any type is read.
				if ((header & 0x0F) > 0x05)
				{
					throw new InvalidOperationException("Malformed method signature.");
				}
				if ((header & 0x10) != 0)
				{
					signatureReader.ReadCompressedInt32();
				}
				int parameterCount = signatureReader.ReadCompressedInt32();
				// A non-void return is read as a full type signature into the MethodReturnType,
				// replacing the method placeholder. For a void return, the single element byte is
				// skipped so the reader sits at the first parameter.
				if (this.returnType != null)
				{
					this.returnType.Type = module.ReadTypeSignature(signatureReader, declaringType, this);
				}
				else
				{
					signatureReader.ReadByte();
				}
				for (int index = 0; index < parameterCount; index++)
				{
					IType type = module.ReadTypeSignature(signatureReader, declaringType, this);
					// A null type stops reading, and the remaining parameters keep a null type.
					if (type == null)
					{
						break;
					}
					this.parameters[index].SetParameterType(type);
				}

				module.FreeByteArrayReader(signatureReader);

				// The done bit is set even when the loop stopped early, so later calls do not
				// retry.
				flags |= 0x0200;
			}
		}
		
		#endregion
		
		#region Equals()
		
		public override bool Equals(object obj)
		{
			if (this == obj)
			{
				return true;
			}
			// Any IMethodReference is compared through Equality, so a declaration can also be
			// compared with a MethodReference.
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

		#region ToString()

		public override string ToString()
		{
			return Equality.MethodReferenceToString(this);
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
			// Throws ArgumentException when obj is not an IMethodReference, including when it is
			// null.
			throw new ArgumentException("Argument must be method reference.", "obj");
		}
		
		#endregion

		#region Class ParameterDeclaration

		/// <summary>
		/// Parameter slot owned by one MethodDeclaration. Its type comes from the owner's full
		/// decode, and its name index and attribute flags come from the owner's setters.
		/// </summary>
		private class ParameterDeclaration : IParameterDeclaration
		{
			#region ParameterDeclaration()

			public ParameterDeclaration(MethodDeclaration method)
			{
				this.method = method;
			}

			#endregion
			
			#region IParameterReference Members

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
					// The low 29 bits of name hold a string index. The all-ones value 0x1FFFFFFF
					// means no name was set and yields an empty string.
					if ((name & 0x1FFFFFFF) != 0x1FFFFFFF)
					{
						return method.GetModule().GetString((int)name & 0x1FFFFFFF);
					}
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
					// A null type triggers the owner's full decode, which fills this slot through
					// SetParameterType. If decoding stopped before this parameter, the result
					// stays null.
					if (parameterType == null)
					{
						method.DecodeMethodSignature();
					}
					return parameterType;
				}
				set
				{
					parameterType = value;
				}
			}

			#endregion
			
			#region Attributes

			public ICustomAttributeCollection Attributes
			{
				get
				{
					// Attributes come from two sources: those the module records for this
					// parameter, and those it derives from the three flag bits at the top of name.
					// When both exist, the flag-derived attributes come first in the merged array.
					ICustomAttribute[] parameterCustomAttributeList = method.GetModule().ReadParameterCustomAttributeList(this);
					ICustomAttribute[] flagCustomAttributeList = method.GetModule().ReadParameterCustomAttributeList(this, (int)(this.name >> 29));
					if ((parameterCustomAttributeList == null) && (flagCustomAttributeList == null))
					{
						return CustomAttributeCollection.Empty;
					}
					if (flagCustomAttributeList == null)
					{
						return new CustomAttributeCollection(parameterCustomAttributeList);
					}
					if (parameterCustomAttributeList == null)
					{
						return new CustomAttributeCollection(flagCustomAttributeList);
					}
					ICustomAttribute[] items = new ICustomAttribute[parameterCustomAttributeList.Length + flagCustomAttributeList.Length];
					flagCustomAttributeList.CopyTo(items, 0);
					parameterCustomAttributeList.CopyTo(items, flagCustomAttributeList.Length);
					return new CustomAttributeCollection(items);
				}
			}
			
			#endregion

			#endregion

			#region SetParameterType()
			
			internal void SetParameterType(IType parameterType)
			{
				this.parameterType = parameterType;
			}
			
			#endregion
			
			#region SetParameterName()

			internal void SetParameterName(int value)
			{
				// -1 restores the no-name value, and any index needing more than 29 bits throws.
				// Otherwise the low 29 bits are replaced and the flag bits are kept; for example,
				// flags 0b101 and index 0x25 give name 0xA0000025.
				if (value == -1)
				{
					name |= 0x1FFFFFFF;
				}
				else
				{
					if ((value & ~0x1FFFFFFF) != 0)
					{
						throw new NotSupportedException("Parameter name index out of range.");
					}
					name &= ~0x1FFFFFFFu;
					name |= (uint)value;
				}
			}
			
			#endregion
			
			#region SetParameterFlags()

			internal void SetParameterFlags(ushort value)
			{
				// Shifts the three flag bits left by 29 (3*8+5) into the top of name and leaves
				// the string index untouched. The owner has already masked value to 0x0007, so for
				// example 0x0005 sets the top bits to 0xA0000000.
				name &= ~0xE0000000u;
				name |= (uint)value << 3*8+5;
			}
			
			#endregion

			private MethodDeclaration method;
			private IType parameterType;
			/// <summary>
			/// Starts with no name and no flags.
			/// </summary>
			private uint name = (uint)0x1FFFFFFF;
		}
		
		#endregion

		#region Class ParameterDeclarationCollection
		
		/// <summary>
		/// Read-only view over an owner's parameter array. Clear drops only this wrapper's
		/// reference and leaves the owner's array intact, and every other mutator throws.
		/// </summary>
		private class ParameterDeclarationCollection : IParameterDeclarationCollection
		{
			#region ParameterDeclarationCollection()

			public ParameterDeclarationCollection(IParameterDeclaration[] array)
			{
				this.array = array;
			}

			#endregion
			
			#region ICollection Members

			#region GetEnumerator()
			
			public IEnumerator GetEnumerator()
			{
				if (array == null)
				{
					return EmptyEnumerator.Empty;
				}
				return array.GetEnumerator();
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
				if (array == null)
				{
					return false;
				}
				// Array.IndexOf compares with Equals, which ParameterDeclaration does not
				// override, so this tests reference identity.
				return (Array.IndexOf(array, value, 0, array.Length) != -1);
			}
			
			#endregion
			
			#region IndexOf()

			public int IndexOf(IParameterDeclaration value)
			{
				if (array == null)
				{
					return -1;
				}
				return Array.IndexOf(array, value, 0, array.Length);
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
					return array[index];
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
					this.array.CopyTo(array, index);
				}
			}
			
			#endregion
			
			#endregion

			#region Empty
	
			static public IParameterDeclarationCollection Empty
			{
				get
				{
					return empty;
				}
			}
			
			#endregion
			
			private IParameterDeclaration[] array;
			/// <summary>
			/// Shared empty instance backed by a null array, returned whenever a method has no
			/// parameters.
			/// </summary>
			private static IParameterDeclarationCollection empty = new ParameterDeclarationCollection(null);
		}
		
		#endregion

		#region Class MethodReferenceCollection
		
		/// <summary>
		/// Read-only view over an override array; unlike the parameter view, Clear also throws.
		/// </summary>
		private class MethodReferenceCollection : IMethodReferenceCollection
		{

			#region MethodReferenceCollection()
			
			public MethodReferenceCollection(IMethodReference[] array)
			{
				this.array = array;
			}

			#endregion
	
			#region ICollection Members

			#region GetEnumerator()
			
			public IEnumerator GetEnumerator()
			{
				if (array == null)
				{
					return EmptyEnumerator.Empty;
				}
				return array.GetEnumerator();
			}
			
			#endregion

			#region Clear()

			public void Clear()
			{
				throw new NotSupportedException();
			}
			
			#endregion

			#region Add()
			
			public void Add(IMethodReference value)
			{
				throw new NotSupportedException();
			}
			
			#endregion

			#region AddRange()

			public void AddRange(ICollection value)
			{
				throw new NotSupportedException();
			}
			
			#endregion

			#region Remove()
			
			public void Remove(IMethodReference value)
			{
				throw new NotSupportedException();
			}
			
			#endregion

			#region Insert()

			public void Insert(int index, IMethodReference value)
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
			
			public bool Contains(IMethodReference value)
			{
				if (array == null)
				{
					return false;
				}
				return (Array.IndexOf(array, value, 0, array.Length) != -1);
			}
			
			#endregion
			
			#region IndexOf()

			public int IndexOf(IMethodReference value)
			{
				if (array == null)
				{
					return -1;
				}
				return Array.IndexOf(array, value, 0, array.Length);
			}
			
			#endregion
			
			#region Item

			public IMethodReference this[int index]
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
					this.array.CopyTo(array, index);
				}
			}
			
			#endregion
	
			#endregion

			#region Empty

			static public IMethodReferenceCollection Empty
			{
				get
				{
					return empty;
				}
			}
	
			#endregion

			private IMethodReference[] array;
			/// <summary>
			/// Shared empty instance backed by a null array, returned when no overrides were added.
			/// </summary>
			private static IMethodReferenceCollection empty = new MethodReferenceCollection(null);
            
		}
		
		#endregion

		private int token;
		private string name;
		private int signature;
		/// <summary>
		/// Holds the attribute bits from the constructor plus 0x0200 (full decode done), 0x2000
		/// (HasThis), 0x4000 (ExplicitThis) and 0x8000 (count pass done).
		/// </summary>
		private ushort flags;
		private TypeDeclaration declaringType;
		private ICustomAttribute[] customAttributes;
		private MethodCallingConvention callingConvention;
		private MethodReturnType returnType;
		private IMethodReference[] overrides;
		/// <summary>
		/// Null until the count pass, and still null afterwards when the signature has no
		/// parameters.
		/// </summary>
		private ParameterDeclaration[] parameters;
		private GenericParameter[] genericParameters;
		/// <summary>
		/// Opaque to this class; it is only handed to MethodBody.
		/// </summary>
		private object methodBodyReader;
	}
}
