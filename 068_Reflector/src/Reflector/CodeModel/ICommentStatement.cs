/*
 * A statement node that carries an IComment so comments can sit in statement lists.
 */
namespace Reflector.CodeModel
{
    public interface ICommentStatement : IStatement, IHasIlOffset
    {
        IComment Comment
        {
            get;
            set;
        }
    }
}
