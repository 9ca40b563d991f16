using System;
using System.Collections;

namespace Reflector.CodeModel
{
    public interface IVariableDeclaration : IVariableReference, IMetadataItem
    {
        string Name
        {
            get;
            set;
        }
        int Identifier
        {
            get;
            set;
        }
        IType VariableType
        {
            get;
            set;
        }
        bool Pinned
        {
            get;
            set;
        }
        bool Symbol
        {
            get;
            set;
        }
        bool IntroducedViaAnonymousMethod
        {
            get;
            set;
        }
    }
}
