/*
 * A counterpart of IBinaryExpression with the same operand and operator members, not derived from
 * it, plus an int array CompileTimeTypePositions.
 */
namespace Reflector.CodeModel
{
    public interface IDynamicBinaryExpression : IExpression, IHasIlOffset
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
        int[] CompileTimeTypePositions
        {
            get;
            set;
        }
    }
}
