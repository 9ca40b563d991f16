/*
 * A constructor declaration with the full method declaration surface, plus a settable initializer
 * modelled as a method invocation expression.
 */
using System;

namespace Reflector.CodeModel
{
    public interface IConstructorDeclaration : IMethodDeclaration, IMethodReference, IMetadataItem, IMethodSignature, IMemberDeclaration, IMemberReference, ICustomAttributeProvider, IDocumentationProvider, IGenericArgumentProvider, IComparable
    {
        IMethodInvokeExpression Initializer
        {
            get;
            set;
        }
    }
}
