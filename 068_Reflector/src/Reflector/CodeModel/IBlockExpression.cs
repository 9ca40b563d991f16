/*
 * An expression that groups a get-only, index-ordered collection of child expressions.
 */
namespace Reflector.CodeModel
{
    public interface IBlockExpression : IExpression, IHasIlOffset
    {
        IExpressionCollection Expressions
        {
            get;
        }
    }
}
