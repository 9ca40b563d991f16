/*
 * Stands for a field reached through a member reference token. It keeps the owning module, the
 * token, the declaring type, the name and a signature blob index, and it decodes the field type
 * from the blob on every FieldType read. Resolve looks on the resolved declaring type for a field
 * with the same name and field type, and holds the match through a weak reference, so a collected
 * declaration is simply searched for again.
 */
using System;

namespace Reflector.CodeModel.Assembly
{
	internal class FieldReference : IFieldReference
	{
		public FieldReference(Module module, int token, IType declaringType, string name, int signature, IGenericArgumentProvider genericType, IGenericArgumentProvider genericMethod)
		{
			this.weakReference = null;
			this.module = module;
			this.token = token;

			this.declaringType = declaringType;
			this.name = name;
			this.signature = signature;

			this.genericType = genericType;
			this.genericMethod = genericMethod;
		}

		#region IFieldReference Members

		public IFieldReference GenericField
		{
			get
			{
				// Only a declaring type that is an instance of a generic type yields a generic
				// field; the token is then read again with no generic type or method context.
				ITypeReference reference = this.DeclaringType as ITypeReference;
				if (reference != null && reference.GenericType != null)
					return (IFieldReference) module.ReadMemberReference(this.token, null, null);
				return null;
			}
			set{throw new NotSupportedException();}
		}

		public IType DeclaringType
		{
			get{return declaringType;}
			set{throw new NotSupportedException();}
		}

		public string Name
		{
			get{return name;}
			set{throw new NotSupportedException();}
		}

		public IType FieldType
		{
			get
			{
				ITypeReference declaringType = this.DeclaringType as ITypeReference;

				// The signature is decoded anew on each read, with the declaring type as generic
				// context, and the borrowed reader is returned to the module afterwards.
				ByteArrayReader signature = module.AllocateByteArrayReader(this.signature);
				signature.ReadByte();	//	Skip magic byte value.
				IType result = module.ReadTypeSignature(signature, declaringType, null);
				module.FreeByteArrayReader(signature);

				return result;
			}
			set{throw new NotSupportedException();}
		}

		#endregion

		public IFieldDeclaration Resolve()
		{
			IFieldDeclaration cached = (weakReference == null) ? null : (IFieldDeclaration) weakReference.Target;
			if (cached != null)
				return cached;

			// The declaring type is cast to a type reference here; when it resolves to null, the
			// method falls through and returns null.
			ITypeDeclaration declaringTypeDeclaration = (this.DeclaringType as ITypeReference).Resolve();

			if (declaringTypeDeclaration != null)
			{
				IFieldDeclarationCollection fields = declaringTypeDeclaration.Fields;
				string name = this.Name;
				for (int i = 0; i < fields.Count; i++)
				{
					// A match needs both the same name and an equal field type, so two fields that
					// share a name are told apart by their type.
					if (name == fields[i].Name && this.FieldType.Equals(fields[i].FieldType))
					{
						// Cached weakly so that this reference does not keep the declaration
						// alive.
						this.weakReference = new WeakReference(fields[i]);
						return (IFieldDeclaration) weakReference.Target;
					}
				}
			}
			return null;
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

			throw new NotSupportedException();
		}

		private WeakReference weakReference;

		private Module module;
		private int token;
		private IGenericArgumentProvider genericType;
		private IGenericArgumentProvider genericMethod;
		private IType declaringType;
		private string name;
		private int signature;
	}
}
