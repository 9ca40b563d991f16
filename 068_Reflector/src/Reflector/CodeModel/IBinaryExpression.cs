/*
 * A binary expression node with left and right operand expressions and a BinaryOperator, all
 * settable, plus an IL offset.
 */
namespace Reflector.CodeModel
{
    public interface IBinaryExpression : IExpression, IHasIlOffset
    {
        IExpression Right
        {
            get;
            set;
        }
        IExpression Left
        {
            get;
            set;
        }
        BinaryOperator Operator
        {
            get;
            set;
        }
    }
}
