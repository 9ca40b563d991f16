/*
 * Identifies a product by a GUID. Two identifiers are equal when both are GuidProductIdentifier
 * with the same GUID, and the hash is the GUID's, which keeps the two consistent.
 */
using System;
using ZalriLio.Installer.Model.Interfaces.Product;

namespace ZalriLio.Installer.Model.Product
{
	public class GuidProductIdentifier : IProductIdentifier, IEquatable<IProductIdentifier>
	{
		public GuidProductIdentifier(Guid guid)
		{
			Guid = guid;
		}

		public Guid Guid { get; }

		public bool Equals(IProductIdentifier other)
		{
			if (other is GuidProductIdentifier)
			{
				return Guid.Equals(((GuidProductIdentifier)other).Guid);
			}
			// Any other identifier type falls back to reference comparison, so a null or non-GUID
			// identifier is always unequal.
			return base.Equals(other);
		}

		public override bool Equals(object obj)
		{
			return obj is IProductIdentifier && Equals((IProductIdentifier)obj);
		}

		public override int GetHashCode()
		{
			return Guid.GetHashCode();
		}

		public override string ToString()
		{
			return $"Id: {Guid}";
		}
	}
}
