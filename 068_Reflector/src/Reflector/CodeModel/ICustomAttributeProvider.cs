/*
 * Implemented by model elements that expose a get-only list of custom attributes.
 */
namespace Reflector.CodeModel
{
    public interface ICustomAttributeProvider
    {
        ICustomAttributeCollection Attributes
        {
            get;
        }
    }
}
