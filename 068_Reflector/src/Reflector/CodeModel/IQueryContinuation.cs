/*
 * A query continuation naming a variable and the next query body, so bodies nest through it.
 */
namespace Reflector.CodeModel
{
    public interface IQueryContinuation
    {
        IVariableDeclaration Variable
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
