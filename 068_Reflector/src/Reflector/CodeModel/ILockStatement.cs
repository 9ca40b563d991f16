/*
 * A lock statement with the locked expression and the body block, plus a separate int
 * ReleaseIlOffset besides its own IL offset.
 */
namespace Reflector.CodeModel
{
    public interface ILockStatement : IStatement, IHasIlOffset
    {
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
        int ReleaseIlOffset {get; set;}
    }
}
