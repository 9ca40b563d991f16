/*
 * Implemented by model elements that carry a settable documentation string.
 */
namespace Reflector.CodeModel
{
    public interface IDocumentationProvider
    {
        string Documentation
        {
            get;
            set;
        }
    }
}
