/*
 * A unary operator applied to one operand expression, with CompileTimeTypePositions. All three
 * members are settable and an IL offset is attached.
 */
namespace Reflector.CodeModel
{
    public interface IDynamicUnaryExpression : IExpression, IHasIlOffset
    {
        UnaryOperator Operator
        {
            get;
            set;
        }
        IExpression Expression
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
