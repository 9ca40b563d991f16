/*
 * Wraps a code-model type reference as a named signature node. GenericInstanceType derives from
 * this class and reaches the wrapped reference through GetTypeReference.
 */
using System;
using Reflector;
using Reflector.CodeModel;
using Contracts;
using App.Resources;

namespace Signatures2
{
	class TypeReferenceAdapter : ITypeDefinition, ITypeReference2, IHasToken
	{
		readonly ITypeReference _typeReference;

		public TypeReferenceAdapter(ITypeReference typeReference) =>
			this._typeReference = typeReference;

		#region ITypeReference2 Members
		protected ITypeReference GetTypeReference()
		{
			return this._typeReference;
		}
		public virtual ElementKind ElementType
		{
			get
			{
				return ElementKind.Boolean;
			}
		}
		public string Name
		{
			get
			{
				return this._typeReference.Name;
			}
		}
		public string Namespace
		{
			get
			{
				return this._typeReference.Namespace;
			}
		}
		public int GetToken()
		{
			return this._typeReference.Token;
		}
		/// <summary>
		/// Returns true for value-type references. Otherwise the reference is resolved: an
		/// unresolvable one gives false, and a resolved declaration gives true only when its direct
		/// base type has the fixed name in the same namespace that TypeConverter checks for
		/// primitives.
		/// </summary>
		public bool IsStatic()
		{
			if (this._typeReference.ValueType)
			{
				return true;
			}
			ITypeDeclaration typeDeclaration = this._typeReference.Resolve();
			if (typeDeclaration == null)
			{
				return false;
			}
			ITypeReference baseType = typeDeclaration.BaseType;
			if (baseType != null && baseType.Name == (string)StringTable2.TextAt43142Len18() && baseType.Namespace == (string)StringTable2.TextAt448Len12())
			{
				return true;
			}
			return false;
		}
		#endregion
	}
}
