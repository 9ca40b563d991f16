/*
 * A catch clause that holds the caught variable declaration, a condition expression and the
 * handler body block, all settable.
 */
namespace Reflector.CodeModel
{
    public interface ICatchClause
    {
        IVariableDeclaration Variable
        {
            get;
            set;
        }
        IExpression Condition
        {
            get;
            set;
        }
        IBlockStatement Body
        {
            get;
            set;
        }
    }
}
