/*
 * A query let-clause that binds a new variable declaration to an expression.
 */
namespace Reflector.CodeModel
{
    public interface ILetClause : IQueryClause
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
