/*
 * Represents a field defined in the module being read. It is built from a flags word, a
 * string-heap index for the name and a signature blob index, and the constructor decodes the field
 * type from that blob once. The name and documentation are fetched from the declaring type's
 * module on each access. Flag-based properties mask the stored word and reject writes, while
 * FieldType, Initializer and ConstructionIlOffset can be set.
 */
using System;
using System.Collections;

namespace Reflector.CodeModel.Assembly
{
	internal class FieldDeclaration : IFieldDeclaration
	{
		public FieldDeclaration(TypeDeclaration declaringType, ushort flags, int name, int signature)
		{
			this.declaringType = declaringType;
			this.flags = flags;
			this.name = name;
			Module module = declaringType.GetModule();
			// The reader is borrowed from the module and handed back once decoding is done, so any
			// code added between these calls should keep that pairing.
			ByteArrayReader valueTypeReader = module.AllocateByteArrayReader(signature);
			int attribute = valueTypeReader.ReadCompressedInt32();
			// Only the low four bits of the first compressed value give the signature kind; if it
			// is not a field signature, fieldType stays null.
			if ((attribute & 0x0F) == (int) SignatureType.Field)
				fieldType = module.ReadTypeSignature(valueTypeReader, declaringType, null);
			module.FreeByteArrayReader(valueTypeReader);
		}

		#region IFieldDeclaration Members

		public IFieldReference GenericField
		{
			get{return null;}
			set{throw new NotSupportedException();}
		}

		public IFieldDeclaration Resolve()
		{
			return this;
		}

		#endregion

		#region IFieldReference Members

		public IType DeclaringType
		{
			get{return declaringType;}
			set{throw new NotSupportedException();}
		}

		public string Name
		{
			// name is a string-heap index, so the text is looked up again on every read rather
			// than stored.
			get{return declaringType.GetModule().GetString(name);}
			set{throw new NotSupportedException();}
		}

		public IType FieldType
		{
			get{return fieldType;}
			set{fieldType = value;}
		}

		#endregion

		#region IMemberDeclaration Members

		public FieldVisibility Visibility
		{
			get{return (FieldVisibility) (flags & (int) FieldAttribute.FieldAccessMask);}
			set{throw new NotSupportedException();}
		}

		public bool Static
		{
			get{return (flags & (int) FieldAttribute.Static) != 0;}
			set{throw new NotSupportedException();}
		}

		public bool ReadOnly
		{
			get{return (flags & (int) FieldAttribute.InitOnly) != 0;}
			set{throw new NotSupportedException();}
		}

		public bool Literal
		{
			get{return (flags & (int) FieldAttribute.Literal) != 0;}
			set{throw new NotSupportedException();}
		}

		public bool SpecialName
		{
			get{return (flags & (int) FieldAttribute.SpecialName) != 0;}
			set{throw new NotSupportedException();}
		}

		public bool RuntimeSpecialName
		{
			get{return (flags & (int) FieldAttribute.RuntimeSpecialName) != 0;}
			set{throw new NotSupportedException();}
		}

		public IExpression Initializer
		{
			get{return initializer;}
			set{initializer = value;}
		}

		public ICustomAttributeCollection Attributes
		{
			get
			{
				// The module is asked to decode member custom attributes before customAttributes
				// is read; when nothing has been added, the shared empty collection is returned
				// instead of a new one.
				declaringType.GetModule().DecodeMemberCustomAttributes();
				if (customAttributes == null)
					return CustomAttributeCollection.Empty;
				return new CustomAttributeCollection(customAttributes);
			}
		}

		public string Documentation
		{
			get{return declaringType.GetModule().GetDocumentation(this);}
			set{throw new NotSupportedException();}
		}

		#endregion

		/// <summary>
		/// Grows the array by exactly one slot per call and copies the old entries, so insertion
		/// order is kept and duplicates are not filtered; n additions copy about n squared over two
		/// entries in total.
		/// </summary>
		internal void AddCustomAttribute(ICustomAttribute customAttribute)
		{
			if (customAttributes == null)
				customAttributes = new ICustomAttribute[]{customAttribute};
			else
			{
				ICustomAttribute[] oldCustomAttributes = customAttributes;
				customAttributes = new ICustomAttribute[oldCustomAttributes.Length + 1];
				oldCustomAttributes.CopyTo(customAttributes, 0);
				customAttributes[oldCustomAttributes.Length] = customAttribute;
			}
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(this, obj))
				return true;

			IFieldReference reference = obj as IFieldReference;
			return reference != null && Equality.FieldReferenceEquals(this, reference);
		}

		public override int GetHashCode()
		{
			// Hashes by name only, so fields of different types that share a name land in the same
			// bucket.
			return this.Name.GetHashCode();
		}

		public override string ToString()
		{
			return DeclaringType.ToString() + "." + this.Name + " : " + FieldType.ToString();
		}

		public int CompareTo(object obj)
		{
			if (ReferenceEquals(this, obj))
				return 0;

			IFieldReference reference = obj as IFieldReference;
			if (reference != null)
				return Equality.FieldReferenceCompareTo(this, reference);

			// Comparing with anything that is not a field reference throws rather than ordering
			// it.
			throw new NotSupportedException();
		}

		private TypeDeclaration declaringType;
		private ICustomAttribute[] customAttributes;
		private ushort flags;
		private int name;
		private IType fieldType;
		private IExpression initializer;
		/// <summary>
		/// Created empty for each instance and exposed through ConstructionIlOffset; nothing in
		/// this class reads or fills it.
		/// </summary>
		private Hashtable m_ConstructionIlOffset = new Hashtable();

		public Hashtable ConstructionIlOffset
		{
			get{ return m_ConstructionIlOffset; }
			set{ m_ConstructionIlOffset = value; }
		}
	}
}
