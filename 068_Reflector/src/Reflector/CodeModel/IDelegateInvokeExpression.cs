/*
 * A delegate invocation expression with a settable target and a get-only argument list that
 * callers fill in place.
 */
namespace Reflector.CodeModel
{
    public interface IDelegateInvokeExpression : IExpression, IHasIlOffset
    {
        IExpression Target
        {
            get;
            set;
        }
        IExpressionCollection Arguments
        {
            get;
        }
    }
}
