/*
 * Adds generic-instance behaviour on top of TypeReferenceAdapter, which supplies the name,
 * namespace, token and IsStatic, while this class reports ElementKind.Integer.
 */
using System.Collections.Generic;
using Reflector.CodeModel;
using Adapters;
using Contracts;

namespace Signatures2
{
    internal class GenericInstanceType : TypeReferenceAdapter, IGenericType, ITypeReference2
    {
        public GenericInstanceType(ITypeReference typeReference) : base(typeReference)
        {
        }
        #region Properties
        public override ElementKind ElementType
        {
            get
            {
                return ElementKind.Integer;
            }
        }
        #endregion
        #region IGenericType Members
        /// <summary>
        /// Returns null when the reference has no generic type; otherwise converts that type
        /// through TypeConverter.
        /// </summary>
        public ITypeReference2 GetTargetType()
        {
            if (this.GetTypeReference().GenericType == null)
            {
                return null;
            }
            return TypeConverter.ConvertType(this.GetTypeReference().GenericType);
        }

		/// <summary>
		/// Conversion is deferred, so every enumeration runs ConvertType on each argument again.
		/// </summary>
		public IEnumerable<ITypeReference2> GetTypeArguments()
		{
			foreach (IType type in this.GetTypeReference().GenericArguments)
			{
				yield return TypeConverter.ConvertType(type);
			}
		}
        #endregion
    }

}
