/*
 * Represents an event declaration that stores indexes into its module and decodes its name and
 * type through the declaring type's module each time they are read. Equality, ordering and hashing
 * go through the shared Equality helpers and the decoded name. Accessor methods and custom
 * attributes are attached after construction, through the internal setters and AddCustomAttribute.
 */
using System;

namespace Reflector.CodeModel.Assembly
{
	internal class EventDeclaration : IEventDeclaration
	{
		private TypeDeclaration declaringType;
		private ICustomAttribute[] customAttributes;
		private ushort flags;
		/// <summary>
		/// Index that the module turns into the event's name; it is looked up on every read of
		/// Name.
		/// </summary>
		private int name;
		/// <summary>
		/// Encoded type index that the module decodes into the event type on every read of
		/// EventType.
		/// </summary>
		private int eventType;
		private IMethodReference addMethod;
		private IMethodReference removeMethod;
		private IMethodReference invokeMethod;

		public EventDeclaration(TypeDeclaration declaringType, ushort flags, int name, int eventType)
		{
			this.declaringType = declaringType;
			this.flags = flags;
			this.name = name;
			this.eventType = eventType;
			this.addMethod = null;
			this.removeMethod = null;
			this.invokeMethod = null;
		}
		
		/// <summary>
		/// Hashes only the name, which stays consistent with Equals because equal events must have
		/// equal names.
		/// </summary>
		public override int GetHashCode()
		{
			return this.Name.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
			{
				return true;
			}
			
			IEventReference eventReference = obj as IEventReference;
			return eventReference != null && Equality.EventReferenceEquals(this, eventReference);
		}

		/// <summary>
		/// Ordering is defined only against other event references; any other object throws.
		/// </summary>
		public int CompareTo(object obj)
		{
			IEventReference eventReference = obj as IEventReference;
			if (eventReference != null)
			{
				return Equality.EventReferenceCompareTo(this, eventReference);
			}
			
			throw new NotSupportedException();
		}

		public override string ToString()
		{
			return this.DeclaringType.ToString() + '.' + this.Name;
		}

		public IEventReference GenericEvent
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
		
		public IEventDeclaration Resolve()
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

		public ITypeReference EventType
		{
			get
			{
				return (ITypeReference)this.declaringType.GetModule().ReadTypeOrTypeReference(this.eventType, this.declaringType, null);
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		public IMethodReference AddMethod
		{
			get
			{
				return this.addMethod;
			}
			set
			{
				this.addMethod = value;
			}
		}
		
		public IMethodReference InvokeMethod
		{
			get
			{
				return this.invokeMethod;
			}
			set
			{
				this.invokeMethod = value;
			}
		}
		
		public IMethodReference RemoveMethod
		{
			get
			{
				return this.removeMethod;
			}
			set
			{
				this.removeMethod = value;
			}
		}
		
		public bool SpecialName
		{
			get
			{
				// Reads a single bit of the stored flags; the setter clears that bit and then sets
				// it again only when the value is true, leaving every other bit unchanged.
				return (this.flags & (ushort) 0x200) != 0;
			}
			set
			{
				this.flags = (ushort) ((this.flags & ~((ushort) 0x200)) | (value ? (ushort) 0x200 : (ushort) 0));
			}
		}
		
		public bool RuntimeSpecialName
		{
			get
			{
				return (this.flags & (ushort) 0x400) != 0;
			}
			set
			{
				this.flags = (ushort) ((this.flags & ~((ushort) 0x400)) | (value ? (ushort) 0x400 : (ushort) 0));
			}
		}

		public ICustomAttributeCollection Attributes
		{
			get
			{
				// The module's member attribute decoding runs before the array is read, on every
				// access; when no attributes are stored, the empty collection is returned.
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
        
		internal void SetAddMethod(IMethodReference method)
		{
			this.addMethod = method;
		}

		internal void SetRemoveMethod(IMethodReference method)
		{
			this.removeMethod = method;
		}

		internal void SetInvokeMethod(IMethodReference method)
		{
			this.invokeMethod = method;
		}
        
		/// <summary>
		/// Grows the array by exactly one slot on each call, copying the old entries, so the
		/// attributes keep the order in which they were added.
		/// </summary>
		internal void AddCustomAttribute(ICustomAttribute customAttribute)
		{
			if (this.customAttributes == null)
			{
				this.customAttributes = new ICustomAttribute[1];
				this.customAttributes[0] = customAttribute;
			}
			else
			{
				ICustomAttribute[] oldCustomAttributes = this.customAttributes;
				this.customAttributes = new ICustomAttribute[oldCustomAttributes.Length + 1];
				oldCustomAttributes.CopyTo(this.customAttributes, 0);
				this.customAttributes[oldCustomAttributes.Length] = customAttribute;
			}
		}
	}
}
