/*
 * Indexer access on a property reference target, with a get-only list of index expressions.
 */
namespace Reflector.CodeModel
{
    public interface IPropertyIndexerExpression : IExpression, IHasIlOffset
    {
        IPropertyReferenceExpression Target
        {
            get;
            set;
        }
        IExpressionCollection Indices
        {
            get;
        }
    }
}
