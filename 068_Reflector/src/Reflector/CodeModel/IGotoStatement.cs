/*
 * A goto statement node that names its target label as a string.
 */
namespace Reflector.CodeModel
{
    public interface IGotoStatement : IStatement, IHasIlOffset
    {
        string Name
        {
            get;
            set;
        }
    }
}
