/*
 * A method reference with a signature and generic arguments, Resolve returning its declaration,
 * and a settable GenericMethod link.
 */
using System;

namespace Reflector.CodeModel
{
    public interface IMethodReference : IMemberReference, IMetadataItem, IMethodSignature, IGenericArgumentProvider, IComparable
    {
        IMethodDeclaration Resolve();
        IMethodReference GenericMethod
        {
            get;
            set;
        }
    }
}
