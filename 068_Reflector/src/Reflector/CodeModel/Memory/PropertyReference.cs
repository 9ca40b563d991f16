/*
 * Describes a property by its declaring type, name and property type, and finds the matching
 * declaration on demand. Resolve resolves the declaring type, scans its properties and keeps the
 * hit through a weak reference, so later calls skip the scan while that declaration is still
 * alive. Equality and ordering go to the shared Equality helpers, while the hash and the text form
 * use the name alone.
 */
using System;

namespace Reflector.CodeModel.Memory
{
	public class PropertyReference : IPropertyReference
	{
		/// <summary>
		/// Holds the declaration last found by Resolve without keeping it alive; it is null until
		/// the first successful lookup.
		/// </summary>
		private WeakReference weakReference;

		#region IEquatable Members

		public override bool Equals(object obj)
		{
			IPropertyReference reference = obj as IPropertyReference;
			if (reference != null)
				return Equality.PropertyReferenceEquals(this, reference);
			return false;
		}

		public override int GetHashCode()
		{
			return name.GetHashCode();
		}

		#endregion

		#region ToString

		public override string ToString()
		{
			return name;
		}

		#endregion

		#region IComparable Members

		public int CompareTo(object obj)
		{
			IPropertyReference reference = obj as IPropertyReference;
			if (reference != null)
				return Equality.PropertyReferenceCompareTo(this, reference);
			
			// Any object that is not an IPropertyReference, null included, cannot be ordered
			// against this one.
			throw new NotSupportedException();
		}

		#endregion

		#region GenericProperty

		private IPropertyReference genericProperty;
		public IPropertyReference GenericProperty
		{
			get { return this.genericProperty; }
			set { this.genericProperty = value; }
		}

		#endregion

		#region Resolve

		public IPropertyDeclaration Resolve()
		{
			// A cached target that has been collected reads as null and falls through to a fresh
			// scan.
			IPropertyDeclaration property = (weakReference == null) ? null : (IPropertyDeclaration)weakReference.Target;
			if (property == null)
			{
				ITypeDeclaration declaringType = (this.DeclaringType as ITypeReference).Resolve();
				IPropertyDeclarationCollection	properties = declaringType.Properties;
				string name = this.Name;

				for (int i = 0; i < properties.Count; i++)
				{
					// Matches on name and property type only, so the first property in the
					// collection with both wins. When none matches, null is returned and nothing
					// is cached, so the next call scans again.
					if (name == properties[i].Name && this.PropertyType.Equals(properties[i].PropertyType))
					{
						property = properties[i];
						this.weakReference = new WeakReference(property);
						break;
					}
				}
			}

			return property;
		}

		#endregion

		#region DeclaringType

		private IType declaringType;

		public IType DeclaringType
		{
			get { return this.declaringType; }
			set { this.declaringType = value; }
		}

		#endregion

		#region Name

		private string name;

		public string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

		#endregion

		#region PropertyType

		private IType propertyType;

		public IType PropertyType
		{
			get { return this.propertyType; }
			set { this.propertyType = value; }
		}

		#endregion

		#region Parameters

		private IParameterDeclarationCollection parameters = null;

		public IParameterDeclarationCollection Parameters
		{
			// Created on first read, so callers never get a null collection.
			get { if (this.parameters == null) this.parameters = new ParameterDeclarationCollection(); return this.parameters; }
		}

		#endregion
	}
}
