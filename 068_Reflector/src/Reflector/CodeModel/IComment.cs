/*
 * A comment in the code model, reduced to a single settable text string.
 */
namespace Reflector.CodeModel
{
    public interface IComment
    {
        string Text
        {
            get;
            set;
        }
    }
}
