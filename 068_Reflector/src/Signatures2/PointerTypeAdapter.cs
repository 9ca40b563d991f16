/*
 * Wraps either a pointer or a managed reference type. Exactly one of the two source fields is set,
 * depending on which constructor runs, and the element type is converted eagerly through
 * TypeConverter.
 */
using System;
using Reflector;
using Reflector.CodeModel;
using Adapters;
using Contracts;
using App.Resources;

namespace Signatures2
{
	sealed class PointerTypeAdapter : IWrappedType, ITypeReference2
	{
		readonly IPointerType pointerType;
		readonly IReferenceType referenceType;
		readonly ITypeReference2 elementType;
		public PointerTypeAdapter(IPointerType pointerType)
		{
			if (pointerType == null)
			{
				throw new ArgumentNullException((string)StringTable2.TextAt108690Len14());
			}
			this.pointerType = pointerType;
			this.elementType = TypeConverter.ConvertType(pointerType.ElementType);
		}
		public PointerTypeAdapter(IReferenceType referenceType)
		{
			if (referenceType == null)
			{
				throw new ArgumentNullException((string)StringTable2.TextAt108690Len14());
			}
			this.referenceType = referenceType;
			this.elementType = TypeConverter.ConvertType(referenceType.ElementType);
		}
		public ElementKind ElementType
		{
			get
			{
				return ElementKind.Real;
			}
		}
		public string Name
		{
			get
			{
				// Both kinds get the same suffix, so only GetKind distinguishes a pointer from a
				// reference with the same element.
				return this.elementType.Name + (string)StringTable2.ReadFragment84Len2();
			}
		}
		public string Namespace
		{
			get
			{
				return this.elementType.Namespace;
			}
		}
		/// <summary>
		/// Required means the adapter was built from a reference type; Optional means it was built
		/// from a pointer type.
		/// </summary>
		public ModifierKind GetKind()
		{
			if (this.referenceType != null)
			{
				return ModifierKind.Required;
			}
			return ModifierKind.Optional;
		}
		public ITypeReference2 GetElementType()
		{
			return this.elementType;
		}
	}
}
