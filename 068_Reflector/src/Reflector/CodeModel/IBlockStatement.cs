/*
 * A statement node that wraps a get-only collection of child statements.
 */
namespace Reflector.CodeModel
{
    public interface IBlockStatement : IStatement, IHasIlOffset
    {
        IStatementCollection Statements
        {
            get;
        }
    }
}
