/*
 * Indexer access whose target is a dynamic property reference, with a get-only list of index
 * expressions.
 */
namespace Reflector.CodeModel
{
    public interface IDynamicPropertyIndexerExpression : IExpression, IHasIlOffset
    {
        IDynamicPropertyReferenceExpression Target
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
