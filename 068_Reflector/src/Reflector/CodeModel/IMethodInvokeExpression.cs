/*
 * A call expression with the callee as an expression and a get-only argument list.
 */
namespace Reflector.CodeModel
{
    public interface IMethodInvokeExpression : IExpression, IHasIlOffset
    {
        IExpression Method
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
