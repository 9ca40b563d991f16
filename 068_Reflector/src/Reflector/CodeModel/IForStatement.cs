/*
 * A for-loop node whose initializer and increment are full statements, not expressions, alongside
 * a condition expression and a body block.
 */
namespace Reflector.CodeModel
{
    public interface IForStatement : IStatement, IHasIlOffset
    {
        IStatement Initializer
        {
            get;
            set;
        }
        IExpression Condition
        {
            get;
            set;
        }
        IStatement Increment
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
