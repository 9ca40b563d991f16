/*
 * A query select operation holding the projected expression.
 */
namespace Reflector.CodeModel
{
    public interface ISelectOperation : IQueryOperation
    {
        IExpression Expression
        {
            get;
            set;
        }
    }
}
