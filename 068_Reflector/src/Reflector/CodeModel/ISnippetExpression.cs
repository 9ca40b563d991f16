/*
 * An expression whose whole content is a single settable string Value.
 */
namespace Reflector.CodeModel
{
    public interface ISnippetExpression : IExpression, IHasIlOffset
    {
        string Value
        {
            get;
            set;
        }
    }
}
