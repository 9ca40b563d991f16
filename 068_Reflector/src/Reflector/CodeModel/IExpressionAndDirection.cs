/*
 * Pairs an expression with an OrderDirection, giving one key of an ordering clause.
 */
namespace Reflector.CodeModel
{
    public interface IExpressionAndDirection
    {
        IExpression Expression
        {
            get;
            set;
        }
        OrderDirection Direction
        {
            get;
            set;
        }
    }
}
