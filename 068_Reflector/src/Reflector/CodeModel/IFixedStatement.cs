/*
 * A fixed-statement node: the pinned variable declaration, the expression it is set from, and the
 * body block, all settable.
 */
namespace Reflector.CodeModel
{
    public interface IFixedStatement : IStatement, IHasIlOffset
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
        IBlockStatement Body
        {
            get;
            set;
        }
    }
}
