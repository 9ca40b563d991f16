/*
 * Holds one event of the in-memory code model as plain settable fields, with its two name flags
 * packed into one bit field. Equality and ordering go through Equality's event rules, so two
 * declarations with the same name, event type and declaring type count as equal.
 */
namespace Reflector.CodeModel.Memory
{
	using System;
	
	public class EventDeclaration : IEventDeclaration
	{
        private ICustomAttributeCollection customAttributes;
		private IType declaringType;
		private string name;
		private ITypeReference eventType;
		/// <summary>
		/// Bit field for SpecialName and RuntimeSpecialName. Each setter clears its own bit and
		/// sets it again only when the value is true, leaving the other bit unchanged.
		/// </summary>
		private ushort flags;
		private IMethodReference addMethod;
		private IMethodReference removeMethod;
		private IMethodReference invokeMethod;
		private string documentation;
        private IEventReference genericEvent;

        public IEventReference GenericEvent
        {
            get { return this.genericEvent;}
            set
            {
                this.genericEvent = value;
            }
        }

        /// <summary>
        /// A declaration is already resolved, so it returns itself.
        /// </summary>
        public IEventDeclaration Resolve()
        {
            return this;
        }
        
        public IType DeclaringType
		{
			get { return this.declaringType; }
			set { this.declaringType = value; }
		}

		public string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}
			
		public ITypeReference EventType
		{
			get { return this.eventType; }
			set { this.eventType = value; }
		}
			
		public bool SpecialName
		{
			get { return (this.flags & (ushort) EventFlags.SpecialName) != 0; }
			set { this.flags = (ushort) ((this.flags & ~((ushort) EventFlags.SpecialName)) | (value ? ((ushort) EventFlags.SpecialName) : 0)); }
		}

		public bool RuntimeSpecialName
		{
			get { return (this.flags & (ushort) EventFlags.RuntimeSpecialName) != 0; }
			set { this.flags = (ushort) ((this.flags & ~((ushort) EventFlags.RuntimeSpecialName)) | (value ? ((ushort) EventFlags.RuntimeSpecialName) : 0)); }
		}

		public IMethodReference AddMethod
		{
			get { return this.addMethod; }
			set { this.addMethod = value; }
		}

		public IMethodReference InvokeMethod
		{
			get { return this.invokeMethod; }
			set { this.invokeMethod = value; }
		}

		public IMethodReference RemoveMethod
		{
			get { return this.removeMethod; }
			set { this.removeMethod = value; }
		}

		public ICustomAttributeCollection Attributes
		{
			get
			{
                // Created on first read, so Attributes never returns null.
                if (this.customAttributes == null)
                    this.customAttributes = new CustomAttributeCollection();
				return this.customAttributes;
			}
		}

		public string Documentation
		{
			get { return this.documentation; }
			set { this.documentation = value; }
		}
        
		/// <summary>
		/// A null object or one that is not an event reference is unequal.
		/// </summary>
		public override bool Equals(object obj)
		{
            if (ReferenceEquals(this, obj))
                return true;
            IEventReference eventReference = obj as IEventReference;
            if (eventReference != null)
                return Equality.EventReferenceEquals(this, eventReference);
            return false;
		}

		/// <summary>
		/// Hashes by name only, which stays consistent with Equals because equal events must have
		/// equal names.
		/// </summary>
		public override int GetHashCode()
		{
			return this.Name.GetHashCode();
		}

		public override string ToString()
		{
			return this.Name;
		}
        
        /// <summary>
        /// Orders against any event reference, and identical objects give 0. Any other object,
        /// including null, throws NotSupportedException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (ReferenceEquals(this, obj))
                return 0;
            IEventReference eventReference = obj as IEventReference;
            if (eventReference != null)
                return Equality.EventReferenceCompareTo(this, eventReference);
            throw new NotSupportedException();
        }
    }
}
