/*
 * A foreach-loop node: the iteration variable declaration, the expression being enumerated, and
 * the body block, all settable.
 */
namespace Reflector.CodeModel
{
    public interface IForEachStatement : IStatement, IHasIlOffset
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
