/*
 * Describes a product already on the machine by identifier, name, description and version.
 * Equality needs the exact same runtime type and matches name, description and version, but not
 * the identifier. The hash combines the same three fields, so equal objects hash alike.
 */
using System;
using ZalriLio.Installer.Model.Interfaces.Product;

namespace ZalriLio.Installer.Model.Product
{
	/// <summary>
	/// This class represents a product is is already installed, and therefore doesn't
	/// need to contain any path data.
	/// </summary>
	public class InstalledProduct : BaseProduct, IVersionedProduct
	{
		public InstalledProduct (IProductIdentifier id, string name, string description,
			Version version) : base(id)
		{
			Name = name;
			Description = description;
			Version = version;
		}

	    public override string Name { get; }
	    public override string Description { get; }
		public Version Version { get; }

	    public override bool Equals (object obj)
		{
			if (ReferenceEquals(null, obj))
				return false;
			if (ReferenceEquals(this, obj))
				return true;
			if (obj.GetType () != GetType ())
				return false;
			return Equals ((InstalledProduct)obj);
		}

		public override int GetHashCode ()
		{
			// Overflow from the multiplications wraps instead of throwing, even in a checked
			// build. Name, Description and Version must be non-null here.
			unchecked
			{
				var hashCode = Name.GetHashCode ();
				hashCode = (hashCode * 397) ^ Description.GetHashCode ();
				hashCode = (hashCode * 397) ^ Version.GetHashCode ();
				return hashCode;
			}
		}

		protected bool Equals (InstalledProduct other)
		{
			return string.Equals (Name, other.Name) && string.Equals (Description, other.Description) && Version.Equals (other.Version);
		}
	}

}
