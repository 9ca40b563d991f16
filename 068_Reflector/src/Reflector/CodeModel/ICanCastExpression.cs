/*
 * An expression node that pairs an operand with a target type and has the same members as
 * ICastExpression.
 */
namespace Reflector.CodeModel
{
    public interface ICanCastExpression : IExpression, IHasIlOffset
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
