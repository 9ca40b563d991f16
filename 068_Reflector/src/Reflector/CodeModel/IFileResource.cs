/*
 * A resource given by a location string, an int offset and a byte-array hash value, all settable.
 */
namespace Reflector.CodeModel
{
    public interface IFileResource : IResource
    {
        string Location
        {
            get;
            set;
        }
        int Offset
        {
            get;
            set;
        }
        byte[] HashValue
        {
            get;
            set;
        }
    }
}
