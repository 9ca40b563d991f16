/*
 * Holds a method's signature, modifiers, attributes and body as a mutable object that also serves
 * as its own method reference. Collections such as generic arguments, overrides, parameters and
 * attributes are created empty on first access, so their getters never return null. Visibility and
 * the boolean modifiers share one packed flags integer, each owning fixed bits. Equality, ToString
 * and ordering are delegated to the Equality helpers, while the hash uses only the name.
 */
using System;
namespace Reflector.CodeModel.Memory {
	public class MethodDeclaration : IMethodDeclaration, IComparable {
		private string documentation;
		private ICustomAttributeCollection customAttributes;
		private IType declaringType;
        private string name;
		private IMethodReturnType returnType;
        private IMethodReferenceCollection overrides;
		private IParameterDeclarationCollection parameters;
		/// <summary>
		/// Bits 0 to 2 hold the visibility value; the single bits 0x10, 0x20, 0x40, 0x80, 0x100,
		/// 0x400, 0x800 and 0x1000 hold Static, Final, Virtual, HideBySignature, NewSlot, Abstract,
		/// SpecialName and RuntimeSpecialName in that order.
		/// </summary>
		private int flags;

		private bool hasThis;
		private bool explicitThis;
		private MethodCallingConvention callingConvention;

		private ITypeCollection genericArguments;
		/// <summary>
		/// Typed as object, so any body representation can be stored; nothing here checks its type.
		/// </summary>
		private object body;
		private int token;

		public int Token {
			get { return this.token; }
			set { this.token = value; }
		}

		public IMethodReference GenericMethod {
			// A declaration has no generic method behind it here, so the getter returns null and
			// setting one throws.
			get { return null; }
			set { throw new NotSupportedException("Unabled to set generic method of method declaration."); }
		}

		public ITypeCollection GenericArguments {
			get {
				if (this.genericArguments == null) {
					this.genericArguments = new TypeCollection();
				}
				return this.genericArguments;
			}
		}

		public IMethodDeclaration Resolve() {
			// A declaration already is its own resolved form.
			return this;
		}

		public IMethodReferenceCollection Overrides {
			get {
				if (this.overrides == null) {
                    this.overrides = new MethodReferenceCollection();
				}
				return this.overrides;
			}
		}
		
		public object Body {
			get { return this.body; }
			set { this.body = value; }
		}

		public IType DeclaringType {
			get { return this.declaringType; }
			set { this.declaringType = value; }
		}

		public IMethodReturnType ReturnType {
			get { return this.returnType; }
			set { this.returnType = value; }
		}

		public IParameterDeclarationCollection Parameters {
			get {
				if (this.parameters == null) {
					this.parameters = new ParameterDeclarationCollection();
				}
				return this.parameters;
			}
		}

		public string Name {
			get { return this.name; }
			set { this.name = value; }
		}

		public MethodCallingConvention CallingConvention {
			get { return this.callingConvention; }
			set { this.callingConvention = value; }
		}

		public bool HasThis {
			get { return hasThis; }
			set { hasThis = value; }
		}

		public bool ExplicitThis {
			get { return explicitThis; }
			set { explicitThis = value; }
		}

		public MethodVisibility Visibility {
			get { return (MethodVisibility) (flags & 0x7); }
			// Only the low three bits change. Example: flags 0x15 with visibility 6 gives (0x15 &
			// ~7) | 6 = 0x16, keeping the Static bit set.
			set { flags = (flags & (~0x7)) | ((int) value & 0x7); }
		}

		public bool Static {
			get { return ((flags & 0x10) != 0); }
			// Clears the bit, then ORs it back when value is true. Example: setting Virtual to
			// true on 0x10 yields 0x50.
			set { this.flags = (ushort) ((this.flags & ~0x10) | (value ? 0x10 : 0)); }
		}

		public bool Final {
			get { return ((flags & 0x20) != 0); }
			set { this.flags = (ushort) ((this.flags & ~0x20) | (value ? 0x20 : 0)); }
		}

		public bool Virtual {
			get { return ((flags & 0x40) != 0); }
			set { this.flags = (ushort) ((this.flags & ~0x40) | (value ? 0x40 : 0)); }
		}

		public bool HideBySignature {
			get { return ((flags & 0x80) != 0); }
			set { this.flags = (ushort) ((this.flags & ~0x80) | (value ? 0x80 : 0)); }
		}

		public bool NewSlot {
			get { return ((flags & 0x100) != 0); }
			set { this.flags = (ushort) ((this.flags & ~0x100) | (value ? 0x100 : 0)); }
		}

		public bool Abstract {
			get { return ((flags & 0x400) != 0); }
			set { this.flags = (ushort) ((this.flags & ~0x400) | (value ? 0x400 : 0)); }
		}

		public bool SpecialName {
			get { return ((flags & 0x800) != 0); }
			set { this.flags = (ushort) ((this.flags & ~0x800) | (value ? 0x800 : 0)); }
		}

		public bool RuntimeSpecialName {
			get { return ((flags & 0x1000) != 0); }
			set { this.flags = (ushort) ((this.flags & ~0x1000) | (value ? 0x1000 : 0)); }
		}

		public ICustomAttributeCollection Attributes {
			get {
				if (this.customAttributes == null) {
					this.customAttributes = new CustomAttributeCollection();
				}
				return this.customAttributes;
			}
		}

		public string Documentation {
			get { return this.documentation; }
			set { this.documentation = value; }
		}
		
		#region Overridden members from System.Object.

		public override bool Equals(object obj) {
			// null is rejected before the helper is reached.
			if (obj == null) {
				return false;
			}
			if ((object) this == obj) {
				return true;
			}
			IMethodReference methodReference = obj as IMethodReference;
			return ((methodReference != null) && Equality.MethodReferenceEquals(this, methodReference));
		}

		public override int GetHashCode() {
			// Name must be non-null before hashing.
			return this.Name.GetHashCode();
		}

		public override string ToString() {
			return Equality.MethodReferenceToString(this);
		}

		#endregion
		
		#region IComparable Members

		public int CompareTo(object obj) {
			if ((object) this == obj) {
				return 0;
			}
			IMethodReference mr = obj as IMethodReference;
			if (mr != null) {
				return Equality.MethodReferenceCompareTo(this, mr);
			}
			// Reached for null and for any object that is not an IMethodReference.
			throw new NotSupportedException();
		}

		#endregion
	}
}
