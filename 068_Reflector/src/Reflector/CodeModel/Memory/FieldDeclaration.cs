/*
 * Describes a field: declaring type, name, field type, initializer, attributes and documentation,
 * with visibility and five boolean attributes packed into one 16-bit flags word. Resolve returns
 * the object itself. Equals and CompareTo accept any IFieldReference and pass it to Equality
 * helpers, while the hash uses the name alone. The attribute collection is created on first read.
 */
namespace Reflector.CodeModel.Memory
{
	using System;
	using System.Collections;

	public class FieldDeclaration : IFieldDeclaration
	{
		private ICustomAttributeCollection customAttributes = null;
		private IType declaringType = null;
		private string name;
		private IType fieldType = null;
		private IExpression initializer = null;
		/// <summary>
		/// Bits 0-2 hold the visibility, 0x10 marks static, 0x20 read-only, 0x40 literal, 0x200
		/// special name and 0x400 runtime special name. Each setter clears only its own bits before
		/// setting them.
		/// </summary>
		private ushort flags = 0;
		private string documentation = null;
		private IFieldReference genericField = null;

		public IFieldReference GenericField
		{
			get
			{
				return this.genericField;
			}
			set
			{
				this.genericField = value;
			}
		}

		/// <summary>
		/// Returns this instance directly, with no lookup.
		/// </summary>
		public IFieldDeclaration Resolve()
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
				this.declaringType = value;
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
				this.name = value;
			}
		}

		public IType FieldType
		{
			get
			{
				return this.fieldType;
			}
			set
			{
				this.fieldType = value;
			}
		}

		public FieldVisibility Visibility
		{
			get
			{
				// The mask keeps the low three bits. For example, flags 0x0016 give visibility 6.
				return (FieldVisibility) (this.flags & 0x0007);
			}
			set
			{
				// The value is ORed in without masking, so it must lie in 0..7 to stay out of the
				// flag bits. For example, flags 0x0011 set to 6 become (0x0011 & 0xfff8) | 6 =
				// 0x0016.
				this.flags = (ushort) ((this.flags & 0xfff8) | (ushort) value);
			}
		}

		public bool Static
		{
			get
			{
				return (this.flags & 0x0010) != 0;
			}
			set
			{
				// The complementary mask clears the bit and the conditional ORs it back only when
				// true. For example, 0x0016 with Static set to false stays 0x0016 & 0xffef =
				// 0x0006.
				this.flags = (ushort) ((this.flags & 0xffef) | (value ? 0x0010 : 0));
			}
		}

		public bool ReadOnly
		{
			get
			{
				return (this.flags & 0x0020) != 0;
			}
			set
			{
				this.flags = (ushort) ((this.flags & 0xffdf) | (value ? 0x0020 : 0));
			}
		}

		public bool Literal
		{
			get
			{
				return (this.flags & 0x0040) != 0;
			}
			set
			{
				this.flags = (ushort) ((this.flags & 0xffbf) | (value ? 0x0040 : 0));
			}
		}

		public bool SpecialName
		{
			get
			{
				return (this.flags & 0x0200) != 0;
			}
			set
			{
				this.flags = (ushort) ((this.flags & 0xfdff) | (value ? 0x0200 : 0));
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
				this.flags = (ushort) ((this.flags & 0xfbff) | (value ? 0x0400 : 0));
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

		public ICustomAttributeCollection Attributes
		{
			get
			{
				if (this.customAttributes == null)
				{
					// Created on first read, so the getter never returns null.
					this.customAttributes = new CustomAttributeCollection();
				}
				return this.customAttributes;
			}
		}

		public string Documentation
		{
			get
			{
				return documentation;
			}
			set
			{
				documentation = value;
			}
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;
			
			IFieldReference fieldReference = obj as IFieldReference;
			if (fieldReference != null)
				return Equality.FieldReferenceEquals(this, fieldReference);
			
			return false;
		}

		public override int GetHashCode()
		{
			// Only the name is hashed, so fields that share a name collide whatever their
			// declaring or field type.
			return this.Name.GetHashCode();
		}

		public override string ToString()
		{
			return this.Name;
		}

		public int CompareTo(object obj)
		{
			IFieldReference fieldReference = obj as IFieldReference;
			if (fieldReference != null)
				return Equality.FieldReferenceCompareTo(this, fieldReference);
			
			// Anything that is not an IFieldReference, null included, throws
			// NotSupportedException.
			throw new NotSupportedException();
		}

		private System.Collections.Hashtable m_ConstructionIlOffset = new System.Collections.Hashtable();
		public System.Collections.Hashtable ConstructionIlOffset
		{
			get
			{
				return (m_ConstructionIlOffset);
			}
			set
			{
				m_ConstructionIlOffset = value;
			}
		}
	}
}
