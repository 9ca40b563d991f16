/*
 * A query body: a get-only clause list, an operation, and a continuation that itself holds another
 * body.
 */
namespace Reflector.CodeModel
{
    public interface IQueryBody
    {
        IQueryClauseCollection Clauses
        {
            get;
        }
        IQueryOperation Operation
        {
            get;
            set;
        }
        IQueryContinuation Continuation
        {
            get;
            set;
        }
    }
}
