/*
 * A statement node wrapping a single settable expression, with an IL offset.
 */
namespace Reflector.CodeModel
{
    public interface IExpressionStatement : IStatement, IHasIlOffset
    {
        IExpression Expression
        {
            get;
            set;
        }
    }
}
