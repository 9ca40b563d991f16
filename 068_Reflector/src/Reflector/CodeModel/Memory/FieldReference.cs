/*
 * Describes a field by its declaring type, name and field type, and finds the matching declaration
 * by scanning the declaring type's fields. The match is held through a weak reference, so later
 * Resolve calls skip the scan while the declaration is still alive. Equality and ordering go
 * through the same Equality helpers as FieldDeclaration, and the hash comes from the name.
 */
namespace Reflector.CodeModel.Memory
{
	using System;

	public class FieldReference : IFieldReference
	{
		private WeakReference weakReference = null;
		private IType declaringType = null;
		private string name;
		private IType fieldType = null;
		private IFieldReference genericField = null;

		public IFieldDeclaration Resolve()
		{
			// A missing weak reference and a collected target both read as null and fall through
			// to a fresh lookup.
			IFieldDeclaration cached = (this.weakReference == null) ? null : (IFieldDeclaration) this.weakReference.Target;
			if (cached != null)
				return cached;

			// DeclaringType is cast to ITypeReference and resolved, and its fields are searched in
			// order.
			ITypeDeclaration typeDeclaration = (this.DeclaringType as ITypeReference).Resolve();
			IFieldDeclarationCollection fields = typeDeclaration.Fields;
			string name = this.Name;
			for (int index = 0; index < fields.Count; index++)
			{
				// A match needs both the same name and an equal FieldType, so a field with the
				// right name but another type is passed over; the first full match wins.
				if (name == fields[index].Name && this.FieldType.Equals(fields[index].FieldType))
				{
					this.weakReference = new WeakReference(fields[index]);
					return (IFieldDeclaration) this.weakReference.Target;
				}
			}
			
			// Reached when no field matches; nothing is cached, so the next call scans again.
			return null;
		}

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
			
			// Non-IFieldReference arguments, null included, throw NotSupportedException.
			throw new NotSupportedException();
		}
	}
}
