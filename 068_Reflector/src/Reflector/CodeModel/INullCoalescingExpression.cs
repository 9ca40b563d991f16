/*
 * A null-coalescing expression: a Condition operand and the fallback Expression, both settable.
 */
namespace Reflector.CodeModel
{
    public interface INullCoalescingExpression : IExpression, IHasIlOffset
    {
        IExpression Condition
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
