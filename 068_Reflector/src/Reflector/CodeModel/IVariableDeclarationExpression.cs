using System;
using System.Collections;

namespace Reflector.CodeModel
{
    public interface IVariableDeclarationExpression : IExpression, IHasIlOffset
    {
        IVariableDeclaration Variable
        {
            get;
            set;
        }
    }
}
