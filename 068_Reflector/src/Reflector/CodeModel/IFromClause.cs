/*
 * A query from-clause that binds a variable declaration to a source expression.
 */
namespace Reflector.CodeModel
{
    public interface IFromClause : IQueryClause
    {
        IVariableDeclaration Variable
        {
            get;
            set;
        }
        IExpression Expression
        {
            get;
            set;
        }
    }
}
