/*
 * A query group operation that pairs the grouped item expression with its key expression.
 */
namespace Reflector.CodeModel
{
    public interface IGroupOperation : IQueryOperation
    {
        IExpression Item
        {
            get;
            set;
        }
        IExpression Key
        {
            get;
            set;
        }
    }
}
