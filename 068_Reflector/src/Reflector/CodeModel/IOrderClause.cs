/*
 * A query ordering clause holding a get-only list of expression and direction keys.
 */
namespace Reflector.CodeModel
{
    public interface IOrderClause : IQueryClause
    {
        IExpressionAndDirectionCollection ExpressionAndDirections
        {
            get;
        }
    }
}
