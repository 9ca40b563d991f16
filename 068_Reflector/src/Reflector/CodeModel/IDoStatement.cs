/*
 * A do-loop statement node with a condition expression and a body block, both settable.
 */
namespace Reflector.CodeModel
{
    public interface IDoStatement : IStatement, IHasIlOffset
    {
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
