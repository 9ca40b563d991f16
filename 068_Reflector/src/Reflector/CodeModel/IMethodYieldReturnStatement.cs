/*
 * A yield-return statement holding the yielded expression, with an IL offset.
 */
namespace Reflector.CodeModel
{
    public interface IMethodYieldReturnStatement : IStatement, IHasIlOffset
    {
        IExpression Expression
        {
            get;
            set;
        }
    }
}
