/*
 * A resource whose content is held directly as a settable byte array.
 */
namespace Reflector.CodeModel
{
    public interface IEmbeddedResource : IResource
    {
        byte[] Value
        {
            get;
            set;
        }
    }
}
