/*
 * A query join clause holding the range variable, the In source, the On and Equality key
 * expressions, and an Into variable declaration, all settable.
 */
namespace Reflector.CodeModel
{
    public interface IJoinClause : IQueryClause
    {
        IVariableDeclaration Variable
        {
            get;
            set;
        }
        IExpression In
        {
            get;
            set;
        }
        IExpression On
        {
            get;
            set;
        }
        IExpression Equality
        {
            get;
            set;
        }
        IVariableDeclaration Into
        {
            get;
            set;
        }
    }
}
