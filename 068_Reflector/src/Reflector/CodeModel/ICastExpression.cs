/*
 * An expression node that converts an operand expression to a settable target type.
 */
namespace Reflector.CodeModel
{
    public interface ICastExpression : IExpression, IHasIlOffset
    {
        IType TargetType
        {
            get;
            set;
        }
        IExpression Expression
        {
            get;
            set;
        }
    }
}
