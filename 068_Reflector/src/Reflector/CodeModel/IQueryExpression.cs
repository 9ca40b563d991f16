/*
 * A query expression: the leading from-clause and the query body, with an IL offset.
 */
namespace Reflector.CodeModel
{
    public interface IQueryExpression : IExpression, IHasIlOffset
    {
        IFromClause From
        {
            get;
            set;
        }
        IQueryBody Body
        {
            get;
            set;
        }
    }
}
