/*
 * An object creation expression: the created type, the constructor called, a get-only argument
 * list, and a block-expression initializer.
 */
using System;

namespace Reflector.CodeModel
{
    public interface IObjectCreateExpression : IExpression, IHasIlOffset
    {
        IType Type
        {
            get;
            set;
        }
        IMethodReference Constructor
        {
            get;
            set;
        }
        IExpressionCollection Arguments
        {
            get;
        }
        IBlockExpression Initializer
        {
            get;
            set;
        }
    }
}
